/*
 * Spawns the networking and user objects once per app run; the static flag prevents repeats when
 * the scene reloads.
 */
using UnityEngine;

public class MyNetworkManager : MonoBehaviour
{
    public GameObject NetworkingObject;
    public GameObject user;
    public static bool ClientEstablished;

    void Awake()
    {
        if (!ClientEstablished)
        {
			Instantiate(NetworkingObject, gameObject.transform.position, Quaternion.identity);
			Instantiate(user, gameObject.transform.position, Quaternion.identity);
            ClientEstablished = true;
        }
    }
}

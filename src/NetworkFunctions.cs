/*
 * A component with an empty Start, so it adds no behavior.
 */
using UnityEngine;

public class NetworkFunctions : MonoBehaviour
{
    void Start()
    {
    }
}

/*
 * Forwards a parameterless call to AsynchronousClient.Instance.RemoveFromMachmaking.
 */
using UnityEngine;

public class RemoveUserFromMachmaking : MonoBehaviour
{
    public void RemoveFromMachmaking()
    {
        AsynchronousClient.Instance.RemoveFromMachmaking();
    }
}

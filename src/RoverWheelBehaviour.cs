/*
 * Registers this wheel with the EnterGravityKeep message when it starts.
 */
using UnityEngine;

public class RoverWheelBehaviour : MonoBehaviour
{
    void Start()
    {
        MessageSystem.Broadcast("EnterGravityKeep", gameObject, true, false, false);
    }
}

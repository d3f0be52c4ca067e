using UnityEngine;

/// <summary>
/// Logs "Trigger 3" whenever a 3D trigger entry is reported to this object.
/// </summary>
public class TriggerTest3 : MonoBehaviour
{
    void OnTriggerEnter()
    {
        Debug.Log("Trigger 3");
    }
}

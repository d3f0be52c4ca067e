using UnityEngine;

/// <summary>
/// Registers this object for gravity and player-style constant gravity, but not for keeping
/// upright. This is broadcast in Start, so the GravityPoint listeners added in Awake are already in
/// place.
/// </summary>
public class GravitySubscriber : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        MessageSystem.Broadcast("EnterGravityKeep", gameObject, true, false, true);
    }
}

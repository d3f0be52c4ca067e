using UnityEngine;

/// <summary>
/// On start, marks this entity as EVIL and broadcasts EnterGravity with its own object.
/// </summary>
public class TestEnemy : EntityBase {

    void Start() {
        this.alliance = Alliance.EVIL;
        MessageSystem.Broadcast("EnterGravity", this.gameObject);
    }

}

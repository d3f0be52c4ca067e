/*
 * Reports tagged, non-trigger colliders that enter this object's trigger. It then watches them
 * each frame and reports and drops any that are destroyed or have moved farther than radius from
 * this transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetSensor : MonoBehaviour {

    public event System.Action<Collider> OnTriggerEnterEvent;
    public event System.Action<Collider> OnTargetLeftRadiusEvent;

    public float radius;
    float sqrRadius;

    public string[] targetTags;
    List<Collider> targets = new List<Collider>();

    void Start() {
        // Squared once here, so distance checks avoid a square root. Changing radius after Start
        // has no effect.
        sqrRadius = radius * radius;
    }

    void Update() {
        // Iterating backwards keeps indices valid while entries are removed.
        for (int i = targets.Count - 1; i >= 0; i--) {
            // A destroyed collider compares equal to null and is reported to the handler before
            // removal.
            if (targets[i] == null || (targets[i].transform.position - transform.position).sqrMagnitude > sqrRadius) {
                if (OnTargetLeftRadiusEvent != null)
                    OnTargetLeftRadiusEvent(targets[i]);
                targets.RemoveAt(i);
            }
        }
    }

    void OnTriggerEnter(Collider col) {
        if (!col.isTrigger) {
            bool search = false;
            foreach (var tag in targetTags) {
                if (col.gameObject.tag == tag)
                    search = true;
            }
            if (search && OnTriggerEnterEvent != null) {
                OnTriggerEnterEvent(col);
                // A collider is tracked only when an enter handler is subscribed. One that enters
                // again is added again.
                targets.Add(col);
            }
        }
    }

    void OnDisable() {
        targets.Clear();
    }
}

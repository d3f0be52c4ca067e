/*
 * Broadcasts "DisplayDialog" with dialogEventName when any collider enters the trigger, on the
 * first entry only when triggerOnce is set.
 */
using UnityEngine;

public class DialogTrigger : MonoBehaviour 
{

    public string dialogEventName;
    public bool triggerOnce = true;
    bool triggered;


    void OnTriggerEnter(Collider coll)
    {        
        if (triggerOnce)
        {
            if (!triggered)
            {                
                MessageSystem.Broadcast("DisplayDialog", dialogEventName);
                triggered = true;
            }            
        }
        else
        {
            // With triggerOnce off, every entry broadcasts again, with no tag check on the
            // collider.
            MessageSystem.Broadcast("DisplayDialog", dialogEventName);
        }        
    }
}

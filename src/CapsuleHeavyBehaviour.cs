/*
 * Extends the capsule with a door. When a living vehicle is boarded and has a controller, it
 * broadcasts the door-open states and shows a boarding sprite. When the door rotator reports the
 * end of the BoardingOpen state, the boarding sprite is swapped for the driver sprite. An eject
 * that leaves no controller broadcasts the eject states and hides both sprites.
 */
using UnityEngine;

public class CapsuleHeavyBehaviour: CapsuleBehaviour 
{
    public GameObject boardingSprite;
    public GameObject driverSprite;
    
    private StateRotator3D doorRotator;
    
    protected override void Awake() 
    { 
        base.Awake();
        MAX_HEALTH = 5;
        MaxHealt = MAX_HEALTH;
        // Health is 5, and the legs retract to -117 (left) and +117 (right).
        legRetractPosition = -117f;

        doorRotator = transform.FindChild("Door").gameObject.GetComponent<StateRotator3D>();
        doorRotator.OnStateEnd += OnDoorStateEnd;
    }
    
    public override void AttemptBoarding(GameObject sender)
    {
        base.AttemptBoarding(sender);
        
        if (controller != null && !isDead)
        {
            StartBoardingAnimation();
        }
    }
    
    public override void Eject() 
    { 
        base.Eject();
        
        if (controller == null)
        {
            StartEjectAnimation();
        }
    }
    
    private void StartBoardingAnimation()
    {
        gameObject.BroadcastMessage("ChangeRotationState", "BoardingOpen");
        gameObject.BroadcastMessage("ChangeMovementState", "Open");
        
        // On the first boarding the sprite is only activated. On later boardings it is already
        // active, so its renderer is re-enabled and the driver is hidden until the door finishes.
        if (boardingSprite.activeSelf)
        {
            boardingSprite.GetComponent<Renderer>().enabled = true;
            driverSprite.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            boardingSprite.SetActive(true);
        }
    }
    
    private void OnDoorStateEnd(string stateName)
    {
        if (stateName == "BoardingOpen")
        {
            boardingSprite.GetComponent<Renderer>().enabled = false;
            driverSprite.GetComponent<Renderer>().enabled = true;
        }
    }
    
    private void StartEjectAnimation()
    {
        gameObject.BroadcastMessage("ChangeRotationState", "EjectOpen");
        gameObject.BroadcastMessage("ChangeMovementState", "Close");
        boardingSprite.GetComponent<Renderer>().enabled = false;
        driverSprite.GetComponent<Renderer>().enabled = false;
    }

}

/*
 * Records whether any camera sees this renderer and, on each change, either fades game music
 * through carRadio or broadcasts the matching configured message.
 */
using UnityEngine;

public class VisibilityChecker : MonoBehaviour {
	
	public string visibleMessage;
	
	public string invisibleMessage;
    public bool isVisible = false;
    public CarRadio carRadio = null; //Deprecated

	void OnBecameVisible()
    {
        isVisible = true;
        
        // A set carRadio suppresses the messages.
        if (carRadio)
        {
            carRadio.fadeDownGameMusic();
            return;
        }

        // An empty message disables the broadcast.
        if (visibleMessage.Length > 0) 
            MessageSystem.Broadcast (visibleMessage);
            
	}
	
	void OnBecameInvisible()
    {
        isVisible = false;

        if (carRadio)
        {
            carRadio.fadeUpGameMusic();
            return;
        }

        if (invisibleMessage.Length > 0)
            MessageSystem.Broadcast (invisibleMessage);     
	}
}

using UnityEngine;

/**
 * Abstract class that hanldes moving transitiones
 */
public abstract class AbstractHudElement : MonoBehaviour {

    /** TK2D UI Camera */
    public tk2dUICamera uiCameraTK2d;

    /** is the element currently being hidden */
    private bool hide = false;
    /** input is only processed/acitated if this variable is set to true */
    public bool inputEnabled = true;
    /** indicates if the hide/unhide transition has been finished */
    private bool transitionFinished = false;
    /** time since start of the movement */
    private float transitionTimer = 0;
    /** time it takes for one movement to (fully) hide or unhide */
    private float transitionDuration = 0.5f;

    /**
	 * Hides the element by initializing the transition timer and the transitio flags
	 */
    public void Hide() {
        hide = true;
        transitionTimer = transitionDuration;
        transitionFinished = false;
        inputEnabled = false;
    }

    /**
	 * Unhides the element by initializing the transition timer and the transitio flags and activating the element
	 */
    public void Unhide() {
        // The object is activated first, since an inactive object receives no Update to run the
        // transition.
        this.gameObject.SetActive(true);
        hide = false;
        transitionTimer = transitionDuration;
        transitionFinished = false;
    }

    /**
	 * Updates the transition timer and deactivates the element if fully hidden, activates input otherwise
	 */
    protected void UpdateTransition() {
        if (!transitionFinished) {

            if (transitionTimer > 0) {
                // The timer can go below zero on the last frame, giving a slightly negative scale
                // for hide until the next frame ends the transition.
                transitionTimer -= Time.deltaTime;
                if (hide) {
                    transform.localScale = new Vector3(transitionTimer / transitionDuration,
                                                      transitionTimer / transitionDuration,
                                                      transform.localScale.z);
                } else {
                    transform.localScale = new Vector3(1 - transitionTimer / transitionDuration,
                                                      1 - transitionTimer / transitionDuration,
                                                      transform.localScale.z);
                }
            } else {
                transitionFinished = true;
                if (hide) {
                    this.gameObject.SetActive(false);
                } else {
                    // Input is enabled only after unhiding finishes, and Hide disables it at once.
                    inputEnabled = true;
                }
            }
        }
    }
}

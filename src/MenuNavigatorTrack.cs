/*
 * One selectable item in a navigable menu, holding links to its four neighbours plus an optional
 * highlight, tk2dUIItem and message target used by MenuNavigator. The direction getters skip a
 * neighbour that is not passable by asking that neighbour for its own link in the same direction,
 * so a chain of disabled items is jumped over. The setters store the raw link.
 */
using UnityEngine;

public class MenuNavigatorTrack : MonoBehaviour {

    [SerializeField]
    protected MenuNavigatorTrack up;
    [SerializeField]
    protected MenuNavigatorTrack left;
    [SerializeField]
    protected MenuNavigatorTrack down;
    [SerializeField]
    protected MenuNavigatorTrack right;

    public bool IsPassable {
        get {
            return this.enabled && this.gameObject.activeInHierarchy;
        }
    }

    void Start() {

    }

    public virtual MenuNavigatorTrack UP
    {
        get {
            // For example, if up is a disabled B and B's up is an active C, this returns C; a
            // chain ending in null returns null.
            if (up != null) {
                if (up.IsPassable) {
                    return up;
                } else {
                    return up.UP;
                }
            } else {
                return null;
            }
        }
        set { up = value; }
    }

    public virtual MenuNavigatorTrack DOWN
    {
        get {
            if (down != null) {
                if (down.IsPassable) {
                    return down;
                } else {
                    return down.DOWN;
                }
            } else {
                return null;
            }
        }
        set { down = value; }
    }

    public virtual MenuNavigatorTrack LEFT
    {
        get
        {
            if (left != null) {
                if (left.IsPassable) {
                    return left;
                } else {
                    return left.LEFT;
                }
            } else {
                return null;
            }
        }
        set { left = value; }
    }

    public virtual MenuNavigatorTrack RIGHT
    {
        get {
            if (right != null) {
                if (right.IsPassable) {
                    return right;
                } else {
                    return right.RIGHT;
                }
            } else {
                return null;
            }
        }
        set { right = value; }
    }

    public GameObject highLight;

    internal tk2dUIItem uiItem;

    public GameObject messageTarget;
    public string functionName;

    public virtual void Awake() {
        // A uiItem that is already assigned is kept; otherwise one is looked up on the same
        // GameObject. Subclasses overriding Awake need to call base to keep this lookup.
        if (uiItem == null) {
            uiItem = this.GetComponent<tk2dUIItem>();
        }
    }

    public void SendButtonMessage() {
        if (messageTarget != null) {
            messageTarget.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void EnterTrack() {

    }

    public virtual void ExitTrack() {

    }
}

/*
 * Lets a sprite be resized by dragging a handle. Between StartResize and StopResizing, each frame
 * scales the "Sprite" child uniformly by the ratio of the "Resizer" child's new x position to its
 * previous one. StopResizing then fits the BoxCollider to the scaled sprite and parks the handle
 * at a corner offset matching the scale.
 */
using UnityEngine;

public class ButtonSizer : MonoBehaviour {
    Transform resizer;
    Transform target;

    float begining;
    float beginingScale;
    bool resizing;

    void Start() {
        resizer = transform.FindChild("Resizer");
        target = transform.FindChild("Sprite");
        begining = resizer.transform.localPosition.x;
    }

    void Update() {
        if (resizing) {
            if (resizer.localPosition.x > 0) {
                if (target.localScale.x > 0.2f) {
                    if (target.localScale.x < 2) {
                        // The ratio is incremental because begining moves each frame. With scale 1
                        // and the handle going from 0.25 to 0.5, the scale becomes 2, and the
                        // clamp below pulls it back to 1.99; the kept range is 0.21 to 1.99.
                        beginingScale = beginingScale * (resizer.localPosition.x / begining);
                        target.localScale = new Vector3(beginingScale, beginingScale, 1);
                        begining = resizer.localPosition.x;
                    }
                }
            }
            if (target.localScale.x <= 0.2) {
                target.localScale = new Vector3(0.21f, 0.21f, 1);
            }
            if (target.localScale.x >= 2) {
                target.localScale = new Vector3(1.99f, 1.99f, 1);
            }
        }
    }

    public void StartResize() {
        resizing = true;
        beginingScale = target.localScale.x;
        begining = resizer.localPosition.x;
    }

    public void StopResizing() {
        resizing = false;

        Vector3 size = target.GetComponent<tk2dSprite>().GetBounds().size;
        GetComponent<BoxCollider>().size = new Vector3(size.x * target.localScale.x, size.y * target.localScale.y, 1);

        resizer.localPosition = new Vector3(target.localScale.x / 4, -target.localScale.x / 4, -1);
    }
}

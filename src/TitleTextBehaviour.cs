/*
 * Moves and scales this object toward target's position and scale. StartTextMove records the start
 * and begins interpolation at speed per second, and TextSnap jumps straight there.
 */
using UnityEngine;

public class TitleTextBehaviour : MonoBehaviour {

    public Transform target;

    public float speed;

    private Vector3 start;
    private Vector3 startScale;

    private float lerp;

    private bool isOn = false;

    public void TextSnap() {
        transform.position = target.position;
        transform.localScale = target.localScale;
    }

    public void StartTextMove() {
        start = transform.position;
        startScale = transform.localScale;
        isOn = true;
    }

    void Update() {
        if (isOn) {
            // With speed 2, the first move finishes in about half a second; Vector3.Lerp clamps
            // the factor, so an overshoot still ends exactly at the target.
            lerp += speed * Time.deltaTime;
            transform.position = Vector3.Lerp(start, target.position, lerp);
            transform.localScale = Vector3.Lerp(startScale, target.localScale, lerp);
            if (lerp >= 1) {
                isOn = false;
            }
        }
    }
}

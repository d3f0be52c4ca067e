/*
 * Moves this object vertically against the camera's distance from the world origin, keeping its
 * starting x.
 */
using UnityEngine;

public class TestBGLineRenderer : MonoBehaviour
{
    public LineRenderer myRenderer;
    public GameObject mainCamera;
    float x = 0;
    Vector2 currPos;
    public float myHeightPos = 120;
    public float parallaxStrength = 1;

    // Use this for initialization
    void Start()
    {
        currPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        x += Time.deltaTime / 10;
        // Example: with myHeightPos 120, parallaxStrength 1 and the camera at (3,4,0), the
        // magnitude is 5, so y becomes 115.
        currPos.y = myHeightPos - mainCamera.transform.position.magnitude / parallaxStrength;
        // Assigning a Vector2 here sets z to zero.
        transform.position = currPos;
    }
}

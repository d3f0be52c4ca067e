/*
 * Sets up a standalone scene for the bomb arming mini-game. Awake loads the hud scene additively,
 * and Start then finds the window, camera and HUD objects, so those must exist when Start runs.
 * StartSpeedTest copies this component's tuning values into the window and then starts it.
 */
using UnityEngine;

public class SpeedTestScene : MonoBehaviour
{
    private BombArmingWindow window;
    public float difficulty;
    public float beginingDelay = 0.4f;
    public int minPresses = 5;
    public int maxPresses = 10;
    public int maxBuffer = 5;

    void Awake()
    {
        Application.LoadLevelAdditive("hud");
    }

    void Start()
    {
        window = GameObject.Find("BombArmingWindow").GetComponent<BombArmingWindow>();
        GameObject cam = GameObject.Find("HUDCamera");
        GameObject hud = GameObject.Find("HUD");

        // Every direct child of the HUD is switched off first, so the window's parent must be
        // switched back on after this loop.
        foreach(Transform transform in hud.transform)
        {
            transform.gameObject.SetActive(false);
        }

        window.transform.parent.gameObject.SetActive(true);
        cam.gameObject.SetActive(true);

        // Input is routed to the window, which serves as the InputReceiver.
        GetComponent<InputManager>().InputReceiver = window;
    }

    /// <summary>
    /// The values are copied at call time, so Inspector edits made later reach the window only on
    /// the next call.
    /// </summary>
    public void StartSpeedTest()
    {
        window.beginingDelay = beginingDelay;
        window.minPresses = minPresses;
        window.maxPresses = maxPresses;
        window.maxBuffer = maxBuffer;
        window.difficulty = difficulty;

        window.MiniGameTestStart(gameObject);
    }
}

/*
 * A test-scene driver that builds a level from a chosen number and seed. It either only generates
 * the level, or also sets up the astronaut, camera, audio listener and input. Pressing 9 or using
 * the context menu builds a new level with the same settings.
 */
using UnityEngine;

public class TestManager : MonoBehaviour
{
    /// <summary>
    /// When true, Start only builds the level and leaves astronautBehaviour, cameraBehaviour and
    /// inputManager unset.
    /// </summary>
    public bool levelGenerationOnly;
    public int level;
    /// <summary>
    /// A value of -1 picks a random seed each time a level is built.
    /// </summary>
    public int seed;
    private bool isPaused;

    private AstronautBehaviour astronautBehaviour;
    internal LevelBehaviourTestScene levelBehaviour;
    private CameraBehaviour cameraBehaviour;
    private InputManager inputManager;

    /// <summary>
    /// isPaused is never set here, so this always returns false.
    /// </summary>
    public bool IsPaused
    {
        get
        {
            return isPaused;
        }
    }

    void Awake () {

    }

    void Update()
    {
        if (Input.GetKeyDown("9"))
        {
            CreateNewLevel();
        }
    }

    // Use this for initialization
    void Start()
    {
        levelBehaviour = GameObject.Find("Asteroid").GetComponent<LevelBehaviourTestScene>();
        
        PlayerData newPlayer = new PlayerData();
        newPlayer.levelNumber = level;
        newPlayer.levelSeed = seed;
        // The integer Random.Range excludes its upper bound, so the seed falls in 0 to 999999.
        if (seed == -1) newPlayer.levelSeed = UnityEngine.Random.Range(0, 1000000);

        if (levelGenerationOnly)
        {

            levelBehaviour.CreateLevel(newPlayer);
        }
        else
        {
            levelBehaviour.TestCreateLevel(newPlayer);

            astronautBehaviour = GameObject.Find("Astronaut").GetComponent<AstronautBehaviour>();
            // Zero oxygen use keeps the astronaut alive for as long as testing goes on.
            astronautBehaviour.oxygenConsumption = 0;

            cameraBehaviour = GameObject.Find("MainCamera").GetComponent<CameraBehaviour>();
            cameraBehaviour.rotationTarget = levelBehaviour.gameObject;
            cameraBehaviour.zoomSpeed = 1.5f;
            cameraBehaviour.zoomMode = CameraZoomModes.HEIGHT;
            cameraBehaviour.zoomTransitionMode = CamTransitionModes.SMOOTH;

            // The listener follows the astronaut's position and takes its rotation from the
            // camera.
            GameObject.Find("AudioListenerObject").GetComponent<AudioListenerBehaviour>().setFollowTarget(astronautBehaviour.gameObject);
            GameObject.Find("AudioListenerObject").GetComponent<AudioListenerBehaviour>().setRotationTarget(cameraBehaviour.gameObject);

            inputManager = GetComponent<InputManager>();
            // Input goes straight to the astronaut. This requires an InputManager on the same
            // GameObject as this component.
            inputManager.InputReceiver = astronautBehaviour;
        }
    }

    /// <summary>
    /// Also reachable from the Inspector's context menu. It uses levelBehaviour, which is only
    /// assigned in Start.
    /// </summary>
    [ContextMenu("New Level")]
    public void CreateNewLevel()
    {

        PlayerData newPlayer = new PlayerData();
        newPlayer.levelNumber = level;
        newPlayer.levelSeed = seed;
        if (seed == -1) newPlayer.levelSeed = UnityEngine.Random.Range(0, 1000000);
        // Logs the seed actually used, so a random level can be rebuilt by setting seed to that
        // value.
        Debug.Log("SEED: " + newPlayer.levelSeed + ":" + newPlayer.levelNumber);

        levelBehaviour.CreateLevel(newPlayer);
    }
}

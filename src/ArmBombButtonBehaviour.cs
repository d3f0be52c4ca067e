/*
 * Shows an arm-bomb button, made of a mesh renderer and a collider, while the player is near an
 * unarmed bomb slot, checking the distance on a repeating timer. Message listeners registered in
 * Awake drive it. PlayerReleased looks up the player and slots and starts the timer for controller
 * 0. Vehicle, arming, death and minigame messages switch evaluation on or off. The running flag
 * gates each check, and showSpriteFlag keeps show and hide from repeating their work.
 */
using UnityEngine;

public class ArmBombButtonBehaviour : MonoBehaviour
{
	private GameObject[] bombSlotObjects;
	private BombSlotBehaviour[] bombSlots;
	private Transform playerTransform;
	private MeshRenderer sprite;
  private Collider buttonCollider;
	private bool running;
	private bool showSpriteFlag;

	/// <summary>
	/// Set when evaluation stops because the player entered a vehicle or died, so a later
	/// MinigameResultHidden does not restart it. Cleared when bomb arming starts.
	/// </summary>
	private bool minigameEndDistracted;
	
	/// <summary>
	/// Squared threshold compared against sqrMagnitude to avoid a square root; 0.3844 is 0.62
	/// squared.
	/// </summary>
	private float sqrToShowBtn = 0.3844f;
	
	private float timeBetweenEvaluates = 0.2f;

	// Use this for initialization
	void Awake ()
	{
		sprite = GetComponent<MeshRenderer>();
        buttonCollider = GetComponent<Collider>();
		
		MessageSystem.AddListener("PlayerReleased", new Callback(OnPlayerReleased));
		MessageSystem.AddListener("PlayerLeftBombSlot", new Callback(OnPlayerLeftBombSlot));
		MessageSystem.AddListener<DamageData>("PlayerDeath", new Callback<DamageData>(OnPlayerDeath));
		MessageSystem.AddListener<GameObject>("StartBombArmingAnimations", new Callback<GameObject>(OnStartBombArmingAnimations));
		MessageSystem.AddListener<GameObject>("ArmBombSlot", new Callback<GameObject>(OnArmBombSlot));
		MessageSystem.AddListener("MinigameResultHidden", new Callback(OnMinigameResultHidden));
	    MessageSystem.AddListener<int>("PlayerExitedVehicle", new Callback<int>(OnPlayerExitedVehicle));
			MessageSystem.AddListener<int, int>("PlayerEnteredVehicle", new Callback<int, int>(OnPlayerEnteredVehicle));

        MessageSystem.AddListener<int>("ControllerChanged", new Callback<int>(OnControllerChange));
    }
	
	//start the evaluating of the distance and showing the sprites
	private void RestartEvaluating()
	{
		running = true;
	}
	
	//stop the evaluating of the distance and hide the button sprite
	private void StopEvaluating()
  {
		HideButton();
		running = false;
	}
	
	private void Initialize()
  {		
		// Slots are gathered only here, on each PlayerReleased, so slots tagged later are not
		// checked until the next release.
		playerTransform = GameObject.FindWithTag("Player").transform;
		bombSlotObjects = GameObject.FindGameObjectsWithTag("BombSlot");
		bombSlots = new BombSlotBehaviour[bombSlotObjects.Length];
		for (int i = 0; i < bombSlotObjects.Length; i++)
    {
			bombSlots[i] = bombSlotObjects[i].GetComponent<BombSlotBehaviour> ();
		}
        // Polling starts only when the stored controller is 0; other controllers get it only
        // through OnControllerChange.
        if (SettingsDataAccess.Controller == 0)
        {
            InvokeRepeating("EvaluateUpdate", timeBetweenEvaluates, timeBetweenEvaluates);
        }
        // The button stays idle until a message such as PlayerExitedVehicle or ArmBombSlot sets
        // running.
        running = false;
	}

    void OnControllerChange(int index)
    {
        // Cancelling first keeps repeated switches back to controller 0 from stacking several
        // repeating invokes.
        CancelInvoke("EvaluateUpdate");
        if (index == 0)
        {
            InvokeRepeating("EvaluateUpdate", timeBetweenEvaluates, timeBetweenEvaluates);
        }
        else
        {
            HideButton();
        }
    }


    private void EvaluateUpdate()
    {
        if(running)
        {
            EvaluateDistanceToBombSlots();	
        }
    }
	
	private void EvaluateDistanceToBombSlots()
	{
		Vector3 playerPosition = playerTransform.position;
		foreach (BombSlotBehaviour bombSlot in bombSlots)
		{
			// Armed slots are skipped. The first unarmed slot in range shows the button and ends
			// the scan; if none is in range, the button is hidden.
			if (!bombSlot.Armed)
			{
                float sqrDist = (playerPosition - bombSlot.transform.position).sqrMagnitude;
				if (sqrDist < sqrToShowBtn)
				{
					ShowButton();
					return;
				}
			}
			continue;
		}
		HideButton();
		return;
	}
	
	private void ShowButton()
	{
		if(!showSpriteFlag)
		{
			showSpriteFlag = true;
			sprite.enabled = true;
          	buttonCollider.enabled = true;
		}
	}
	
	private void HideButton()
	{
		if(showSpriteFlag)
        {
			sprite.enabled = false;
			showSpriteFlag = false;
          	buttonCollider.enabled = false;
		}
	}
	
	public void OnPlayerExitedVehicle(int index)
	{
        RestartEvaluating();
	}

  public void OnPlayerEnteredVehicle(int index1, int index2)
  {
    minigameEndDistracted = true;
	StopEvaluating();
  }

	public void OnPlayerLeftBombSlot()
	{
        RestartEvaluating();
	}
	
	public void OnArmBombSlot(GameObject go)
	{
        RestartEvaluating();
	}
	
	public void OnStartBombArmingAnimations(GameObject go)
	{
        minigameEndDistracted = false;
		StopEvaluating();
	}
	
	public void OnPlayerDeath(DamageData dd)
	{
        minigameEndDistracted = true;
		StopEvaluating();
	}
	
	public void OnPlayerReleased()
	{
		Initialize();
	}
	
	public void OnMinigameResultHidden()
	{
    if(!minigameEndDistracted)
    {
      RestartEvaluating();
		}
	}
}

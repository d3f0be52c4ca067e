/*
 * Inspector-driven test harness for the carrier: on Start it broadcasts TRACInitialize with its
 * fields, and each frame it turns ticked boxes into TRAC broadcasts. One-shot flags clear
 * themselves after sending; hide and locked are edge-detected, so they send only when they change.
 */
using UnityEngine;

public class TRACTester : MonoBehaviour
{
	public GameObject player;
	public GameObject vehicle;
	
	public Vector2 startPosition;
	public Vector3 levelCenter;
	public float direction;
	public float gravity;
	public float gravityPointRadius;
	
	public bool hide = false;
	private bool hiddenPreviously = false;

	public bool playerToTRAC = false;

	public bool vehicleToTRAC = false;

	public bool arrive = false;
	public bool leave = false;
	public bool orbit = false;
	public bool follow = false;
	public bool release = false;
	public bool clawDown = false;
	public bool clawUp = false;

	public bool locked = false;
	private bool lockedPreviously = false;

	private void Awake()
	{
		MessageSystem.AddListener("TRACArrived", TRACArrived);
		
		// After one second the player reference is replaced by the object named Astronaut.
		this.Invoke("FindThings", 1f);
	}

	private void Start()
	{
		// Relies on the carrier's listener from Awake, which Unity runs before Start for objects
		// loaded with the scene.
		MessageSystem.Broadcast<Vector2, Vector3, float, float, float>("TRACInitialize", this.startPosition, this.levelCenter, this.direction, this.gravity, this.gravityPointRadius);
	}

	private void Update()
	{
		if (this.hide && !this.hiddenPreviously)
		{
			this.hiddenPreviously = true;
			MessageSystem.Broadcast("TRACHide");
		}
		else if (!this.hide && this.hiddenPreviously)
		{
			this.hiddenPreviously = false;
			MessageSystem.Broadcast("TRACShow");
		}

		if (this.playerToTRAC)
		{
			MessageSystem.Broadcast<GameObject>("TRACCatchObject", this.player);
			this.playerToTRAC = false;
		}

		if (this.vehicleToTRAC)
		{
			// Resets the astronaut, spawns a capsule from Resources, boards it, and has the
			// carrier take in the vehicle instead of the player.
			player.GetComponent<AstronautBehaviour>().Reset();
			vehicle = GameObject.Instantiate(Resources.Load("Prefabs/Vehicles/Capsule")) as GameObject;
			
			CharacterVehicleControl control = player.GetComponent<CharacterVehicleControl>();
			control.ForceBoardVehicle(vehicle);
			
			MessageSystem.Broadcast<GameObject>("TRACCatchObject", vehicle);
			this.vehicleToTRAC = false;
		}

		if (this.arrive)
		{
			MessageSystem.Broadcast("TRACArrive");
			this.arrive = false;
		}

		if (this.leave)
		{
			MessageSystem.Broadcast("TRACLeave");
			this.leave = false;
		}

		if (this.orbit)
		{
			MessageSystem.Broadcast("TRACOrbit");
			this.orbit = false;
		}

		if (this.follow)
		{
			MessageSystem.Broadcast("TRACFollow");
			this.follow = false;
		}

		if (this.release)
		{
			MessageSystem.Broadcast("TRACRelease");
			// Locks straight after releasing so the trigger does not catch the released object
			// again at once.
			MessageSystem.Broadcast("TRACLock");
			this.release = false;
		}
		
		if (this.clawDown)
		{
			MessageSystem.Broadcast("TRACClawDown");
			this.clawDown = false;
		}
		
		if (this.clawUp)
		{
			MessageSystem.Broadcast("TRACClawUp");
			this.clawUp = false;
		}

		if (this.locked && !this.lockedPreviously)
		{
			this.lockedPreviously = true;
			
			MessageSystem.Broadcast("TRACLock");
		}
		else if (!this.locked && this.lockedPreviously)
		{
			this.lockedPreviously = false;
			
			MessageSystem.Broadcast("TRACUnlock");
		}
	}
	
	private void FindThings()
	{
		this.player = GameObject.Find("Astronaut");
	}
	private void TRACArrived()
	{
		
	}
}

/*
 * The last capsule-landing step of the tutorial. Entering sets the player and capsule spawn
 * points, raises wall12 and hooks four context handlers for collectables, landing on a
 * "LandingSuccess2" trigger, ejecting and boarding. Leaving unhooks all four, shows the final
 * landing dialog, sets global gravity and lowers wall13.
 */
using UnityEngine;


public class StateCapsuleGravity : AbstractActionState<TutorialManager>
{
	public static StateCapsuleGravity instance;

	public static StateCapsuleGravity GetInstance ()
	{
        if (instance == null)
        {
            instance = new StateCapsuleGravity(); 
        }

        return instance;
	}
	
	public override void StateEnter (TutorialManager context)
	{
        // Each AddListener here is paired with a RemoveListener in StateExit that uses the same
        // message name and the same type argument, or removal would not find the handler.
        MessageSystem.AddListener("CollectablePlusPlus", context.CollectablePlusPlus);
        MessageSystem.AddListener<LandingTriggerBehaviour>("LandingSuccess2", context.LandingSuccess2);
        MessageSystem.AddListener<GameObject>("CharacterEject", context.CharacterEject);
        MessageSystem.AddListener<GameObject>("CharacterBoard", context.CharacterBoard);

        context.spawnPoint = GameObject.Find("SpawnPointCapsulePlayerGravity");
        context.capsuleSpawnPoint = GameObject.Find("SpawnPointCapsuleGravity");

        context.wall12.SetActive(true);

        MessageSystem.Broadcast("DisplayDialog", "StateCapsule3");
	}
	
	public override void StateUpdate (TutorialManager context)
	{
	}
	
	public override void StateExit (TutorialManager context)
	{
        MessageSystem.RemoveListener("CollectablePlusPlus", context.CollectablePlusPlus);
        MessageSystem.RemoveListener<LandingTriggerBehaviour>("LandingSuccess2", context.LandingSuccess2);
        MessageSystem.RemoveListener<GameObject>("CharacterEject", context.CharacterEject);
        MessageSystem.RemoveListener<GameObject>("CharacterBoard", context.CharacterBoard);
        MessageSystem.Broadcast("DisplayDialog", "FinalLandingSuccess");

        // Physics.gravity is global, so this value stays in force for every later state and scene
        // until something changes it. This state does not set gravity when it is entered.
        Physics.gravity = new Vector3(0, -8f, 0);
        // StateEpilogue.StateEnter activates wall13 again.
        context.wall13.SetActive(false);
	}

}

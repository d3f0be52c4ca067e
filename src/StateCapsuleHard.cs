/*
 * The second capsule-landing step. It hooks the landing-success and eject handlers on the context,
 * places the player and capsule spawns, raises wall12 and leaves the rest to those handlers.
 * Leaving unhooks them, lowers wall12 and shows the landing dialog.
 */
using UnityEngine;


public class StateCapsuleHard : AbstractActionState<TutorialManager>
{
	public static StateCapsuleHard instance;

	public static StateCapsuleHard GetInstance ()
	{
        if (instance == null)
        {
            instance = new StateCapsuleHard(); 
        }

        return instance;
	}
	
	public override void StateEnter (TutorialManager context)
	{
        // This is the same "LandingSuccess" message that StateCapsuleTest uses. Each step adds it
        // on entry and removes it on exit so that only the active step reacts.
        MessageSystem.AddListener<LandingTriggerBehaviour>("LandingSuccess", context.LandingSuccess);
        MessageSystem.AddListener<GameObject>("CharacterEject", context.CharacterEject);

        context.spawnPoint = GameObject.Find("SpawnPointCapsulePlayerHard");
        context.capsuleSpawnPoint = GameObject.Find("SpawnPointCapsuleHard");

        context.wall11.SetActive(true);

        MessageSystem.Broadcast("DisplayDialog", "StateCapsule2");
	}
	
	public override void StateUpdate (TutorialManager context)
	{
	}
	
	public override void StateExit (TutorialManager context)
	{
        MessageSystem.RemoveListener<LandingTriggerBehaviour>("LandingSuccess", context.LandingSuccess);
        MessageSystem.RemoveListener<GameObject>("CharacterEject", context.CharacterEject);

        // StateCapsuleGravity.StateEnter raises wall12 again.
        context.wall12.SetActive(false);
        MessageSystem.Broadcast("DisplayDialog", "LandingSuccess");
	}
}

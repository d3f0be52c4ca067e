/*
 * The first capsule-landing step. Entering hooks the context's landing-success and eject handlers,
 * sets the player and capsule spawns, shows its dialog and raises wall9 and wall10. Leaving
 * unhooks both handlers and lowers wall11.
 */
using UnityEngine;


public class StateCapsuleTest : AbstractActionState<TutorialManager>
{
	public static StateCapsuleTest instance;

	public static StateCapsuleTest GetInstance ()
	{
        if (instance == null)
        {
            instance = new StateCapsuleTest(); 
        }

        return instance;
	}
	
	public override void StateEnter (TutorialManager context)
	{
        MessageSystem.AddListener<LandingTriggerBehaviour>("LandingSuccess", context.LandingSuccess);
        
        context.spawnPoint = GameObject.Find("SpawnPointCapsulePlayer");
        context.capsuleSpawnPoint = GameObject.Find("SpawnPointCapsule");

        // StateExit removes this handler with the same delegate and type argument.
        // StateCapsuleHard adds the same handler again on its own entry.
        MessageSystem.AddListener<GameObject>("CharacterEject", context.CharacterEject);

        MessageSystem.Broadcast("DisplayDialog", "StateCapsule1");

        context.wall9.SetActive(true);
        context.wall10.SetActive(true);
	}
	
	public override void StateUpdate (TutorialManager context)
	{

	}
	
	public override void StateExit (TutorialManager context)
	{
        MessageSystem.RemoveListener<LandingTriggerBehaviour>("LandingSuccess", context.LandingSuccess);
        MessageSystem.RemoveListener<GameObject>("CharacterEject", context.CharacterEject);
        MessageSystem.Broadcast("DisplayDialog", "LandingSuccess");

        // StateCapsuleHard.StateEnter raises wall11.
        context.wall11.SetActive(false);
	}
}

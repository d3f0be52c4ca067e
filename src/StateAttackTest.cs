/*
 * One tutorial step in which the player fights the dynamically tagged enemies. Entering turns on
 * attack and up/down input, shows the attack button, fixes the camera on one spot and raises wall3
 * and wall4. A "ReporterDeath" message counts each kill down until the manager switches to free
 * roam.
 */
using UnityEngine;


public class StateAttackTest : AbstractActionState<TutorialManager>
{
	public static StateAttackTest instance;
    /// <summary>
    /// Set on each entry to the number of "DynamicEnemy" objects in the scene, then lowered by one
    /// per "ReporterDeath" message.
    /// </summary>
    int enemyAmount;

	/// <summary>
	/// Lazily creates one shared instance, so the kill count and the registered handler belong to
	/// that one object for the whole run.
	/// </summary>
	public static StateAttackTest GetInstance ()
	{
        if (instance == null)
        {
            instance = new StateAttackTest(); 
        }

        return instance;
	}
	
	public override void StateEnter (TutorialManager context)
	{
        MessageSystem.AddListener("ReporterDeath", ReporterDeath);

        context.spawnPoint = GameObject.Find("SpawnPointAttack");

        enemyAmount = GameObject.FindGameObjectsWithTag("DynamicEnemy").Length;
        context.AttackbuttonEnabled = true;
        context.UpbuttonEnabled = true;
        context.DownbuttonEnabled = true;
        context.dPadBehaviour.SetActiveSpriteUp(true);
        context.dPadBehaviour.SetActiveSpriteDown(true);

        MessageSystem.Broadcast("HideHudElement", "Controls", "ButtonAttack", false);

        context.cameraBehaviour.cameraPositionMode = CameraPositionModes.STATIONARY;
        context.cameraBehaviour.positionMode = CamTransitionModes.LINEAR;
        context.cameraBehaviour.Zoom = 0.8f;
        context.cameraBehaviour.TargetPosition = new Vector3(128, 19);

        context.wall3.SetActive(true);
        context.wall4.SetActive(true);

        MessageSystem.Broadcast("DisplayDialog", "StateAttack");
	}
	
	public override void StateUpdate (TutorialManager context)
	{
        // Uses <= 0 so that extra death messages beyond the starting count still end the step. If
        // no tagged enemies exist on entry, the step ends on the first update.
        if (enemyAmount <= 0)
        {
            context.StateChangeFreeRoam();
        }
	}
	
	public override void StateExit (TutorialManager context)
	{
        MessageSystem.RemoveListener("ReporterDeath", ReporterDeath);
        MessageSystem.Broadcast("DisplayDialog", "AttackSuccess");

        // StateThrowTest.StateEnter activates this same pair, wall5 and wall6.
        context.wall5.SetActive(false);
        context.wall6.SetActive(false);
	}

    void ReporterDeath()
    {
        enemyAmount--;
    }

}

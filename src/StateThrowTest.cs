/*
 * The throwing tutorial step. It counts the static enemies when entered, counts them down on each
 * "ReporterDeath" message, and switches to free roam once none remain. A player death during this
 * step only shows a failure dialog.
 */
using UnityEngine;


public class StateThrowTest : AbstractActionState<TutorialManager>
{
	public static StateThrowTest instance;
    /// <summary>
    /// Holds its own count, separate from StateAttackTest, and is set again on every entry.
    /// </summary>
    int enemyAmount;

	public static StateThrowTest GetInstance ()
	{
        if (instance == null)
        {
            instance = new StateThrowTest(); 
        }

        return instance;
	}
	
	public override void StateEnter (TutorialManager context)
	{
        MessageSystem.AddListener<DamageData>("PlayerDeath", ThrowAtSelf);
        MessageSystem.AddListener("ReporterDeath", ReporterDeath);

        context.spawnPoint = GameObject.Find("SpawnPointThrow");

        // If no "StaticEnemy" objects exist, the count is 0 and the step ends on the first update.
        enemyAmount = GameObject.FindGameObjectsWithTag("StaticEnemy").Length;

        context.cameraBehaviour.cameraPositionMode = CameraPositionModes.STATIONARY;
        context.cameraBehaviour.positionMode = CamTransitionModes.LINEAR;
        context.cameraBehaviour.Zoom = 0.6f;
        context.cameraBehaviour.TargetPosition = new Vector3(157, 19);

        context.wall5.SetActive(true);
        context.wall6.SetActive(true);

        MessageSystem.Broadcast("DisplayDialog", "StateThrow");
	}
	
	public override void StateUpdate (TutorialManager context)
	{
        if (enemyAmount <= 0)
        {
            context.StateChangeFreeRoam();
        }
	}
	
	public override void StateExit (TutorialManager context)
	{
        MessageSystem.RemoveListener("ReporterDeath", ReporterDeath);
        MessageSystem.RemoveListener<DamageData>("PlayerDeath", ThrowAtSelf);
        MessageSystem.Broadcast("DisplayDialog", "ThrowSuccess");

        context.wall7.SetActive(false);
        context.wall8.SetActive(false);
	}

    void ReporterDeath()
    {
        enemyAmount--;
    }

    /// <summary>
    /// The DamageData argument is ignored. Any player death while this step is active counts as
    /// hitting yourself.
    /// </summary>
    void ThrowAtSelf(DamageData dData)
    {
        MessageSystem.Broadcast("DisplayDialog", "ThrowFailure");
    }

}

/*
 * Records a tutorial checkpoint id when the player enters its trigger, and exposes a respawn
 * position that falls back to the checkpoint's own position.
 */
using UnityEngine;

public class TutorialCheckpointBehaviour : MonoBehaviour
{
	[SerializeField] Transform _spawnPoint;
    public bool hasJetpack = false;
	public LayerMask layerMask;
	public int id = 0;
    public bool faceLeft = true;

	public Vector3 SpawnPosition {
		get { return _spawnPoint != null 
				? _spawnPoint.position 
						: transform.position; }
	}
	
	void OnTriggerEnter(Collider col) {
		// Other colliders are ignored.
		if (col.gameObject.CompareTag("Player")) {
			CheckPointReached();
		}
	}
	
	void CheckPointReached() {
		GameDataAccess.Tutorial1CheckpointId = id;
	}
}

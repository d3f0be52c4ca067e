using UnityEngine;

/// <summary>
/// Booster effect on the astronaut: each plotnium collected has a one in oneInChance chance of
/// counting twice.
/// </summary>
public class PlotniumMultiplier : MonoBehaviour {

	public int oneInChance = 10;
	private GameManager gameManager;

	void Awake() {
		MessageSystem.AddListener("AddPlotnium", OnAddPlotnium);
	}

	void OnDestroy() {
		MessageSystem.RemoveListener("AddPlotnium", OnAddPlotnium);
	}

	public void AddPowerUp(int oneInChance, GameManager gameManager) {
		this.oneInChance = oneInChance;
		this.gameManager = gameManager;
	}

	/// <summary>
	/// Runs beside GameManager.AddPlotnium for every plotnium; the extra one is added on the
	/// GameManager directly, so it does not broadcast AddPlotnium again.
	/// </summary>
	private void OnAddPlotnium() {
		// Range(0, n) excludes n, so 0 comes up once in n draws.
		if(Random.Range(0, oneInChance) == 0) {
			gameManager.AddPlotnium();
		}
	}
}

using UnityEngine;

/// <summary>
/// Gives the Root child a random starting angle between 0 and 360 degrees, so flails do not start
/// in sync.
/// </summary>
public class ElectroFlailBehaviour : MonoBehaviour {
    // Use this for initialization
    public void Start() {
        float random = Random.Range(0f, 360f);
        transform.FindChild("Root").rotation = Quaternion.Euler(0, 0, random);
    }

    // Update is called once per frame
    private void Update () {
		
	}
}

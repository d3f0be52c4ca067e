using UnityEngine;

public class wireframetset : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	    // Places one cube at each point returned for a sphere around this object.
	    Vector3[] points = Wireframes.CalculateSphere(transform.position, 20, 20, 0);
	    for (int i = 0; i < points.Length; i++)
	    {
	        GameObject gm = GameObject.CreatePrimitive(PrimitiveType.Cube);
	        gm.transform.position = points[i];
	    }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

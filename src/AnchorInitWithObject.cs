/*
 * Adds a pixel offset to a tk2d camera anchor at start, but only if a named object exists.
 */
using UnityEngine;

public class AnchorInitWithObject : MonoBehaviour
{
	public tk2dCameraAnchor anchor;
	
	public string objectName = "find this object";
	
	public Vector2 anchorOffset = new Vector2();
	
	void Start()
	{
		if(GameObject.Find(objectName) != null)
		{
			anchor.AnchorOffsetPixels += anchorOffset;			
		}
	}
}

using UnityEngine;

/// <summary>
/// Puts the renderers of this object and its children on a sorting layer and order.
/// </summary>
public class SortingLayerChange : MonoBehaviour
{
	public void SetSortingLayer(string layerName, int order)
	{
		foreach(Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.sortingLayerName = layerName;
			r.sortingOrder = order;
		}
	}
}

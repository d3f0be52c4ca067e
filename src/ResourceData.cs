using UnityEngine;

/// <summary>
/// What a collectable hands to the astronaut: the kind, how much, and the object to answer with
/// ItemReply when it is taken.
/// </summary>
public class ResourceData
{
	public ResourceTypes resource;
	public int amount;
	public GameObject origin;
}

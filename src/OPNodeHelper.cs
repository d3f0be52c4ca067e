/*
 * Pairs a node position with its normal as 2D vectors.
 */
using UnityEngine;

public struct OPNodeHelper
{
	public Vector2 node;
	public Vector2 normal;
}

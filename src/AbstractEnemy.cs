/*
 * Enemy base adding a list of remembered GameObjects and a sprite animator.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AbstractEnemy : EntityBase {
	internal List<GameObject> sightMemory;
	internal tk2dSpriteAnimator animator;
}

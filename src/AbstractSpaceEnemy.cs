/*
 * Entity base carrying a minimum and maximum space range as public floats.
 */
using UnityEngine;

public class AbstractSpaceEnemy : EntityBase {
	
	public float SpaceRangeMin;
	public float SpaceRangeMax;
	
}

/*
 * Damage kind flags; each is a distinct bit, so one value can carry several kinds.
 */
using System;

[Flags]
public enum DamageType
{
	GENERAL		= 1,
	FIRE		= 2,
	PARASITEBITE= 4,
	THROWABLE	= 8,
	OXYGEN		= 16,	
	EMP			= 32,
	EXPLOSION	= 64
}

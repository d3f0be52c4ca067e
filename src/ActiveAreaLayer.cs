/*
 * Active area flags, each a distinct power of two, so that values can combine.
 */
using System;

[Flags]
public enum ActiveAreaLayer
{
	Bomb = 1,
	Rocket = 2,
	Flail = 4,
	GravityWellOrbital = 8,
	GasEruption = 16,
	GravityWell = 32,
}

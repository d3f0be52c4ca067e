/*
 * Faction flags, each made by shifting one bit, so that factions combine with OR.
 */
using System;

[Flags]
public enum Factions
{
	REPTILIAN	= (1 << 0),
	GRAY		= (1 << 1),
	NATIVE		= (1 << 2)
}

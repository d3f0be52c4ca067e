/*
 * Node surface flags, one bit each, so a single node value can combine several.
 */
using System;

[Flags]
public enum NodeTypes
{
	FLOOR = 1,
	SLOPE = 2,
	CORNER = 4,
	WALL = 8,
	CEILING = 16,
	SPACE = 32
}

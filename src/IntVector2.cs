/*
 * Serializable pair of integers; zero builds a new (0, 0) on each read.
 */
using System;

[Serializable]
public struct IntVector2
{
	public IntVector2(int x, int y) {
		this.x = x;
		this.y = y;
	}
	
	public static IntVector2 zero {
		get {
			return new IntVector2(0, 0);
		}
	}
	
	public int x;
	public int y;
}

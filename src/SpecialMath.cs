using UnityEngine;

#region Body:Class
/*
 * Class containing useful static methods for circle and triangle math. Angles are in degrees.
 */
public static class SpecialMath
{
	#region Methods
	/// <summary>
	/// Side next to the angle in a right triangle: hyp * cos(angle).
	/// </summary>
	public static float SolveAdjacent(float angle, float hyp)
	{
		return Mathf.Cos(angle * Mathf.Deg2Rad) * hyp;
	}

	/// <summary>
	/// Side opposite the angle in a right triangle: hyp * sin(angle).
	/// </summary>
	public static float SolveOpposite(float angle, float hyp)
	{
		return Mathf.Sin(angle * Mathf.Deg2Rad) * hyp;
	}

	/// <summary>
	/// Arc length of an angle on a circle, e.g. 90 degrees at radius 2 gives about 3.14.
	/// </summary>
	public static float SolveArc(float angle, float radius)
	{
		return angle * Mathf.Deg2Rad * radius;
	}

	/// <summary>
	/// Angle in degrees that an arc length spans on a circle.
	/// </summary>
	public static float SolveAngleFromArc(float arc, float radius)
	{
		return (arc / radius) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Angular speed in degrees per second of a point moving at speed on a circle.
	/// </summary>
	public static float SolveAngularSpeedFromPeripheral(float radius, float speed)
	{
		return (speed / radius) * Mathf.Rad2Deg;
	}

	public static float SolveCircumference(float radius)
	{
		return 2f * Mathf.PI * radius;
	}

	/// <summary>
	/// Picks an index with chance proportional to its weight, drawn from UnityEngine.Random so it
	/// follows the seed. Weights 1,3 give index 1 three times out of four.
	/// </summary>
	public static int WeightedRandom(float[] weights)
	{
		float totalWeight = 0f;
		for (int i = 0; i < weights.Length; i++)
		{
			totalWeight += weights[i];
		}

		float val = Random.Range(0f, totalWeight);
		int last = 0;
		for (int i = 0; i < weights.Length; i++)
		{
			if (weights[i] > 0f)
			{
				if (val < weights[i])
				{
					return i;
				}
				val -= weights[i];
				last = i;
			}
		}
		// Random.Range can return the total itself; that counts as the last weighted index.
		return last;
	}
	#endregion
}
#endregion

using System;
using UnityEngine;

#region Body:Class
/*
 * Class containing useful static methods for gravitation math.
 */
public static class GravitationalMath
{
	#region Fields
	/// <summary>
	/// The gravitational constant which is used for simpler calculations.
	/// </summary>
	public const float gravConstant = 0.5f;
	#endregion
	#region Methods
	/// <summary>
	/// Solves the gravity vector of a planet, at a given distance.
	/// </summary>
	/// <param name="planetPosition">Position of the planet.</param>
	/// <param name="refPosition">Position of the reference object.</param>
	/// <param name="planetRadius">Radius of the planet.</param>
	/// <param name="maxGravity">The maximum acceleration of gravity, reached at the planet's radius.</param>
	/// <param name="constantOutsideGravity">Should the acceleration of gravity stay constant outside of the planet. If specified, "1 / r^2" will be replaced with a "1".</param>
	/// <param name="constantInsideGravity">Should the acceleration of gravity stay constant inside of the planet.</param>
	/// <returns>Gravity acceleration vector where the acceleration is affecting the refPosition.</returns>
	public static Vector3 SolvePlanetGravityVector(Vector3 planetPosition, Vector3 refPosition, float planetRadius, float maxGravity, bool constantOutsideGravity, bool constantInsideGravity)
	{
		//The general equation:
		//(Gm / r^2 * m) * vector.

		//Our goal:
		//a = g * R0^2 / r^2, where g stands for the maximum acceleration.

		//Solving the vector.
		Vector3 vector = new Vector3(planetPosition.x - refPosition.x, planetPosition.y - refPosition.y, planetPosition.z - refPosition.z);

		//So we put the vector into a float as we will avoid Sqrt in this calculation.
		//r^2
		float squareDistance = vector.x * vector.x + vector.y * vector.y + vector.z * vector.z;
		//R0^2
		float planetSquareRadius = planetRadius * planetRadius;		

		//Normalizing the vector, so we get an unit vector with the magnitude of one.
		vector.Normalize();

		//return the direction scaled by the acceleration.
		return vector * SolvePlanetGravity(maxGravity, planetSquareRadius, squareDistance, constantOutsideGravity, constantInsideGravity);
	}

	/// <summary>
	/// Acceleration toward the centre from squared distances only, so no square root is taken.
	/// Outside the radius it falls as R0^2 / r^2, inside it rises as r^2 / R0^2; both equal
	/// maxGravity at r = R0.
	/// </summary>
	public static float SolvePlanetGravity(float maxGravity, float planetSquareRadius, float squareDistance, bool constantOutsideGravity, bool constantInsideGravity)
	{
		//Gravity acceleration is a number which signifies how fast will an object accelerate towards the gravity center.
		float gravity = 0;

		//Avoid a planet with a radius of 0.
		if (planetSquareRadius <= 0)
		{
			// A zero or negative radius is treated as a squared radius of 0.01, so the divisions
			// below never divide by zero.
			planetSquareRadius = 0.01f;
		}

		//Check if a r > R0.
		if (squareDistance > planetSquareRadius)
		{
			//We allow a constant acceleration only if the gravity is defined to stay the same outside the planet.
			if(constantOutsideGravity)
			{
				gravity = maxGravity;
			}
			//Else, we calculate ((Gm / r^2 * m) = g * R0^2 / r^2, where g stands for the maximum acceleration.
			else
			{
				// Example: maxGravity 4, R0^2 1, r^2 4 (twice the radius) gives 4 * 1 / 4 = 1.
				gravity = maxGravity * planetSquareRadius / squareDistance;
			}
		}
		else
		{
			//Whatever, we allow it only if the gravity is defined to stay the same inside the planet.
			if (constantInsideGravity)
			{
				gravity = maxGravity;
			}
			//Else, we calculate g * r^2 / R0^2.
			else
			{
				// Example: maxGravity 4, R0^2 4, r^2 1 (half the radius) gives 4 * 1 / 4 = 1. At
				// the centre, r^2 is 0, so gravity is 0.
				gravity = maxGravity * (squareDistance / planetSquareRadius);
			}
		}

		return gravity;
	}

	/// <summary>
	/// Solves the orbital speed for an orbiting object.
	/// </summary>
	/// <param name="gravitationalAcceleration">the entire acceleration in the point of the orbit.</param>
	/// <param name="distance">The distance between the body of the orbit and the object, or the length of the orbit.</param>
	/// <returns>The orbital speed.</returns>
	public static float SolveOrbitalSpeed(float gravitationalAcceleration, float distance)
	{
		//v = sqrt(a * r).
		return Mathf.Sqrt(gravitationalAcceleration * distance);
	}
	#endregion
}
#endregion

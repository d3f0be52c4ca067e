/*
 * Computes flat, sphere-like wireframe points: rows sit at heights taken from ring angles, and
 * each row is spread by a cosine. All points have z 0, are rotated about Z and are then moved to
 * position. One quarter is calculated and mirrored into the rest.
 */
using UnityEngine;

public static class Wireframes
{

    public static Vector3[] CalculateSphere(Vector3 position, int ringsPerAxis,
                     float radius, float rotation)
    {
        // Odd counts round up so the quarters split evenly; 3 becomes 4, giving 16 points, and 0
        // returns an empty array.
        if (ringsPerAxis % 2 != 0)
            ringsPerAxis++;

        int arrayCount = ringsPerAxis * ringsPerAxis;
        Vector3[] verts = new Vector3[arrayCount];
        int secondHalf = ringsPerAxis / 2;
        float ringDegrees = 0.0f;
        float degrees = 0.0f;
        float pHalfRadDegree = 0.0f;
        float theta = 0.0f;
        float p = 0.0f;
        float x = 0.0f;

        float degreesToIncrease = (360.0f / (ringsPerAxis + 1));

        for (int i = 0; i < secondHalf; i++)
        {
            ringDegrees += degreesToIncrease;
            pHalfRadDegree = ringDegrees;
            // theta is row height and p is row half-width: at 72 degrees, theta is about -0.31 and
            // p about 0.95 of radius.
            theta = Mathf.Sin(Mathf.Deg2Rad * (pHalfRadDegree - 90)) * radius;
            p = Mathf.Cos(Mathf.Deg2Rad * (pHalfRadDegree - 90)) * radius;
            degrees = 0;
            for (int j = 0; j < secondHalf; j++)
            {
                degrees += degreesToIncrease;
                x = Mathf.Cos(Mathf.Deg2Rad * degrees) * p;
                // Each pass fills row i and its mirror n-1-i, at column j and its mirror n-1-j.
                verts[i * ringsPerAxis + j] = Quaternion.Euler(0, 0, rotation) * new Vector3(-x, theta, 0) + position;
                verts[i * ringsPerAxis + (ringsPerAxis - 1 - j)] = Quaternion.Euler(0, 0, rotation) * new Vector3(x, theta, 0) + position;
                verts[(ringsPerAxis - 1 - i) * ringsPerAxis + j] = Quaternion.Euler(0, 0, rotation) * new Vector3(-x, -theta, 0) + position;
                verts[(ringsPerAxis - 1 - i) * ringsPerAxis + (ringsPerAxis - 1 - j)] = Quaternion.Euler(0, 0, rotation) * new Vector3(x, -theta, 0) + position;
            }
        }

        return verts;
    }
}

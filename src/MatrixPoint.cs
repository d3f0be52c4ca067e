/*
 * One grid cell's data; shape generation copies posVector, caveId and caveSize into nodes, and a
 * caveSize above zero marks a cave node.
 */
using UnityEngine;

public struct MatrixPoint {
    public MatrixPointType type;
    public Point posInMatrix;
    public Vector2 posVector;
    public int caveId;
    public int caveSize;
    public int traceCount;
    public SimplexWorm worm;
    /// <summary>
    /// New points start as AIR, with no cave or worm, and posVector equal to the grid coordinates.
    /// </summary>
    public MatrixPoint(int x, int y)
    {
        type = MatrixPointType.AIR;
        caveId = 0;
        caveSize = 0;
        traceCount = 0;
        worm = null;
        posInMatrix = new Point(x, y);
        posVector = new Vector2(x, y);
    }
}

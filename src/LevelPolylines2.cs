/*
 * Turns a terrain matrix into closed border polylines. Traced borders shorter than a minimum are
 * dropped, the rest are shifted so the matrix centre becomes the origin, and each is smoothed by a
 * neighbour sum. The other methods work on such polyline lists: drawing them as debug lines,
 * telling winding direction from summed turn angles, removing shapes whose bounding box lies
 * inside a counter-clockwise shape, and computing bounding boxes. Winding and containment read
 * posInMatrix, while smoothing and drawing read posVector.
 */
using UnityEngine;
using System.Collections.Generic;

public static class LevelPolylines2 {

    /// <summary>
    /// Borders from the tracer with fewer points than this are discarded before smoothing.
    /// </summary>
    public static int minPolylineSize = 15;

    //Generate Polylines from a matrix
    public static List<List<MatrixPoint>> GenerateLevelPolylines(LevelBlueprint levelBlueprint, MatrixPoint[,] levelMatrix, float smoothingDivider)
    {
        List<List<MatrixPoint>> levelBorders;

        // x is shifted by half of dimension 1 and y by half of dimension 0, so on a square 100 by
        // 100 matrix, cell (50, 50) becomes (0, 0).
        int lengthX = levelMatrix.GetLength(0) / 2;
        int lengthY = levelMatrix.GetLength(1) / 2;

        levelBorders = MooreNeighbor2.FindBorders(levelBlueprint, levelMatrix);

        // Walks backwards so RemoveAt does not skip the element that slides into the freed index.
        for(int i = levelBorders.Count - 1; i >= 0; i--)
        {
            if(levelBorders[i].Count < minPolylineSize)
            {
                levelBorders.RemoveAt(i);
            }
        }

        for (int i = 0; i < levelBorders.Count; i++ )
        {
            for (int j = 0; j < levelBorders[i].Count; j++ )
            {
                // posInMatrix keeps the centred, unsmoothed cell coordinate. posVector starts
                // equal to it, at one world unit per cell, and smoothing then changes only
                // posVector.
                MatrixPoint thePoint = levelBorders[i][j];

                //translate to center of matrix
                thePoint.posInMatrix.x = (int)thePoint.posInMatrix.x - lengthY;
                thePoint.posInMatrix.y = (int)thePoint.posInMatrix.y - lengthX;

                //turn from matrix position to world position
                thePoint.posVector = new Vector2(thePoint.posInMatrix.x, thePoint.posInMatrix.y);

                levelBorders[i][j] = thePoint;
            }
        }

        //Perform the polylines smoothing
        SimpleShapelistSmoothing(levelBorders, smoothingDivider, false);

        return levelBorders;
    }

    public static void SimpleShapelistSmoothing(List<List<MatrixPoint>> shapes, float divider, bool keepOffset)
    {
        for (int i = 0; i < shapes.Count; i++)
        {
            shapes[i] = SimpleSmoothing(shapes[i], divider, keepOffset);
        }
    }

    /// <summary>
    /// Each point becomes the sum of itself and its two neighbours divided by divider, wrapping at
    /// both ends because shapes are closed. Neighbours come from the input, so earlier results
    /// never feed later ones. With divider 4, x values 8, 12 and 10 give 30 / 4 = 7.5, so the shape
    /// also shrinks toward the origin by a quarter.
    /// </summary>
    public static List<MatrixPoint> SimpleSmoothing(List<MatrixPoint> shape, float divider, bool keepOffset)
    {
        List<MatrixPoint> smoothedShape = new List<MatrixPoint>();

        Vector2 offset = Vector2.zero;

        // keepOffset moves the shape to its centroid first and back afterwards, so any shrink is
        // about the shape's own centre; the input list is left shifted by the centroid.
        if (keepOffset)
        {
            for (int i = 0; i < shape.Count; i++)
            {
                offset += shape[i].posVector;
            }

            offset /= shape.Count;

            for (int i = 0; i < shape.Count; i++)
            {
                MatrixPoint thePoint = shape[i];

                thePoint.posVector -= offset;

                shape[i] = thePoint;
            }
        }

        for (int j = 0; j < shape.Count; j++)
        {
            Vector2 prevPoint;
            Vector2 nexPoint;

            Vector2 currPoint = shape[j].posVector;

            if(j == 0)
            {
                prevPoint = shape[shape.Count - 1].posVector;
            }
            else
            {
                prevPoint = shape[j-1].posVector;
            }

            if(j == shape.Count - 1)
            {
                nexPoint = shape[0].posVector;
            }
            else
            {
                nexPoint = shape[j + 1].posVector;
            }

            float smoothX   =   (1/divider) * (prevPoint.x + nexPoint.x + currPoint.x);
            float smoothY   =   (1/divider) * (prevPoint.y + nexPoint.y + currPoint.y);

            MatrixPoint thePoint = shape[j];
            thePoint.posVector   =   new Vector2(smoothX, smoothY);

            smoothedShape.Add(thePoint);
        }

        if (keepOffset)
        {
            for (int i = 0; i < shape.Count; i++)
            {
                MatrixPoint thePoint = smoothedShape[i];

                thePoint.posVector += offset;

                smoothedShape[i] = thePoint;
            }
        }

        return smoothedShape;
    }

    public static void DrawPolylines(List<List<MatrixPoint>> polylineList, Color color, float depth, float time)
    {
        // add is shared across all polylines and drops by 0.005 per segment, so segment colours
        // fade from blue toward black along the whole list. Closing segments use the given color.
        float add = 1f;

        foreach (List<MatrixPoint> polyline in polylineList)
        {
            for (int i = 0; i < polyline.Count - 1; i++)
            {
                Vector3 fromV3 = new Vector3(polyline[i].posVector.x, polyline[i].posVector.y, depth);
                Vector3 toV3 = new Vector3(polyline[i + 1].posVector.x, polyline[i + 1].posVector.y, depth);

                Debug.DrawLine(fromV3, toV3, new Color(0, 0, add-=0.005f), time);
            }

            Vector3 fromV3Last = new Vector3(polyline[polyline.Count - 1].posVector.x, polyline[polyline.Count - 1].posVector.y, depth);
            Vector3 toV3Last = new Vector3(polyline[0].posVector.x, polyline[0].posVector.y, depth);

            Debug.DrawLine(fromV3Last, toV3Last, color, time);
        }
    }

    /// <summary>
    /// Takes every counter-clockwise shape out of the list, then removes each remaining shape whose
    /// bounding box sits inside one of them. The counter-clockwise shapes are not put back.
    /// </summary>
    public static void RemoveHoles(List<List<MatrixPoint>> shapes)
    {
        List<List<MatrixPoint>> counterShapes = new List<List<MatrixPoint>>();

        for (int i = 0; i < shapes.Count; i++)
        {
            if(CheckIfCounterClockwise(shapes[i]))
            {
                counterShapes.Add(shapes[i]);

                shapes.RemoveAt(i);
                // i-- keeps the loop on the element that moved into the removed index.
                i--;
            }
        }

        for (int i = 0; i < counterShapes.Count; i++)
        {
            for (int j = 0; j < shapes.Count; j++)
            {
                if(CheckIfInside(counterShapes[i], shapes[j]))
                {
                    shapes.RemoveAt(j);
                    j--;
                }
            }
        }
    }

    /// <summary>
    /// Sums signed turn angles between consecutive edges on posInMatrix, including the two turns
    /// that wrap from the last point to the first. A positive total means counter-clockwise, and
    /// fewer than 3 points returns false.
    /// </summary>
    public static bool CheckIfCounterClockwise(List<MatrixPoint> shape)
    {
        if(shape.Count < 3)
        {
            return false;
        }

        float total = 0;
        Vector2 fromV2 = Vector2.zero;
        Vector2 toV2 = Vector2.zero;

        for (int i = 2; i < shape.Count; i++)
        {
            fromV2 = new Vector2(shape[i-1].posInMatrix.x - shape[i-2].posInMatrix.x, shape[i-1].posInMatrix.y - shape[i-2].posInMatrix.y);
            toV2 = new Vector2(shape[i].posInMatrix.x - shape[i-1].posInMatrix.x, shape[i].posInMatrix.y - shape[i-1].posInMatrix.y);

            total += Vector2DeltaAngle(fromV2, toV2);
        }

        fromV2 = new Vector2(shape[shape.Count - 1].posInMatrix.x - shape[shape.Count - 2].posInMatrix.x, shape[shape.Count - 1].posInMatrix.y - shape[shape.Count - 2].posInMatrix.y);
        toV2 = new Vector2(shape[0].posInMatrix.x - shape[shape.Count - 1].posInMatrix.x, shape[0].posInMatrix.y - shape[shape.Count - 1].posInMatrix.y);

        total += Vector2DeltaAngle(fromV2, toV2);

        fromV2 = toV2;
        toV2 = new Vector2(shape[1].posInMatrix.x - shape[0].posInMatrix.x, shape[1].posInMatrix.y - shape[0].posInMatrix.y);
        total += Vector2DeltaAngle(fromV2, toV2);

        if(total > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Unsigned angle between the vectors, negated for a clockwise turn (negative z of the cross
    /// product). Left turns of 150 degrees or more are also negated, so near reversals count as
    /// right turns; (1,0) to (0,1) gives +90.
    /// </summary>
    public static float Vector2DeltaAngle(Vector2 from, Vector2 to)
    {
        float ret = Vector2.Angle(from, to);

        if(Vector3.Cross(from, to).z < 0)
        {
            ret *= -1;
        }
        else if(ret >= 150)
        {
            ret *= -1;
        }

        return ret;
    }

    public static bool CheckIfInside(List<MatrixPoint> outsideShape, List<MatrixPoint> insideShape)
    {
        // Compares bounding boxes only, not outlines. Rect.Contains treats xMax and yMax as
        // outside, so a box touching the outer box's right or top edge is not counted as inside.
        Rect outsideR = GetPolylineBoundingRect(outsideShape);
        Rect insideR = GetPolylineBoundingRect(insideShape);

        if(outsideR.Contains(new Vector2(insideR.xMin, insideR.yMax)) && outsideR.Contains(new Vector2(insideR.xMax, insideR.yMax)) && outsideR.Contains(new Vector2(insideR.xMin, insideR.yMin)) && outsideR.Contains(new Vector2(insideR.xMax, insideR.yMin)))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static Rect GetPolylineBoundingRect(List<MatrixPoint> polyline)
    {
        // Sentinels seed the extremes; an empty polyline returns Rect(99999, 99999, -199998,
        // -199998).
        float maxX = -99999;
        float minX = 99999;

        float maxY = -99999;
        float minY = 99999;

        for (int i = 0; i < polyline.Count; i++)
        {
            if(polyline[i].posInMatrix.x > maxX)
            {
                maxX = polyline[i].posInMatrix.x;
            }

            if (polyline[i].posInMatrix.x < minX)
            {
                minX = polyline[i].posInMatrix.x;
            }

            if (polyline[i].posInMatrix.y > maxY)
            {
                maxY = polyline[i].posInMatrix.y;
            }

            if (polyline[i].posInMatrix.y < minY)
            {
                minY = polyline[i].posInMatrix.y;
            }
        }

        return new Rect(minX, minY, maxX - minX, maxY - minY);
    }

    /// <summary>
    /// Reverses each polyline in place and returns a new outer list that holds the same inner
    /// lists, so the input's polylines end up reversed too.
    /// </summary>
    private static List<List<MatrixPoint>> FlipBorders(List<List<MatrixPoint>> levelBorders)
    {
        List<List<MatrixPoint>> flippedLevelBorders = new List<List<MatrixPoint>>();

        foreach (List<MatrixPoint> polyline in levelBorders)
        {
            polyline.Reverse();
            flippedLevelBorders.Add(polyline);
        }

        return flippedLevelBorders;
    }
}

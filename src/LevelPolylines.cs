/*
 * Turns a 2D float grid into closed outlines centred on the grid middle, then sorts outline
 * segments into floor, ceiling and wall runs. GenerateLevelPolylines drives the build: outlines
 * come from MooreNeighbor.FindBorders, short ones are dropped, the rest are shifted to the origin,
 * RemoveHoles discards counter-clockwise outlines and anything boxed inside them, and
 * SimpleSmoothing averages each point with its neighbours. FindFloorsAndCeilings judges segments
 * by their direction relative to the origin, so it expects outlines centred the way
 * GenerateLevelPolylines leaves them. The three static fields are shared tuning values.
 */
using UnityEngine;
using System.Collections.Generic;

public static class LevelPolylines {

    /// <summary>
    /// Outlines with fewer points than this are dropped before centring; at 15, a 14-point border
    /// is discarded.
    /// </summary>
    public static int minPolylineSize = 15;
    /// <summary>
    /// Degrees between a segment and the direction around the origin: below this it is floor or
    /// ceiling, above minWallAngle it is wall, and the band between is neither.
    /// </summary>
    public static float maxfloorCeilingAngle = 30f;
    public static float minWallAngle = 60f;

    #region PolylineCalculation
    /// <summary>
    /// smoothingDivider goes to SimpleSmoothing with keepOffset false, so a value other than 3 also
    /// scales the outlines about the grid centre. The result is also drawn white at depth 0 for
    /// debugging.
    /// </summary>
    public static List<List<Vector2>> GenerateLevelPolylines(float[,] levelMatrix, float smoothingDivider) {

        List<List<Vector2>> binPolylines = new List<List<Vector2>>();
        float xOffset = levelMatrix.GetLength(0) / 2f;
        float yOffset = levelMatrix.GetLength(1) / 2f;
        binPolylines = MooreNeighbor.FindBorders(levelMatrix);

        // RemoveAt shifts later items down, so i is decremented to re-test the item that moved
        // into slot i.
        for (int i = 0; i < binPolylines.Count; i++) {
            if (binPolylines[i].Count < minPolylineSize) {
                binPolylines.RemoveAt(i);
                i--;
            }
        }
        // Puts the grid centre at the origin: x loses half of dimension 1 and y half of dimension
        // 0, so in a 100 by 60 grid the point (30, 50) becomes (0, 0).
        for (int i = 0; i < binPolylines.Count; i++) {
            for (int j = 0; j < binPolylines[i].Count; j++) {
                Vector2 aux = binPolylines[i][j];
                aux.x -= yOffset;
                aux.y -= xOffset;
                binPolylines[i][j] = aux;
            }
        }
        binPolylines = RemoveHoles(binPolylines);
        binPolylines = SimpleShapelistSmoothing(binPolylines, smoothingDivider, false);

        DrawPolylines(binPolylines, Color.white, 0f);
        return binPolylines;
    }
    /// <summary>
    /// Treats the shape as closed: each output point is the point plus its two neighbours, wrapping
    /// at both ends, divided by divider. Divider 3 gives a plain average; divider 4 also pulls
    /// points toward the origin, e.g. three points at (8, 0) give (6, 0). With keepOffset the
    /// scaling happens about the centroid instead, and the centroid is subtracted from the caller's
    /// list in place.
    /// </summary>
    public static List<Vector2> SimpleSmoothing(List<Vector2> shape, float divider, bool keepOffset) {
        List<Vector2> smoothedShape = new List<Vector2>();
        Vector2 offset = Vector2.zero;
        if (keepOffset) {
            for (int i = 0; i < shape.Count; i++) {
                offset += shape[i];
            }
            offset /= (float)shape.Count;
            for (int i = 0; i < shape.Count; i++) {
                shape[i] -= offset;
            }
        }
        for (int i = 0; i < shape.Count; i++) {
            Vector2 p0, p2;
            Vector2 p1 = shape[i];
            if (i == 0) {
                p0 = shape[shape.Count - 1];
            } else {
                p0 = shape[i - 1];
            }
            if (i == shape.Count - 1) {
                p2 = shape[0];
            } else {
                p2 = shape[i + 1];
            }
            float x = (1f / divider) * (p0.x + p2.x + p1.x);
            float y = (1f / divider) * (p0.y + p2.y + p1.y);
            smoothedShape.Add(new Vector2(x, y));
        }
        if (keepOffset) {
            for (int i = 0; i < smoothedShape.Count; i++) {
                smoothedShape[i] = smoothedShape[i] + offset;
            }
        }
        return smoothedShape;
    }
    /// <summary>
    /// Smooths each shape independently and returns new lists in the same order.
    /// </summary>
    public static List<List<Vector2>> SimpleShapelistSmoothing(List<List<Vector2>> shapes, float divider, bool keepOffset) {
        List<List<Vector2>> smoothedShapes = new List<List<Vector2>>();
        for (int i = 0; i < shapes.Count; i++) {
            smoothedShapes.Add(SimpleSmoothing(shapes[i], divider, keepOffset));
        }
        return smoothedShapes;
    }
    /// <summary>
    /// Per shape, each step i up to Count - 5 emits point i + 1 (mu 0) and the curve point halfway
    /// to point i + 2 (mu 0.5). A 10-point shape yields 12 points, shapes of four points or fewer
    /// yield empty lists, and the curve does not wrap around.
    /// </summary>
    public static List<List<Vector2>> InterpolateShapes(List<List<Vector2>> shapes) {
        List<Vector2> shape = new List<Vector2>();
        List<List<Vector2>> shapeList = new List<List<Vector2>>();
        for (int s = 0; s < shapes.Count; s++) {
            float mu = 0.5f;
            shape = new List<Vector2>();
            for (int i = 0; i < shapes[s].Count - 4; i++) {
                for (int j = 0; j < 2; j++) {
                    shape.Add(HermitInterpolate(shapes[s][i], shapes[s][i + 1], shapes[s][i + 2], shapes[s][i + 3], j * mu));
                }
            }
            shapeList.Add(shape);
        }
        return shapeList;
    }
    /// <summary>
    /// Evaluates the curve from point1 (mu 0) to point2 (mu 1); point0 and point3 only shape the
    /// end tangents. With bias 0 each tangent is (next - previous) * 1.5 at tension -2, so point0.x
    /// 0 and point2.x 2 give m11 = 3. At mu 0.5 the weights are 0.5, 0.125, -0.125, 0.5.
    /// </summary>
    public static Vector2 HermitInterpolate(Vector2 point0, Vector2 point1, Vector2 point2, Vector2 point3, float mu) {
        float tension = -2;
        float bias = 0;
        float mu2 = mu * mu;
        float mu3 = mu2 * mu;
        float m11 = 0f, m12 = 0f, m21 = 0f, m22 = 0f;
       
        // X
        // Calc tangent
        m11 = (point1.x - point0.x) * (1 + bias) * (1 - tension) / 2;
        m11 += (point2.x - point1.x) * (1 - bias) * (1 - tension) / 2;
        m12 = (point2.x - point1.x) * (1 + bias) * (1 - tension) / 2;
        m12 += (point3.x - point2.x) * (1 - bias) * (1 - tension) / 2;
        
        // Calc coefficients
        float a31 = 2 * mu3 - 3 * mu2 + 1;
        float a32 = mu3 - 2 * mu2 + mu;
        float a33 = mu3 - mu2;
        float a34 = -2 * mu3 + 3 * mu2;
        
        // Calc coordinates
        Vector2 res = new Vector2();
        res.x = a31 * point1.x + a32 * m11 + a33 * m12 + a34 * point2.x;
        
        // Y
        // Calculate tangent
        m11 = (point1.y - point0.y) * (1 + bias) * (1 - tension) / 2;
        m11 += (point2.y - point1.y) * (1 - bias) * (1 - tension) / 2;
        m12 = (point2.y - point1.y) * (1 + bias) * (1 - tension) / 2;
        m12 += (point3.y - point2.y) * (1 - bias) * (1 - tension) / 2;
        
        // Calc coefficients
        mu2 = mu * mu;
        mu3 = mu2 * mu;
        a31 = 2 * mu3 - 3 * mu2 + 1;
        a32 = mu3 - 2 * mu2 + mu;
        a33 = mu3 - mu2;
        a34 = -2 * mu3 + 3 * mu2;
        
        // Calc coordinates
        res.y = a31 * point1.y + a32 * m11 + a33 * m12 + a34 * point2.y;
        
        return res;
    }
    /// <summary>
    /// For segment p0 to p1, normal is p0 turned a quarter turn and signed by the cross product so
    /// it points the way the segment travels around the origin; angle is then 0 for a segment
    /// circling the origin and at most 90 for one along the radius. A run closes by appending the
    /// current point, so neighbouring runs share their boundary point.
    /// </summary>
    public static void FindFloorsAndCeilings(List<List<Vector2>> shapes, out List<List<Vector2>> floors, out List<List<Vector2>> ceilings, out List<List<Vector2>> walls) {
        floors = new List<List<Vector2>>();
        ceilings = new List<List<Vector2>>();
        walls = new List<List<Vector2>>();
        // The floor, ceiling and wall flags are not reset between shapes. That includes
        // isCollectingFloors and isCollectingWalls, so a collecting mode can carry from one
        // outline into the next.
        List<Vector2> aux = new List<Vector2>();
        List<Vector2> currentCeiling = new List<Vector2>();
        List<Vector2> currentWall = new List<Vector2>();
        bool isCollectingFloors = false, isCollectingWalls = false;

        // aux (the floor run) and currentCeiling restart for each outline, while currentWall is
        // only renewed after a wall run is stored.
        for (int j = 0; j < shapes.Count; j++) {
            aux = new List<Vector2>();
            currentCeiling = new List<Vector2>();
            Vector3 p0, p1, bitangent, normal, tangent;
            float angle = 0f;
            // The closing segment from the last point back to the first is not classified.
            for (int i = 0; i < shapes[j].Count - 1; i++) {
                p0 = new Vector3(shapes[j][i].x, shapes[j][i].y, 0);
                p1 = new Vector3(shapes[j][i + 1].x, shapes[j][i + 1].y, 0);
                bitangent = Vector3.Cross(p0, p1);
                normal = new Vector3(p0.y, -p0.x, 0) * -Mathf.Sign(bitangent.z);
                normal.Normalize();
                tangent = p1 - p0;
                tangent.Normalize();
                angle = Vector3.Angle(normal, tangent);

                //is floor or ceiling
                if (angle < maxfloorCeilingAngle) {
                    if (isCollectingWalls) {
                        if (currentWall.Count > 0) {
                            currentWall.Add(shapes[j][i]);
                            walls.Add(currentWall);
                            currentWall = new List<Vector2>();
                        }
                        isCollectingWalls = false;
                    }

                    //is floor
                    if (bitangent.z < 0) {
                        //stop collecting ceilings, begin collecting floors
                        if (!isCollectingFloors) {
                            if (currentCeiling.Count > 0) {
                                currentCeiling.Add(shapes[j][i]);
                                ceilings.Add(currentCeiling);
                                currentCeiling = new List<Vector2>();
                            }
                            isCollectingFloors = true;
                        }
                        aux.Add(shapes[j][i]);
                    //is ceiling
                    } else {
                        //stop collecting floors, begin collecting ceilings
                        if (isCollectingFloors) {
                            if (aux.Count > 0) {
                                aux.Add(shapes[j][i]);
                                floors.Add(aux);
                                aux = new List<Vector2>();
                            }
                            isCollectingFloors = false;
                        }
                        currentCeiling.Add(shapes[j][i]);
                    }
                //is wall
                } else if (angle > minWallAngle) {
                    if (!isCollectingWalls) {
                        if (isCollectingFloors) {
                            if (aux.Count > 0) {
                                aux.Add(shapes[j][i]);
                                floors.Add(aux);
                                aux = new List<Vector2>();
                            }
                            isCollectingFloors = false;
                        } else {
                            if (currentCeiling.Count > 0) {
                                currentCeiling.Add(shapes[j][i]);
                                ceilings.Add(currentCeiling);
                                currentCeiling = new List<Vector2>();
                            }
                            isCollectingFloors = true;
                        }
                        isCollectingWalls = true;
                    }
                    currentWall.Add(shapes[j][i]);
                //is in between
                } else {
                    if (isCollectingWalls) {
                        if (currentWall.Count > 0) {
                            currentWall.Add(shapes[j][i]);
                            walls.Add(currentWall);
                            currentWall = new List<Vector2>();
                        }
                        isCollectingWalls = false;
                    }

                    if (isCollectingFloors) {
                        if (aux.Count > 0) {
                            aux.Add(shapes[j][i]);
                            floors.Add(aux);
                            aux = new List<Vector2>();
                        }
                        isCollectingFloors = false;
                    } else {
                        if (currentCeiling.Count > 0) {
                            currentCeiling.Add(shapes[j][i]);
                            ceilings.Add(currentCeiling);
                            currentCeiling = new List<Vector2>();
                        }
                        isCollectingFloors = true;
                    }
                }
            }
            // The last point joins the floor run if isCollectingFloors is set, otherwise the
            // ceiling run; any non-empty runs are then stored.
            int lastPoint = shapes[j].Count - 1;
            if (isCollectingFloors) {
                aux.Add(shapes[j][lastPoint]);
            } else {
                currentCeiling.Add(shapes[j][lastPoint]);
            }
            if (aux.Count > 0) {
                floors.Add(aux);
            }
            if (currentCeiling.Count > 0) {
                ceilings.Add(currentCeiling);
            }
            if (currentWall.Count > 0) {
                currentWall.Add(shapes[j][lastPoint]);
                walls.Add(currentWall);
                currentWall = new List<Vector2>();
            }
        }
        
    }
    #endregion
    #region Utils
    /// <summary>
    /// Counter-clockwise outlines are taken as holes, then every outline whose bounding box lies
    /// inside a hole's box is removed. shapes is edited in place and returned; holes are not
    /// returned.
    /// </summary>
    public static List<List<Vector2>> RemoveHoles(List<List<Vector2>> shapes) {
        List<List<Vector2>> holes = new List<List<Vector2>>();
        for (int i = 0; i < shapes.Count; i++) {
            if (CheckIfCounterClockwise(shapes[i])) {
                holes.Add(shapes[i]);
                shapes.RemoveAt(i);
                i--;
            }
        }
        for (int h = 0; h < holes.Count; h++) {
            for (int o = 0; o < shapes.Count; o++) {
                if (CheckIfInside(holes[h], shapes[o])) {
                    shapes.RemoveAt(o);
                    o--;
                }
            }
        }
        return shapes;
    }
    /// <summary>
    /// Sums the signed turn at every vertex, including the two wrap-around turns at the last and
    /// first points. A counter-clockwise square turns +90 four times for 360 and returns true;
    /// walked clockwise it totals -360.
    /// </summary>
    public static bool CheckIfCounterClockwise(List<Vector2> shape) {
        if (shape.Count < 3)
            return false;
        float total = 0f;
        Vector2 p0 = Vector2.zero;
        Vector2 p1 = Vector2.zero;
        
        for (int i = 2; i < shape.Count; i++) {
            p0 = new Vector2(shape[i-1].x - shape[i-2].x, shape[i-1].y - shape[i-2].y);
            p1 = new Vector2(shape[i].x - shape[i-1].x, shape[i].y - shape[i-1].y);
            total += Vector2DeltaAngle(p0, p1);
        }
        p0 = new Vector2(shape[shape.Count - 1].x - shape[shape.Count - 2].x, shape[shape.Count - 1].y - shape[shape.Count - 2].y);
        p1 = new Vector2(shape[0].x - shape[shape.Count - 1].x, shape[0].y - shape[shape.Count - 1].y);
        total += Vector2DeltaAngle(p0, p1);
        p0 = p1;
        p1 = new Vector2(shape[1].x - shape[0].x, shape[1].y - shape[0].y);
        total += Vector2DeltaAngle(p0, p1);
        if (total > 0)
            return true;
        else
            return false;
    }
    /// <summary>
    /// Vector2.Angle is unsigned, so the sign comes from the cross product, clockwise being
    /// negative. Non-clockwise turns of 150 degrees or more are also negated, so a full reversal,
    /// whose cross product is zero, counts as clockwise.
    /// </summary>
    public static float Vector2DeltaAngle(Vector2 from, Vector2 to) {

        float angle = Vector2.Angle(from, to);
        if (Vector3.Cross((Vector3)from, (Vector3)to).z < 0) {
            angle *= -1;
        } else {
            if (angle >= 150) {
                angle *= -1;
            }
        }

        return angle;
    }
    /// <summary>
    /// Compares bounding boxes only. Rect.Contains includes the min edges but not the max edges, so
    /// a box touching the outer box's right or top edge is not inside.
    /// </summary>
    public static bool CheckIfInside(List<Vector2> outsideShape, List<Vector2> insideShape) {
        Rect outside = GetPolylineBoundingRect(outsideShape);
        Rect inside = GetPolylineBoundingRect(insideShape);
        if (outside.Contains(new Vector2(inside.xMin, inside.yMax)) &&
            outside.Contains(new Vector2(inside.xMax, inside.yMax)) &&
            outside.Contains(new Vector2(inside.xMin, inside.yMin)) &&
            outside.Contains(new Vector2(inside.xMax, inside.yMin))) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Sentinels of ±99999 mean an empty polyline gives xMin 99999 and a negative size. Points (1,
    /// 2) and (4, -1) give x 1, y -1, width 3, height 3.
    /// </summary>
    public static Rect GetPolylineBoundingRect(List<Vector2> polyline) {
        float xMax = -99999, xMin = 99999, yMax = -99999, yMin = 99999;
        for (int i = 0; i < polyline.Count; i++) {
            if (polyline[i].x > xMax) {
                xMax = polyline[i].x;
            }
            if (polyline[i].x < xMin) {
                xMin = polyline[i].x;
            }
            if (polyline[i].y > yMax) {
                yMax = polyline[i].y;
            }
            if (polyline[i].y < yMin) {
                yMin = polyline[i].y;
            }
        }
        return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
    }
    #endregion
    #region Debug
    /// <summary>
    /// Draws open chains with no closing segment; lines last five seconds.
    /// </summary>
    public static void DrawPolylines(List<List<Vector2>> polylineList, Color color, float depth) {
        for (int i = 0; i < polylineList.Count; i++) {
            for (int j = 0; j < polylineList[i].Count - 1; j++) {
                Vector3 p0 = new Vector3(polylineList[i][j].x, polylineList[i][j].y, depth);
                Vector3 p1 = new Vector3(polylineList[i][j + 1].x, polylineList[i][j + 1].y, depth);
                Debug.DrawLine(p0, p1, color, 5f);
            }
        }
    }
    #endregion
}

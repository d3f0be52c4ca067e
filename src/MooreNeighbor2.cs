/*
 * Finds the outlines of filled regions in a cell grid and can paint them onto a texture.
 * FindBorders scans the grid row by row. At the first filled cell of each run that is not yet on
 * an outline, it calls TraceBorder, which walks the region's edge by Moore-neighbour tracing
 * through NextPixelClockwise. The static checkedMatrixPoints grid and each cell's traceCount carry
 * state between these calls: FindBorders allocates the first before tracing and zeroes the second
 * afterwards. Tracing can turn cells into AIR in the caller's matrix.
 */
using UnityEngine;
using System.Collections.Generic;

public static class MooreNeighbor2 {

    /// <summary>
    /// Maps each of the eight neighbour offsets to the next one in a fixed rotation, and eight
    /// steps from any key lead back to that key.
    /// </summary>
    private static readonly Dictionary<Point, Point> clockwiseOffset = new Dictionary<Point, Point>
    {
        { new Point(1, 0), new Point(1, -1) },
        { new Point(1, -1), new Point(0, -1) },
        { new Point(0, -1), new Point(-1, -1) },
        { new Point(-1, -1), new Point(-1, 0) },
        { new Point(-1, 0), new Point(-1, 1) },
        { new Point(-1, 1), new Point(0, 1) },
        { new Point(0, 1), new Point(1, 1) },
        { new Point(1, 1), new Point(1, 0) }
    };

    /// <summary>
    /// Shared between FindBorders and TraceBorder, so tracing is not reentrant; indexed [x, y] and
    /// allocated [width, height].
    /// </summary>
    private static bool[,] checkedMatrixPoints;

    /* Creates the borders in given level blueprint. */

    public static List<List<MatrixPoint>> FindBorders (LevelBlueprint levelBlueprint, MatrixPoint[,] matrix)
    {
        List<List<MatrixPoint>> borders = new List<List<MatrixPoint>>();
        List<MatrixPoint> allPoints = new List<MatrixPoint>();

        int width = matrix.GetLength(0);
        int height = matrix.GetLength(1);

        // if the very first pixel is a border, there is a special case for traceing it.
        bool lastWasBorder = false;

        // handle the first pixel
        if(matrix[0, 0].type == MatrixPointType.SOLID) {
            lastWasBorder = true;
        }

        // keeps track of the pixels that are already part of a traced border.
        checkedMatrixPoints = new bool[width, height];

        int borderCoutner = 0;

        // Trace normally
        for (int y = 0; y < height; y++) {
            for (int x = 0; x < width; x++) {

                // A trace starts only at a filled cell that follows an empty cell or begins a row,
                // and only if that cell is not already on an outline.
                if(matrix[x,y].type == MatrixPointType.SOLID || matrix[x, y].type == MatrixPointType.CAVE || matrix[x,y].type == MatrixPointType.SURFACE) {
                    if (!lastWasBorder && !checkedMatrixPoints[x, y]) {
                        // Points are built as (row, column), the reverse of matrix[x, y], and
                        // TraceBorder reads them back as matrix[p.y, p.x]. The pre-start point is
                        // the empty cell the scan just left, which lies outside the grid when x is
                        // 0.
                        List<MatrixPoint> border = TraceBorder(matrix, new Point(y, x), new Point(y, x - 1));
                        if (border != null) {
                            allPoints.AddRange(border);
                            borders.Add(border);
                        }
                    }
                    lastWasBorder = true;
                } else {
                    lastWasBorder = false;
                }
            }
            lastWasBorder = false;
        }

        allPoints.Clear();
        // Zeroes every traceCount so that the next FindBorders call starts its revisit counts
        // afresh.
        for(int i = 0; i < width; i++) {
            for(int j = 0; j < height; j++) {
                matrix[i, j].traceCount = 0;
            }
        }

        return borders;
    }

    public static void DrawMoore(List<List<MatrixPoint>> borders, int matrixWidth) {

        GameObject quad = GameObject.Find("Quad");
        if (quad != null) {
            Texture2D texture = quad.GetComponent<Renderer>().material.mainTexture as Texture2D;

            Color[] pixels = texture.GetPixels();

            foreach (List<MatrixPoint> border in borders) {
                foreach (MatrixPoint mp in border) {
                    // The flat index is posInMatrix.x + posInMatrix.y × matrixWidth; for example,
                    // (3, 2) with width 10 writes entry 23.
                    pixels[mp.posInMatrix.x + (mp.posInMatrix.y * matrixWidth)] = Color.gray;
                }
            }

            texture.SetPixels(pixels);
            texture.Apply();

            quad.GetComponent<Renderer>().material.mainTexture = texture;
        }
    }

    /*     Traces a border in the pixels array starting at the given index, in the 
        *     clockwise direction. */
    private static List<MatrixPoint> TraceBorder(MatrixPoint[,] matrix, Point startPixel, Point preStartPixel) {
        int width = matrix.GetLength(0);
        int height = matrix.GetLength(1);
        List<MatrixPoint> points = new List<MatrixPoint>();
        points.Add(matrix[startPixel.y, startPixel.x]);
        // The start cell's traceCount stays zero, so reaching it again ends the loop instead of
        // causing a rewind.
        checkedMatrixPoints[startPixel.y, startPixel.x] = true;

        Point startPos = preStartPixel;
        Point currentPixel = startPixel;
        Point nextPixel = NextPixelClockwise(currentPixel, startPos);

        int radarAtempts = 0;

        // until we get back to the start pixel
        while (nextPixel != startPixel && radarAtempts < 9) {
            if (nextPixel.x < height && nextPixel.x >= 0 && nextPixel.y < width && nextPixel.y >= 0) {
                if(matrix[nextPixel.y, nextPixel.x].type == MatrixPointType.SOLID || matrix[nextPixel.y, nextPixel.x].type == MatrixPointType.CAVE || matrix[nextPixel.y, nextPixel.x].type == MatrixPointType.SURFACE) {

                    matrix[nextPixel.y, nextPixel.x].traceCount++;

                    // A cell reached a second time becomes AIR, and the path rewinds to the point
                    // before its first visit. For example, with points [A, B, C, D] and B reached
                    // again, nextPos is 0. D, C and B are removed with their counts and checked
                    // flags cleared, and the walk resumes at A.
                    if(matrix[nextPixel.y, nextPixel.x].traceCount >= 2) {
                        matrix[nextPixel.y, nextPixel.x].type = MatrixPointType.AIR;
                        int nextPos = FindPositionInList(points, matrix[nextPixel.y, nextPixel.x]) - 1;

                        for(int i = points.Count-1; i > nextPos && i >= 0; i--) {
                            matrix[points[i].posInMatrix.y, points[i].posInMatrix.x].traceCount = 0;
                            checkedMatrixPoints[points[i].posInMatrix.y, points[i].posInMatrix.x] = false;
                            points.RemoveAt(i);
                        }

                        // When nextPos is below zero, no point is left to resume from, so the
                        // whole trace is discarded and null is returned.
                        if (nextPos >= 0) {
                            currentPixel = points[nextPos].posInMatrix;

                            if (nextPos == 0) {
                                startPos = preStartPixel;
                            } else {
                                startPos = points[nextPos - 1].posInMatrix;
                            }
                            nextPixel = NextPixelClockwise(currentPixel, startPos);
                            radarAtempts = 1;
                        } else {
                            return null;
                        }
                    } else {
                        points.Add(matrix[nextPixel.y, nextPixel.x]);
                        checkedMatrixPoints[nextPixel.y, nextPixel.x] = true;
                        // The cell just left becomes the backtrack point, so the search around the
                        // new cell begins right beside where the walk came from.
                        startPos = currentPixel;
                        currentPixel = nextPixel;
                        nextPixel = NextPixelClockwise(currentPixel, startPos);
                        radarAtempts = 1;
                    }

                    continue;
                }
            }

            startPos = nextPixel;
            nextPixel = NextPixelClockwise(currentPixel, startPos);
            radarAtempts++;
        }

        return points;
    }

    /* Finds the next pixel, in the clockwise direction starting at the current pixel.
        *     Cornering pixels in diagonal directions are also searched. */
    private static Point NextPixelClockwise(Point targetPixel, Point previousPixel)
    {
        // The offset from target to previous must be one of the eight keys, or the indexer throws
        // KeyNotFoundException. For example, a previous cell at offset (0, -1) gives the neighbour
        // at offset (-1, -1).
        return clockwiseOffset[previousPixel - targetPixel] + targetPixel;
    }

    private static int FindPositionInList(List<MatrixPoint> list, MatrixPoint mp) {
        for(int i = 0; i < list.Count; i++) {
            // Compares grid positions. A result of -1 makes TraceBorder clear the whole path and
            // return null.
            if(list[i].posInMatrix == mp.posInMatrix) {
                return i;
            }
        }
        return -1;
    }
}

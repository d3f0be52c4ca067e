/*
 * Builds a square cell matrix for a round asteroid level and then carves caves into it.
 * GenerateLevelMatrix drives the work. GenerateMatrixShape marks each cell SOLID or AIR using a
 * noisy radius around the centre, and a copy of that grid is kept as the background.
 * MooreNeighbor2 finds the outline, which SetBorders marks as SURFACE, and GenerateCaves runs one
 * SimplexWorm per cave from a start cell found on the ground. CheckMatrixIntegrity compares ground
 * cells before and after caving, and the whole pass repeats with the blueprint seed raised by one
 * until the ratio reaches minIntegrity.
 */
using UnityEngine;
using System.Collections.Generic;

public static class LevelMatrix2
{
    /// <summary>
    /// maxSeed is the range the blueprint seed is wrapped into, and maxOffset is the half-width of
    /// the noise offset that the wrapped seed is mapped onto in GenerateMatrixShape.
    /// </summary>
    public const float maxSeed = 2000000;
    public const float maxOffset = 100000;
    
    /// <summary>
    /// Cell codes used in the brush tables below: 0 leaves a cell alone, 1 is cave interior, and 2
    /// to 9 name the edge or corner a brush cell lies on, running clockwise from north.
    /// </summary>
    public const int none = 0;
    public const int caveAir = 1;
    public const int caveNorth = 2;
    public const int caveNorthEast = 3;
    public const int caveEast = 4;
    public const int caveSouthEast = 5;
    public const int caveSouth = 6;
    public const int caveSouthWest = 7;
    public const int caveWest = 8;
    public const int caveNorthWest = 9;


    public static MatrixPoint[,] debugMatrix;

    /// <summary>
    /// Sample length of the first noise pass around the outline, multiplied by hillFactor; the
    /// second pass uses the fixed hillSampleSecondPass length and contributes 40% as much.
    /// </summary>
    public static float hillSampleLenght = 4.25f;
    public static float hillSampleSecondPass = 10f;

    /// <summary>
    /// Lowest fraction of ground cells that must survive caving before a level is accepted.
    /// </summary>
    public static float minIntegrity = 0.5f;

    /// <summary>
    /// Both the base ground radius and the maximum hill height are width divided by this; with the
    /// default 4 and a width of 200, the base radius is 50.
    /// </summary>
    public static float hillSizeDivider = 4f;

    /// <summary>
    /// Each brush is a square stamp whose outer ring carries the direction codes and whose interior
    /// is 1, with zero corners that round off the shape.
    /// </summary>
    static int[ , ] brush5 = new int[ ,]
    {
        { 0, 2, 2, 2, 0 },
        { 9, 1, 1, 1, 3 },
        { 8, 1, 1, 1, 4 },
        { 7, 1, 1, 1, 5 },
        { 0, 6, 6, 6, 0 } };

    static int[ , ] brush6 = new int[ ,]
    {
        { 0, 0, 2, 2, 0, 0 },
        { 0, 9, 1, 1, 3, 0 },
        { 8, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 4 },
        { 0, 7, 1, 1, 5, 0 },
        { 0, 0, 6, 6, 0, 0 } };

    static int[ , ] brush7 = new int[ ,]
    {
        { 0, 0, 2, 2, 2, 0, 0 },
        { 0, 9, 1, 1, 1, 3, 0 },
        { 8, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 4 },
        { 0, 7, 1, 1, 1, 5, 0 },
        { 0, 0, 6, 6, 6, 0, 0 } };

    static int[ , ] brush8 = new int[ ,]
    {
        { 0, 0, 0, 2, 2, 0, 0, 0 },
        { 0, 0, 9, 1, 1, 3, 0, 0 },
        { 0, 9, 1, 1, 1, 1, 3, 0 },
        { 8, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 4 },
        { 0, 7, 1, 1, 1, 1, 5, 0 },
        { 0, 0, 7, 1, 1, 5, 0, 0 },
        { 0, 0, 0, 6, 6, 0, 0, 0 } };

    static int[ , ] brush9 = new int[ ,]
    {
        { 0, 0, 0, 2, 2, 2, 0, 0, 0 },
        { 0, 0, 9, 1, 1, 1, 3, 0, 0 },
        { 0, 9, 1, 1, 1, 1, 1, 3, 0 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 0, 7, 1, 1, 1, 1, 1, 5, 0 },
        { 0, 0, 7, 1, 1, 1, 5, 0, 0 },
        { 0, 0, 0, 6, 6, 6, 0, 0, 0 } };

    static int[ , ] brush10 = new int[ ,]
    {
        { 0, 0, 0, 2, 2, 2, 2, 0, 0, 0 },
        { 0, 0, 9, 1, 1, 1, 1, 3, 0, 0 },
        { 0, 9, 1, 1, 1, 1, 1, 1, 3, 0 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 0, 7, 1, 1, 1, 1, 1, 1, 5, 0 },
        { 0, 0, 7, 1, 1, 1, 1, 5, 0, 0 },
        { 0, 0, 0, 6, 6, 6, 6, 0, 0, 0 } };

    static int[ , ] brush11 = new int[ ,]
    {
        { 0, 0, 0, 2, 2, 2, 2, 2, 0, 0, 0 },
        { 0, 0, 9, 1, 1, 1, 1, 1, 3, 0, 0 },
        { 0, 9, 1, 1, 1, 1, 1, 1, 1, 3, 0 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 0, 7, 1, 1, 1, 1, 1, 1, 1, 5, 0 },
        { 0, 0, 7, 1, 1, 1, 1, 1, 5, 0, 0 },
        { 0, 0, 0, 6, 6, 6, 6, 6, 0, 0, 0 } };

    static int[ , ] brush12 = new int[ ,]
    {
        { 0, 0, 0, 2, 2, 2, 2, 2, 2, 0, 0, 0 },
        { 0, 0, 9, 1, 1, 1, 1, 1, 1, 3, 0, 0 },
        { 0, 9, 1, 1, 1, 1, 1, 1, 1, 1, 3, 0 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 8, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 4 },
        { 0, 7, 1, 1, 1, 1, 1, 1, 1, 1, 5, 0 },
        { 0, 0, 7, 1, 1, 1, 1, 1, 1, 5, 0, 0 },
        { 0, 0, 0, 6, 6, 6, 6, 6, 6, 0, 0, 0 } };

    public static void GenerateLevelMatrix(LevelBlueprint levelBlueprint, out MatrixPoint[,] levelMatrix, out MatrixPoint[,] backgroundMatrix)
    {
        // Retries until the ground kept after caving is at least minIntegrity of the ground before
        // caving. Only the shape depends on the blueprint seed; cave lengths, start points and
        // worm seeds come from UnityEngine.Random, so a retry changes both.
        float integrity = 0f;
        do
        {
            // GENERATE THE MATRIX SHAPE
            levelMatrix = GenerateMatrixShape(levelBlueprint);
            // The background is captured before borders and caves are applied, so it holds the
            // plain SOLID/AIR silhouette that integrity is measured against.
            backgroundMatrix = levelMatrix.Clone() as MatrixPoint[,];
            List<List<MatrixPoint>> borders = MooreNeighbor2.FindBorders(levelBlueprint, levelMatrix);
            levelMatrix = SetBorders(levelMatrix, borders);
            GenerateCaves(levelBlueprint, levelMatrix);
            integrity = CheckMatrixIntegrity(levelMatrix, backgroundMatrix);
            if (integrity < minIntegrity)
            {
                // The seed change alters the hill noise offset, so the next attempt produces a
                // different outline.
                ++levelBlueprint.seed;
                Debug.Log("Level integrity too low. Added 1 to seed");
            }
        }
        while (integrity < minIntegrity);
    }

    static MatrixPoint[,] GenerateMatrixShape(LevelBlueprint levelBlueprint)
    {
        MatrixPoint[,] levelMatrix = GenerateEmptyMap(levelBlueprint);
        int height = levelMatrix.GetLength(0);
        int width = levelMatrix.GetLength(1);
        // Shape is a disc whose radius varies with angle: baseGroundRadius plus up to hillSize
        // times a 0..1 noise value taken at that cell's angle from the centre.
        float baseGroundRadius = width / hillSizeDivider;
        float hillSize = (width / hillSizeDivider) * levelBlueprint.matrixCreationData.hillSizeFactor;
        float seed = levelBlueprint.seed;
        // Negative seeds clamp to 0 and large ones are reduced by maxSeed until they lie at or
        // below it. The result is then mapped linearly onto -maxOffset..maxOffset. For example,
        // seed 500000 gives 0.25 * 200000 - 100000 = -50000.
        if (seed < 0f)
            seed = 0f;
        while (seed > maxSeed)
            seed -= maxSeed;
        seed = ((seed / maxSeed) * maxOffset * 2f) - maxOffset;
        for (int y = 0; y < height; ++y)
        {
            for (int x = 0; x < width; ++x)
            {         
                float moveToCenterX = x - ( width / 2f);
                float moveToCenterY = y - (height / 2f);
                // Atan2 yields -180..180 degrees; adding 360 below the centre row turns that into
                // 0..360, so dividing by 360 gives the 0..1 position around the outline that the
                // looping noise samples.
                float numb2 = Mathf.Atan2(moveToCenterY, moveToCenterX) * Mathf.Rad2Deg;
                if (moveToCenterY < 0f)
                    numb2 += 360f;
                float distFromCenter = Mathf.Sqrt((moveToCenterX * moveToCenterX) + (moveToCenterY * moveToCenterY));
                float noiseDist = 0;
                if (levelBlueprint.matrixCreationData.hillFactor > 0f)
                {
                    noiseDist = NoiseHelper.SampleLooping1DSimplex(numb2 / 360f, hillSampleLenght * levelBlueprint.matrixCreationData.hillFactor, 0.125f, 2, seed);
                    noiseDist += NoiseHelper.SampleLooping1DSimplex(numb2 / 360f, hillSampleSecondPass, 0.125f, 2, seed) * 0.4f;
                    // Rescales the summed noise from roughly -1..1 into about 0..1 so hills only
                    // push the radius outward. With hillFactor at 0 or below, noiseDist stays 0
                    // and the shape is a plain disc.
                    noiseDist = (noiseDist + 1f) * 0.5f;
                }                 
                // Example: width 200 and a cell at (150, 100) is 50 from the centre; with zero
                // noise the radius is 50, and 50 < 50 is false, so that cell becomes AIR.
                float groundRadius = baseGroundRadius + hillSize * noiseDist;
                if(distFromCenter < groundRadius)
                {
                    levelMatrix[y, x].type = MatrixPointType.SOLID;
                }
                else
                {
                    levelMatrix[y, x].type = MatrixPointType.AIR;
                }
            }
        }
        return levelMatrix;
    }

    /// <summary>
    /// Grid side is twice asteroidDiameter. Cells are indexed [row, column], and each point is
    /// built with (column, row).
    /// </summary>
    static MatrixPoint[,] GenerateSolidMap(LevelBlueprint levelBlueprint)
    {
        int sizeDiameter = (int)(levelBlueprint.asteroidDiameter * 2f);
        MatrixPoint[,] levelMatrix = new MatrixPoint[sizeDiameter, sizeDiameter];
        for (int i = 0; i < sizeDiameter; ++i)
        {
            for (int j = 0; j < sizeDiameter; ++j)
            {
                levelMatrix[i, j] = new MatrixPoint(j, i);
                levelMatrix[i, j].type = MatrixPointType.SOLID;
            }
        }
        return levelMatrix;
    }

    /// <summary>
    /// Same layout as GenerateSolidMap, but cell types are left at their default;
    /// GenerateMatrixShape sets every one afterwards.
    /// </summary>
    static MatrixPoint[,] GenerateEmptyMap(LevelBlueprint levelBlueprint)
    {
        int sizeDiameter = (int)(levelBlueprint.asteroidDiameter * 2f);
        MatrixPoint[,] levelMatrix = new MatrixPoint[sizeDiameter, sizeDiameter];
        for (int i = 0; i < sizeDiameter; ++i)
        {
            for (int j = 0; j < sizeDiameter; ++j)
            {
                levelMatrix[i, j] = new MatrixPoint(j, i);
            }
        }
        return levelMatrix;
    }

    static void GenerateCaves(LevelBlueprint levelBlueprint, MatrixPoint[,] levelMatrix)
    {
        int caveAmount = levelBlueprint.matrixCreationData.caveAmount;
        int totalLength = levelBlueprint.matrixCreationData.cavesTotalLength;
        int[] caveSizes = new int[caveAmount];
        // Three quarters of cavesTotalLength is shared evenly through integer division. The
        // remaining quarter is handed out at random, and the last cave takes whatever is left.
        // Example: a total of 100 and 3 caves gives bases of 25 with 25 spare. Draws of 10 and 7
        // give lengths 35 and 32, and the last cave gets 25 + 8 = 33. A caveAmount of 0 skips both
        // loops.
        int lastCaveLengthMax = (int)(totalLength * 0.75f);
        int remainingCaveLength = totalLength - lastCaveLengthMax;
        for(int i = 0; i < caveAmount; ++i)
        {
            caveSizes[i] = lastCaveLengthMax / caveAmount;
            // A value is drawn on every pass, including the last, although the last cave does not
            // use it.
            int caveLengthAmount = Random.Range(0, remainingCaveLength);
            if (i == caveAmount - 1)
            {
                caveSizes[i] += remainingCaveLength;
            }
            else
            {
                remainingCaveLength -= caveLengthAmount;
                caveSizes[i] += caveLengthAmount;
            }           
        }

        for (int i = 0; i < caveAmount; ++i)
        {
            // Center is passed as (rows/2, columns/2), which matches (x, y) only because the
            // matrix is square.
            SimplexWorm simplexWorm = new SimplexWorm(new Vector2(levelMatrix.GetLength(0) / 2f, levelMatrix.GetLength(1) / 2f));
            simplexWorm.caveId = i;
            simplexWorm.stepAmount = caveSizes[i];
            Point caveStartPoint = GetStartPosition(levelBlueprint, levelMatrix);
            simplexWorm.intPos = caveStartPoint;
            simplexWorm.floatPos = new Vector2(caveStartPoint.x, caveStartPoint.y);
            simplexWorm.stepMaxTurnAngle = levelBlueprint.matrixCreationData.caveMaxTurnAngle;
            // Points the worm from its start cell toward the grid centre, in degrees.
            float wormStartAngle = Mathf.Atan2(levelMatrix.GetLength(0) / 2f - caveStartPoint.y, levelMatrix.GetLength(1) / 2f - caveStartPoint.x) * Mathf.Rad2Deg;
            simplexWorm.Angle = wormStartAngle;
            simplexWorm.seed = Random.Range(-999, 1000);
            // Integer Random.Range excludes the upper bound, so brush sizes run from minCaveSize +
            // 2 up to 11.
            simplexWorm.brushSize = Random.Range(levelBlueprint.matrixCreationData.minCaveSize + 2, 12);
            simplexWorm.minBrushSize = levelBlueprint.matrixCreationData.minCaveSize;
            // The loop ends only once stepAmount is zero or less, which MoveWorm or ExcavateWorm
            // must bring about.
            while (simplexWorm.stepAmount > 0)
            {
                simplexWorm.MoveWorm();
                simplexWorm.ExcavateWorm(levelMatrix);           
            }
        }       
    }

    static Point GetStartPosition(LevelBlueprint levelBlueprint, MatrixPoint[,] levelMatrix)
    {
        Vector2 startPoint;
        // Picks a random edge: 0 is the top row, 1 the bottom row, 2 the left column, 3 the right
        // column. Integer Random.Range(0, 4) yields only 0 to 3.
        int dir = Random.Range(0, 4);
        switch (dir)
        {
            case 0:
                startPoint = new Vector2(Random.Range(0, levelMatrix.GetLength(1)), 0);
                break;
            case 1:
                startPoint = new Vector2(Random.Range(0, levelMatrix.GetLength(1)), levelMatrix.GetLength(0) - 1);
                break;
            case 2:
                startPoint = new Vector2(0, Random.Range(0, levelMatrix.GetLength(0)));
                break;
            case 3:
                startPoint = new Vector2(levelMatrix.GetLength(1) - 1, Random.Range(0, levelMatrix.GetLength(0)));
                break;
            default:
                startPoint = Vector2.zero;
                break;
        }
        // From the chosen edge cell, walks in unit steps toward the centre, truncating to whole
        // cells. It returns the first CAVE, SOLID or SURFACE cell it meets.
        Vector2 clipVector = (new Vector2(levelMatrix.GetLength(1) * 0.5f, levelMatrix.GetLength(0) * 0.5f) - startPoint).normalized;
        // Allows as many steps as the grid side, enough to reach the centre from any edge cell.
        int tester = (int)(levelBlueprint.asteroidDiameter * 2);
        while(tester > 0)
        {
            --tester;
            startPoint = startPoint + clipVector;
            Point intPoint = new Point((int)startPoint.x, (int)startPoint.y);
            if (intPoint.x >= 0 && intPoint.x < levelMatrix.GetLength(1) && intPoint.y >= 0 && intPoint.y < levelMatrix.GetLength(0))
            {
                if (levelMatrix[intPoint.y, intPoint.x].type == MatrixPointType.CAVE || levelMatrix[intPoint.y, intPoint.x].type == MatrixPointType.SOLID || levelMatrix[intPoint.y, intPoint.x].type == MatrixPointType.SURFACE)
                {
                    return intPoint;
                }
            }
        }
        // Returned when the walk meets no ground.
        return new Point(-1, -1);
    }

    

    public static void DrawMatrix(MatrixPoint[,] matrix, Vector3 position)
    {
        DrawMatrix(matrix, position, null);
    }

    /// <summary>
    /// Reuses a scene object named "Quad" if there is one, otherwise creates a quad primitive. Each
    /// call builds a new texture from the matrix and assigns it to the quad's material.
    /// </summary>
    public static void DrawMatrix(MatrixPoint[,] matrix, Vector3 position, List<Point> highLight)
    {
        int height = matrix.GetLength(0);
        int width = matrix.GetLength(1);

        GameObject quad = GameObject.Find("Quad");
        if (quad == null)
        {
            quad = GameObject.CreatePrimitive(PrimitiveType.Quad);
        }
        quad.transform.position = position;
        matrix[0, 0].type = MatrixPointType.SOLID;
        Color[] maskPixels = new Color[width * height];
        // Pixel index i + j * width puts matrix row j on texture row j. Texture2D.SetPixels fills
        // rows from the bottom up, so the image appears flipped vertically relative to row order.
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                if (matrix[j, i].type == MatrixPointType.SOLID)
                {
                    maskPixels[i + j * width] = Color.black;
                }
                if (matrix[j, i].type == MatrixPointType.AIR)
                {
                    maskPixels[i + j * width] = Color.white;
                }
                if (matrix[j, i].type == MatrixPointType.CAVE)
                {
                    maskPixels[i + j * width] = Color.cyan;
                }
                if (matrix[j, i].type == MatrixPointType.CAVEAIR)
                {
                    maskPixels[i + j * width] = Color.magenta;
                }
                if (matrix[j, i].type == MatrixPointType.SURFACE)
                {
                    maskPixels[i + j * width] = Color.blue;
                }
            }
        }

        // Highlights overwrite cell colours in red and are indexed as x + y * width, so each point
        // must lie inside the matrix.
        if(highLight != null)
        {
            foreach(Point p in highLight)
            {
                maskPixels[p.x + p.y * width] = Color.red;
            }
        }

        Texture2D newMaskTex = new Texture2D(width, height, TextureFormat.ARGB32, false);
        // Point filtering keeps each cell a sharp square. Apply(false) uploads the pixels without
        // building mipmaps.
        newMaskTex.filterMode = FilterMode.Point;
        newMaskTex.SetPixels(maskPixels);
        newMaskTex.Apply(false);
        quad.GetComponent<Renderer>().material.mainTexture = newMaskTex;

    }

    /// <summary>
    /// Returns the count of ground cells (SOLID, CAVE or SURFACE) in levelMatrix divided by the
    /// same count in compareMatrix. For example, 700 against 1000 gives 0.7, which passes the
    /// default 0.5. Cells that caving turned into any other type stop counting.
    /// </summary>
    public static float CheckMatrixIntegrity(MatrixPoint[,] levelMatrix, MatrixPoint[,] compareMatrix)
    {
        int newMatrix = 0;
        int oldMatrix = 0;
        int h = levelMatrix.GetLength(0);
        int w = levelMatrix.GetLength(1);
        int h1 = compareMatrix.GetLength(0);
        int w1 = compareMatrix.GetLength(1);
        for (int i = 0; i < h; ++i)
        {
            for (int j = 0; j < w; ++j)
            {
                if(levelMatrix[i,j].type == MatrixPointType.SOLID || levelMatrix[i, j].type == MatrixPointType.CAVE || levelMatrix[i, j].type == MatrixPointType.SURFACE)
                {
                    newMatrix++;
                }
            }
        }

        for (int i = 0; i < h1; ++i)
        {
            for (int j = 0; j < w1; ++j)
            {
                if (compareMatrix[i, j].type == MatrixPointType.SOLID || compareMatrix[i, j].type == MatrixPointType.CAVE || levelMatrix[i, j].type == MatrixPointType.SURFACE)
                {
                    oldMatrix++;
                }
            }
        }

        // If both counts are 0, the float division gives NaN, and NaN < minIntegrity is false.
        return ((float)newMatrix / (float)oldMatrix);
    }

    /// <summary>
    /// Marks every point of every outline as SURFACE in place and returns the same array. Each
    /// point's posInMatrix is read as (x = column, y = row).
    /// </summary>
    public static MatrixPoint[,] SetBorders(MatrixPoint[,] levelMatrix, List<List<MatrixPoint>> borders)
    {
        // More than one outline means the shape broke into separate pieces; this is only logged,
        // and all outlines are still marked.
        if(borders.Count > 1)
        {
            Debug.Log("MOre than one border");
        }
        foreach (List<MatrixPoint> list in borders)
        {
            foreach (MatrixPoint p in list)
            {
                levelMatrix[p.posInMatrix.y, p.posInMatrix.x].type = MatrixPointType.SURFACE;
            }
        }
        return levelMatrix;
    }

    /// <summary>
    /// Maps a brush side length to its stamp. Sizes 5 to 12 get the matching square table.
    /// </summary>
    public static int[,] GetBrush(int size)
    {
        switch(size)
        {
            case 5:
                return brush5;
            case 6:
                return brush6;
            case 7:
                return brush7;
            case 8:
                return brush8;
            case 9:
                return brush9;
            case 10:
                return brush10;
            case 11:
                return brush11;
            case 12:
                return brush12;
            // Any other size, including values below 5, falls back to the 6x6 brush.
            default:
                return brush6;
        }
    }
}

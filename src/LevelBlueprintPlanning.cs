using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
public static class LevelBlueprintPlanning
{

    #region Variables
    //Level generation 
    /// <summary>
    /// Entries with floor-ceiling angle lower than this will be tested if they form floors or ceilings.
    /// </summary>
    public static float maxfloorCeilingAngle = 30;
    /// <summary>
    /// Entries with floor-ceiling angle higher than this will be tested if they form walls.
    /// </summary>
    public static float minWallAngle = 60;

    #endregion
    //Methods
    #region Main methods
    /// <summary>
    /// Used by levelGenerator to populate a LevelBlueprint with all the information about a level.
    /// </summary>
    /// <param name="levelBlueprint">A LevelBlueprint where all the data from the level will be stored</param>
    /// <param name="levelBorders">A List of shape points which are coordinates to draw all the shapes for this level.</param>
    /// <param name="levelBackground">A List of background shape points which are coordinates to draw all the shapes for the backgrounds of this level.</param>
    public static void PopulateLevelBlueprint(LevelBlueprint levelBlueprint, List<List<MatrixPoint>> levelBorders, List<List<MatrixPoint>> levelBackground)
    {
        // Shapes are built before caves are searched, because FindCavesForBlueprint reads node
        // caveId and isCave from levelBlueprint.shapes.
        levelBlueprint.shapes = GenerateShapes(levelBorders);
        levelBlueprint.bgShapes = GenerateBackgroundShape(levelBackground);
        // Cave shapes hold the same Node objects as the level shapes, so the normals and indices
        // set later in this method also show through the caves.
        FindCavesForBlueprint(levelBlueprint);
        
        foreach(Shape shape in levelBlueprint.shapes)
        {
            // CalculateNodes indexes nodes[1] and nodes[Count - 2], so every foreground shape
            // needs at least two nodes.
            CalculateNodes(shape);
            CalculateShapeParts(shape);
            shape.fillTextureName = "FGFill1";
            shape.fillTexturePath = string.Empty;
            shape.surfaceTextureName = "FGSurface1";
            shape.surfaceTexturePath = string.Empty;
            shape.physicsMaterial = Resources.Load<PhysicMaterial>("PhysicsMaterials/AsteroidSurface");
            

        }
        foreach (Shape shape in levelBlueprint.bgShapes)
        {
            shape.fillTextureName = "BGFill1";
            shape.fillTexturePath = string.Empty;
            shape.surfaceTextureName = "BGSurface1";
            shape.surfaceTexturePath = string.Empty;
        }
        // Cave nodes keep the types given in GenerateShapes, so a cave's part lists are filtered
        // from types classed along the full outline.
        foreach (Shape shape in levelBlueprint.caves)
        {
            CalculateShapeParts(shape);
        }
    }
    /// <summary>
    /// Used by LevelGenerator to populate a List of shapes with the shapes for this level.
    /// </summary>
    /// <param name="levelBorders">A List of shape points which are coordinates to draw all the shapes for this level.</param>
    /// <returns>A List of shapes containing all the shapes for this level.</returns>
    private static List<Shape> GenerateShapes(List<List<MatrixPoint>> levelBorders)
    {
        // Each border is treated as a closed loop: node i looks ahead to point i + 1, and the last
        // point wraps to point 0.
        List<Shape> shapeList = new List<Shape>();
        for (int a = 0; a < levelBorders.Count; a++)
        {
            Shape shapeA = new Shape();
            shapeA.nodes = new List<Node>();

            Vector3 vectorA = Vector3.zero;
            Vector3 vectorB = Vector3.zero;
            Vector3 vectorC = Vector3.zero;

            Vector3 vectorD = Vector3.zero;
            Vector3 vectorE = Vector3.zero;

            float floorCeilingAngle = 0;

            // The seed is CORNER, so the first node of each loop can start any run of floor,
            // ceiling, wall or slope.
            Node previousNode = new Node();
            previousNode.type = NodeTypes.CORNER;
            //Create body Nodes
            for (int i = 0; i < levelBorders[a].Count - 1; i++)
            {
                vectorA = new Vector3(levelBorders[a][i].posVector.x, levelBorders[a][i].posVector.y, 0);
                vectorB = new Vector3(levelBorders[a][i + 1].posVector.x, levelBorders[a][i + 1].posVector.y, 0);

                // This crosses the two position vectors, not the edge with anything, so z < 0
                // means the edge turns clockwise around the origin (the level centre) when seen
                // from +z.
                vectorC = Vector3.Cross(vectorA, vectorB);

                // vectorD is the radial direction of vectorA rotated 90 degrees, with its sign
                // chosen by the turn. Its angle to the edge direction is near 0 for edges that run
                // around the centre (floor or ceiling) and near 90 for edges that point toward or
                // away from the centre (wall). Example: A=(0,10), B=(1,10) gives C.z=-10, D=(1,0),
                // E=(1,0), angle 0.
                vectorD = new Vector3(vectorA.y, -vectorA.x, 0) * -Mathf.Sign(vectorC.z);
                vectorD.Normalize();
                vectorE = vectorB - vectorA;
                vectorE.Normalize();
                // Vector3.Angle returns 0 to 180 degrees. Values from maxfloorCeilingAngle to
                // minWallAngle, inclusive, fall into the slope/ceiling branch.
                floorCeilingAngle = Vector3.Angle(vectorD, vectorE);

                Node newNode = new Node();
                newNode.position = levelBorders[a][i].posVector;
                newNode.caveSize = levelBorders[a][i].caveSize;
                newNode.caveId = levelBorders[a][i].caveId;
                if (newNode.caveSize > 0)
                {
                    newNode.isCave = true;
                }
                // A run keeps its type only when the previous node allows it. Otherwise the node
                // becomes CORNER, which marks the change in surface.
                if (floorCeilingAngle < maxfloorCeilingAngle)
                {
                    if (vectorC.z < 0)
                    {
                        // A slope may lead straight into a floor or wall without a corner, but a
                        // ceiling may not.
                        if (previousNode.type == NodeTypes.FLOOR || previousNode.type == NodeTypes.CORNER || previousNode.type == NodeTypes.SLOPE)
                        {
                            newNode.type = NodeTypes.FLOOR;
                        }
                        else
                        {
                            newNode.type = NodeTypes.CORNER;
                        }
                    }
                    else
                    {
                        if (previousNode.type == NodeTypes.CEILING || previousNode.type == NodeTypes.CORNER)
                        {
                            newNode.type = NodeTypes.CEILING;
                        }
                        else
                        {
                            newNode.type = NodeTypes.CORNER;
                        }
                    }
                }
                else if (floorCeilingAngle > minWallAngle)
                {
                    if (previousNode.type == NodeTypes.WALL || previousNode.type == NodeTypes.CORNER || previousNode.type == NodeTypes.SLOPE)
                    {
                        newNode.type = NodeTypes.WALL;
                    }
                    else
                    {
                        newNode.type = NodeTypes.CORNER;
                    }
                }
                else
                {
                    // Clockwise mid-angle edges are always SLOPE, whatever came before.
                    // Anticlockwise ones are treated as ceiling.
                    if (vectorC.z < 0)
                    {
                        newNode.type = NodeTypes.SLOPE;
                    }
                    else
                    {
                        if (previousNode.type == NodeTypes.CEILING || previousNode.type == NodeTypes.CORNER)
                        {
                            newNode.type = NodeTypes.CEILING;
                        }
                        else
                        {
                            newNode.type = NodeTypes.CORNER;
                        }
                    }
                }
                shapeA.nodes.Add(newNode);
                previousNode = newNode;
            }
            //Create Last Node
            int lastPosition = levelBorders[a].Count - 1;
            vectorA = new Vector3(levelBorders[a][lastPosition].posVector.x, levelBorders[a][lastPosition].posVector.y, 0);
            vectorB = new Vector3(levelBorders[a][0].posVector.x, levelBorders[a][0].posVector.y, 0);

            vectorC = Vector3.Cross(vectorA, vectorB);

            vectorD = new Vector3(vectorA.y, -vectorA.x, 0) * -Mathf.Sign(vectorC.z);
            vectorD.Normalize();
            vectorE = vectorB - vectorA;
            vectorE.Normalize();
            floorCeilingAngle = Vector3.Angle(vectorD, vectorE);

            Node lastNode = new Node();
            lastNode.position = levelBorders[a][lastPosition].posVector;
            lastNode.caveSize = levelBorders[a][lastPosition].caveSize;
            lastNode.caveId = levelBorders[a][lastPosition].caveId;
            if (lastNode.caveSize > 0)
            {
                lastNode.isCave = true;
            }
            if (floorCeilingAngle < maxfloorCeilingAngle)
            {
                if (vectorC.z < 0)
                {
                    if (previousNode.type == NodeTypes.FLOOR || previousNode.type == NodeTypes.CORNER)
                    {
                        lastNode.type = NodeTypes.FLOOR;
                    }
                    else
                    {
                        lastNode.type = NodeTypes.CORNER;
                    }
                }
                else
                {
                    if (previousNode.type == NodeTypes.CEILING || previousNode.type == NodeTypes.CORNER)
                    {
                        lastNode.type = NodeTypes.CEILING;
                    }
                    else
                    {
                        lastNode.type = NodeTypes.CORNER;
                    }
                }
            }
            else if (floorCeilingAngle > minWallAngle)
            {
                if (previousNode.type == NodeTypes.WALL || previousNode.type == NodeTypes.CORNER)
                {
                    lastNode.type = NodeTypes.WALL;
                }
                else
                {
                    lastNode.type = NodeTypes.CORNER;
                }
            }
            else
            {
                if (vectorC.z < 0)
                {
                    if (previousNode.type == NodeTypes.SLOPE || previousNode.type == NodeTypes.CORNER)
                    {
                        lastNode.type = NodeTypes.SLOPE;
                    }
                    else
                    {
                        lastNode.type = NodeTypes.CORNER;
                    }
                }
                else
                {
                    if (previousNode.type == NodeTypes.CEILING || previousNode.type == NodeTypes.CORNER)
                    {
                        lastNode.type = NodeTypes.CEILING;
                    }
                    else
                    {
                        lastNode.type = NodeTypes.CORNER;
                    }
                }
            }
            shapeA.nodes.Add(lastNode);
            shapeList.Add(shapeA);
        }
        return shapeList;
    }
    /// <summary>
    /// Creates all the shapes for the backgrounds
    /// </summary>
    /// <param name="backgroundBorders">The list of points from which to create the background shapes</param>
    /// <returns>A List of background shapes</returns>
    private static List<Shape> GenerateBackgroundShape(List<List<MatrixPoint>> backgroundBorders)
    {
        List<Shape> shapeList = new List<Shape>();
        foreach(List<MatrixPoint> points in backgroundBorders)
        {
            Shape newShape = new Shape();
            newShape.nodes = new List<Node>();
            // Background nodes get only a position. Their type, cave data and normals stay at
            // default values.
            newShape.isBackground = true;
            foreach (MatrixPoint point in points)
            {
                Node newNode = new Node();
                newNode.position = point.posVector;
                newShape.nodes.Add(newNode);
            }
            shapeList.Add(newShape);
        }
        return shapeList;
    }
    /// <summary>
    /// Finds all the caves for a level separely and adds them to a Shape in levelBlueprint
    /// </summary>
    /// <param name="levelBlueprint">The LevelBlueprint in which we want to havethe caves added in as Shapes</param>
    private static void FindCavesForBlueprint(LevelBlueprint levelBlueprint)
    {
        //Get all cave id's used in this blueprint
        List<int> caveList = GetCaveAmount(levelBlueprint);
        //Create as many shapes as there are caves
        levelBlueprint.caves = new List<Shape>(caveList.Count);
        for (int i = 0; i < caveList.Count; i++)
        {
            levelBlueprint.caves.Add(new Shape());
            levelBlueprint.caves[i].isCave = true;
            levelBlueprint.caves[i].caveId = caveList[i];
            levelBlueprint.caves[i].nodes = new List<Node>();
            foreach(Shape shape in levelBlueprint.shapes)
            {
                List<Node> nodes = new List<Node>();
                foreach(Node node in shape.nodes)
                {
                    // Matching nodes are gathered in runs. A run is appended when a non-matching
                    // node ends it, so runs from different shapes and stretches are joined in list
                    // order. A run that wraps past the end of a loop ends up as two pieces.
                    if(node.isCave && caveList[i] == node.caveId)
                    {
                        nodes.Add(node);
                    }
                    else if(nodes.Count != 0)
                    {
                        levelBlueprint.caves[i].nodes.AddRange(nodes);
                        nodes = new List<Node>();
                    }
                }
                if (nodes.Count != 0)
                {
                    levelBlueprint.caves[i].nodes.AddRange(nodes);
                    nodes = new List<Node>();
                }
            }
        }
    }
    /// <summary>
    /// Finds the amount of caves used in a level
    /// </summary>
    /// <param name="levelBlueprint">The levelBlueprint in which the caves will be found</param>
    private static List<int> GetCaveAmount(LevelBlueprint levelBlueprint)
    {
        
        // List.Contains makes this quadratic in the number of distinct ids. Ids keep the order in
        // which they are first met.
        List<int> caveList = new List<int>();
        foreach (Shape shape in levelBlueprint.shapes)
        {
            foreach (Node node in shape.nodes)
            {
                if (!caveList.Contains(node.caveId))
                {
                    caveList.Add(node.caveId);
                }
            }
        }
        return caveList;
    }
    /// <summary>
    /// Takes a Shape and calculates all the different normals for its Nodes
    /// </summary>
    /// <param name="shape">The shape which has its Nodes normal updated</param>
    private static void CalculateNodes(Shape shape)
    {
        CalculateCentroid(shape);
        foreach (Node nodeA in shape.nodes)
        {
            // If the centroid is exactly on a node, normalized gives the zero vector.
            nodeA.shapeCenterNormal = (nodeA.position - shape.centroid).normalized;
        }
        // Each inner node's normal is the central-difference tangent (next minus previous) rotated
        // 90 degrees anticlockwise. Which way it points depends on the winding of the outline.
        for (int i = 1; i < shape.nodes.Count - 1; i++)
        {
            Vector2 posA = shape.nodes[i - 1].position;
            Vector2 posB = shape.nodes[i + 1].position;

            Vector2 newNormal = (posB - posA).normalized;
            shape.nodes[i].neighborNormal = new Vector2(-newNormal.y, newNormal.x);
        }
        // The first and last nodes wrap around the loop. With exactly two nodes, both use the same
        // pair and get opposite normals.
        Vector2 posStart = shape.nodes[1].position;
        Vector2 posLast = shape.nodes[shape.nodes.Count - 1].position;
        Vector2 normalStartNode = (posStart - posLast).normalized;

        shape.nodes[0].neighborNormal = new Vector2(-normalStartNode.y, normalStartNode.x);

        Vector2 posLastButOneEnd = shape.nodes[0].position;
        Vector2 posNextOneEnd = shape.nodes[shape.nodes.Count - 2].position;
        Vector2 normalLastN = (posLastButOneEnd - posNextOneEnd).normalized;

        shape.nodes[shape.nodes.Count - 1].neighborNormal = new Vector2(-normalLastN.y, normalLastN.x);
        foreach (Node nodeA in shape.nodes)
        {
            // Direction from the level origin. A node at the origin gets the zero vector.
            nodeA.levelCenterNormal = nodeA.position.normalized;
        }
        // Indices and owner are set last, so they always match the final order of shape.nodes.
        for (int i = 0; i < shape.nodes.Count; i++)
        {
            shape.nodes[i].indexInShape = i;
            shape.nodes[i].ownerShape = shape;
        }
    }
    /// <summary>
    /// Fills in all the individual node lists in Shape
    /// </summary>
    /// <param name="shape">The Shape in which the node lists will be filled in</param>
    public static void CalculateShapeParts(Shape shape)
    {
        // The part lists are only appended to, never cleared, so calling this twice on one shape
        // duplicates its entries.
        for(int i = 0;i<shape.nodes.Count;i++)
        {
            if (shape.nodes[i].type == NodeTypes.FLOOR)
            {
                shape.allFloors.Add(shape.nodes[i]);
            }
            if (shape.nodes[i].type == NodeTypes.SLOPE)
            {
                shape.allSlopes.Add(shape.nodes[i]);
            }
            if (shape.nodes[i].type == NodeTypes.WALL)
            {
                shape.allWalls.Add(shape.nodes[i]);
            }
            if (shape.nodes[i].type == NodeTypes.CEILING)
            {
                shape.allCeilings.Add(shape.nodes[i]);
            }
            if (shape.nodes[i].type == NodeTypes.CORNER)
            {
                shape.allCorners.Add(shape.nodes[i]);
            }
        }
    }
    /// <summary>
    /// Calculates the centroid in a shape
    /// </summary>
    /// <param name="shape">The shape in which to calculate the centroid</param>
    public static void CalculateCentroid(Shape shape)
    {
        // Shoelace centroid over the closed loop. It starts with the pair (0, last) so that the
        // wrap edge is included. Example: the square (0,0),(2,0),(2,2),(0,2) sums signedArea 8,
        // and x = y = 24, so the centroid is 24/(8*3) = (1,1).
        float signedArea = 0.0f;
        float x = 0.0f, y = 0.0f;
        float triangleSA = 0.0f;
        int prev = 0;
        int next = shape.nodes.Count - 1;

        while (prev < shape.nodes.Count)
        {
            triangleSA = shape.nodes[prev].position.x * shape.nodes[next].position.y - shape.nodes[next].position.x * shape.nodes[prev].position.y;
            signedArea += triangleSA;
            x += (shape.nodes[prev].position.x + shape.nodes[next].position.x) * triangleSA;
            y += (shape.nodes[prev].position.y + shape.nodes[next].position.y) * triangleSA;

            next = prev;
            prev++;
        }
        // Degenerate or empty outlines, where the area is zero, fall back to the origin instead of
        // dividing by zero.
        if (signedArea == 0)
        {
            shape.centroid = Vector2.zero;
            return;
        }
        // The factor 3 combines the 1/2 in the area and the 1/6 in the centroid formula: Cx = sum
        // / (6 * A) = sum / (3 * signedArea).
        signedArea *= 3f;
        shape.centroid = new Vector2(x / signedArea, y / signedArea);
    }
    #endregion
    //Debug methods

    #region Debug Methods
    /// <summary>
    /// Draws shapes in editor for debug purposes.
    /// </summary>
    /// <param name="levelBlueprint">The levelBlueprint to draw the Shapes from</param>
    /// <param name="depth">The Z position to draw the shapes at</param>
    /// <param name="time">The time to display the shapes for</param>
    /// <param name="drawBackground">If true the method also draws the shapes which are backgrounds</param>
    public static void DrawShapes(LevelBlueprint levelBlueprint, float depth, float time, bool drawBackground)
    {
        float currentDepth = depth;
        Color color;
        foreach (Shape shape in levelBlueprint.shapes)
        {
            // Only shapes in levelBlueprint.shapes are drawn. The +10 offset applies only when one
            // of them has isBackground set.
            if (shape.isBackground)
            {
                currentDepth = depth + 10;
            }
            else
            {
                currentDepth = depth;
            }
            Vector3 startPosition = Vector3.zero;
            Vector3 endPosition = Vector3.zero;
            color = Color.red;
            // Each segment is coloured by its starting node. The closing segment from the last
            // node back to the first is drawn separately below. Empty shapes throw at the closing
            // segment.
            for (int i = 0; i < shape.nodes.Count - 1; i++)
            {
                startPosition = new Vector3(shape.nodes[i].position.x, shape.nodes[i].position.y, currentDepth);
                endPosition = new Vector3(shape.nodes[i + 1].position.x, shape.nodes[i + 1].position.y, currentDepth);
                color = Color.red;
                if (shape.nodes[i].type == NodeTypes.WALL)
                {
                    color = Color.blue;
                }
                if (shape.nodes[i].type == NodeTypes.CEILING)
                {
                    color = Color.yellow;
                }
                if (shape.nodes[i].type == NodeTypes.FLOOR)
                {
                    color = Color.white;
                }
                if (shape.nodes[i].type == NodeTypes.SLOPE)
                {
                    color = Color.cyan;
                }
                if (shape.isBackground)
                {
                    color = Color.black;
                }
                if (!shape.isBackground || (shape.isBackground && drawBackground))
                {
                    Debug.DrawLine(startPosition, endPosition, color, time);
                }
            }

            startPosition = new Vector3(shape.nodes[shape.nodes.Count - 1].position.x, shape.nodes[shape.nodes.Count - 1].position.y, currentDepth);
            endPosition = new Vector3(shape.nodes[0].position.x, shape.nodes[0].position.y, currentDepth);
            color = Color.red;
            if (shape.nodes[shape.nodes.Count - 1].type == NodeTypes.WALL)
            {
                color = Color.blue;
            }
            if (shape.nodes[shape.nodes.Count - 1].type == NodeTypes.CEILING)
            {
                color = Color.yellow;
            }
            if (shape.nodes[shape.nodes.Count - 1].type == NodeTypes.FLOOR)
            {
                color = Color.white;
            }
            if (shape.nodes[shape.nodes.Count - 1].type == NodeTypes.SLOPE)
            {
                color = Color.cyan;
            }
            if (shape.isBackground)
            {
                color = Color.black;
            }
            if (!shape.isBackground || (shape.isBackground && drawBackground))
            {
                Debug.DrawLine(startPosition, endPosition, color, time);
            }

        }
    }
    /// <summary>
    /// Draws a shape in editor for debuggin purposes.
    /// </summary>
    /// <param name="levelBlueprint">The levelBlueprint to draw the Shapes from</param>
    /// <param name="depth">The Z position to draw the shapes at</param>
    /// <param name="time">The time to display the shapes for</param>
    /// <param name="cavesOnly">If true the method will only draw the caves</param>
    public static void DrawCaves(LevelBlueprint levelBlueprint, float depth, float time, bool cavesOnly)
    {
        if (!cavesOnly)
        {
            foreach (Shape shape in levelBlueprint.shapes)
            {
                Vector3 startPosition = Vector3.zero;
                Vector3 endPosition = Vector3.zero;
                Color color = Color.red;
                for (int i = 0; i < shape.nodes.Count - 1; i++)
                {
                    startPosition = new Vector3(shape.nodes[i].position.x, shape.nodes[i].position.y, depth);
                    endPosition = new Vector3(shape.nodes[i + 1].position.x, shape.nodes[i + 1].position.y, depth);
                    color = Color.red;
                    if (shape.nodes[i].isCave)
                    {
                        color = Color.white;
                    }
                    if (!shape.nodes[i].isCave)
                    {
                        color = Color.blue;
                    }
                    if (!shape.isBackground)
                    {
                        Debug.DrawLine(startPosition, endPosition, color, time);
                    }
                }

                startPosition = new Vector3(shape.nodes[shape.nodes.Count - 1].position.x, shape.nodes[shape.nodes.Count - 1].position.y, depth);
                endPosition = new Vector3(shape.nodes[0].position.x, shape.nodes[0].position.y, depth);
                color = Color.red;
                if (shape.nodes[shape.nodes.Count - 1].isCave)
                {
                    color = Color.white;
                }
                if (!shape.nodes[shape.nodes.Count - 1].isCave)
                {
                    color = Color.blue;
                }
                if (!shape.isBackground)
                {
                    Debug.DrawLine(startPosition, endPosition, color, time);
                }
            }
        }
        else
        {
            Color color = Color.blue;
            foreach (Shape shape in levelBlueprint.caves)
            {
                for (int i = 0; i < shape.nodes.Count - 1; i++)
                {
                    Vector3 startPosition = new Vector3(shape.nodes[i].position.x, shape.nodes[i].position.y, depth);
                    Vector3 endPosition = new Vector3(shape.nodes[i + 1].position.x, shape.nodes[i + 1].position.y, depth);
                    // The blue channel falls by 0.3 per cave id, so ids of 4 and above all clamp
                    // to black-blue in the display. Cave outlines are drawn open, without a
                    // closing segment.
                    Debug.DrawLine(startPosition, endPosition, new Color(color.r, color.g, 1f - 0.3f * shape.caveId), time);
                }
            }
        }
    }
    /// <summary>
    /// Draws a small plus sign in editor for debugging purposes.
    /// </summary>
    /// <param name="pos">The position of the small plus sign</param>
    /// <param name="depth">At what depth the plus sign is drawn</param>
    /// <param name="time">The time to display the sign for</param>
    public static void DrawPoint(Vector2 pos, float depth, float time)
    {
        Vector3 startPosSpawnX = new Vector3(pos.x - 0.5f, pos.y, depth);
        Vector3 finishPosSpawnX = new Vector3(pos.x + 0.5f, pos.y, depth);
        Debug.DrawLine(startPosSpawnX, finishPosSpawnX, Color.red, time);
        Vector3 startPosSpawnY = new Vector3(pos.x, pos.y - 0.5f, depth);
        Vector3 finishPosSpawnY = new Vector3(pos.x, pos.y + 0.5f, depth);
        Debug.DrawLine(startPosSpawnY, finishPosSpawnY, Color.red, time);
    }
    #endregion
}

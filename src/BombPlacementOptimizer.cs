/*
 * Picks bomb positions greedily: each round scores every candidate node against the bombs already
 * chosen and keeps the best, so earlier picks shape later ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombPlacementOptimizer
{
    public static readonly float pointsForCave = 15;
    public static readonly float pointsForTooClose = -300;
    public static readonly float pointsForMinDis = -50;
    public static readonly float pointsForMaxDis = 20;

    public static readonly float tooCloseLimit = 10;
    public static readonly float maxDistanceLimit = 30;

    /// <summary>
    /// Returns numOfBombs nodes; a node already chosen scores -300 for each bomb sitting on it,
    /// which makes repeats unlikely but does not rule them out.
    /// </summary>
    public static List<Node> GetBombNodes(List<Node> allNodes, int numOfBombs)
    {
        List<Node> bombs = new List<Node>();

        while (bombs.Count < numOfBombs)
        {
            bombs.Add(GetBestBombNode(bombs, allNodes));
        }
        return bombs;
    }

    private static Node GetBestBombNode(List<Node> bombs, List<Node> allNodes)
    {
        float bestScore = float.MinValue;
        Node bestNode = null;

        foreach (Node node in allNodes)
        {
            float nodeScore = GetBombScoreForNode(bombs, node);
            // The strict comparison keeps the earliest node when scores tie.
            if (nodeScore > bestScore)
            {
                bestNode = node;
                bestScore = nodeScore;
            }
        }
        bestNode.DebugPrint();
        Debug.Log("With Score: " + bestScore);
        return bestNode;
    }

    private static float GetBombScoreForNode(List<Node> bombs, Node node)
    {
        float score = 0;

        // Adds extra points if the node is a cave
        if (node.ownerShape.isCave)
        {
            Debug.Log("CAVE");
            score += pointsForCave;
        }

        // Adds points based on distance to other bombs
        float distancePoints = 0;
        foreach (Node bomb in bombs)
        {
            float distance = Vector2.Distance(bomb.position, node.position);
            // Closer than 5 units, a bomb adds a flat penalty.
            if (distance < 5)
            {
                distancePoints += pointsForTooClose;
            }
            else
            {
                // Beyond 5 units the penalty shrinks linearly: at 15 units bonusPerc is 0.5 and
                // Lerp gives -15; from 30 units on it is clamped to +20.
                float bonusPerc = Mathf.Clamp01(distance / maxDistanceLimit);
                distancePoints += Mathf.Lerp(pointsForMinDis, pointsForMaxDis, bonusPerc);
            }
        }
        score += distancePoints;

        return score;
    }
}

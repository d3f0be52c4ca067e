/*
 * Picks spread-out placement nodes by greedy scoring. PopulateStaticScoresList wraps each node in
 * an ObjectPlacementScoreData and fixes its static score from a cave bonus and its closeness to
 * the origin. It must run before GetBestNodes(int) or NextBestNode. Each pick then recomputes
 * every candidate's distance score against the nodes already chosen or to be avoided, adds the
 * static score, and takes the highest total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPlacementOptimizer {

    public float pointsForMaxDis;
    public float pointsForCave = 15f;
    public float pointsForTooClose = -300f;
    public float pointsForMinDis = -50f;
    public float tooCloseLimit = 5f;
    public float maxDistanceLimit = 20f;

    public float centerBonusDistanceLimit = 10f;
    public float maxCenterBonus = 15f;

    public List<ObjectPlacementScoreData> nodeScores;

    public ObjectPlacementOptimizer() {
    }

    public void PopulateStaticScoresList(List<Node> nodes, bool orderList) {
        nodeScores = ObjectPlacementScoreData.GetDataObjectsForNodes(nodes);

        foreach(ObjectPlacementScoreData ops in nodeScores) {
            if (ops.node.isCave) {
                ops.caveBonus = pointsForCave;
            }
            if (ops.node.position.magnitude < centerBonusDistanceLimit) {
                // The bonus falls linearly from maxCenterBonus at the origin to zero at the limit.
                // With limit 10, maximum 15 and magnitude 4, it is 6 / 10 × 15 = 9.
                ops.centerBonus = ((centerBonusDistanceLimit - ops.node.position.magnitude) / centerBonusDistanceLimit) * maxCenterBonus;
            }
            ops.CalculateStaticScore();
        }

        if (orderList) {
            // Ascending order only matters for ties, because the selection keeps the first of
            // several equal scores.
            nodeScores.Sort((ObjectPlacementScoreData o1, ObjectPlacementScoreData o2) => { return o1.staticScore.CompareTo(o2.staticScore); });
        }
    }

    public List<Node> GetBestNodes(List<Node> nodes, int numOfObjects) {
        PopulateStaticScoresList(nodes, true);
        return GetBestNodes(numOfObjects);
    }

    public Node NextBestNode(List<Node> nodesToAvoid, bool deleteBest) {
        Node bestNode = null;

        if (nodeScores != null && nodeScores.Count > 0) {
            ObjectPlacementScoreData closestNode = CalculateDistanceScoresForNodes(nodesToAvoid, nodeScores);

            bestNode = closestNode.node;

            if (deleteBest) {
                // Removing the pick stops later calls from returning the same node.
                nodeScores.Remove(closestNode);
            }
        }

        return bestNode;
    }

    public List<Node> GetBestNodes(int numOfObjects) {
        // Picks are removed from a copy, so the stored list stays whole. The entries themselves
        // are shared, so their score fields are still overwritten.
        List<ObjectPlacementScoreData> nodeScores = new List<ObjectPlacementScoreData>(this.nodeScores);

        List<Node> placedNodes = new List<Node>();

        int counter = 0;
        // Returns fewer than numOfObjects nodes when the candidates run out.
        while (placedNodes.Count < numOfObjects && nodeScores.Count > 0) {
            ObjectPlacementScoreData closestNode = CalculateDistanceScoresForNodes(placedNodes, nodeScores);

            placedNodes.Add(closestNode.node);
            nodeScores.Remove(closestNode);
        }

        return placedNodes;
    }

    /// <summary>
    /// Returns null for an empty list, and both callers check the count first.
    /// </summary>
    private ObjectPlacementScoreData CalculateDistanceScoresForNodes(List<Node> compareObjects, List<ObjectPlacementScoreData> allObjects) {
        ObjectPlacementScoreData BestNode = null;
        float bestScore = float.NegativeInfinity;

        foreach(ObjectPlacementScoreData n in allObjects) {
            n.dynamicScore = GetDistanceScore(compareObjects, n);

            n.CalculateScore();

            if (n.score > bestScore) {
                BestNode = n;
                bestScore = n.score;
            }
        }

        return BestNode;
    }

    private float GetDistanceScore(List<Node> compareObjects, ObjectPlacementScoreData opsd) {
        float score = 0;
        foreach (Node o in compareObjects) {
            float distance = Vector2.Distance(o.position, opsd.node.position);
            // Each compared node closer than 5 units adds pointsForTooClose. Farther nodes add a
            // value interpolated from pointsForMinDis to pointsForMaxDis; for example, distance 10
            // with limit 20 gives Lerp(-50, 0, 0.5) = -25. An empty list scores 0, so the first
            // pick goes by static score alone.
            if (distance < 5f) {
                score += pointsForTooClose;
            } else {
                float normalizedDistance = Mathf.Clamp01(distance / maxDistanceLimit);
                score += Mathf.Lerp(pointsForMinDis, pointsForMaxDis, normalizedDistance);
            }
        }

        return score;
    }
}

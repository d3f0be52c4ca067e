/*
 * Holds one node's placement score: a static part built from the centre and cave bonuses, plus a
 * dynamic part set by the optimizer. CalculateScore sums the two, so CalculateStaticScore must run
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPlacementScoreData {

    public float score;
    public float distanceBonus;
    public float centerBonus;
    public float caveBonus;

    public float staticScore;
    public float dynamicScore;

    public Node node;

    public ObjectPlacementScoreData(Node node) {
        this.node = node;
    }

    public void CalculateStaticScore() {
        staticScore =  centerBonus + caveBonus;
    }

    public void CalculateScore() {
        score = staticScore + dynamicScore;
    }

    /// <summary>
    /// Creates one entry per node, kept in input order.
    /// </summary>
    public static List<ObjectPlacementScoreData> GetDataObjectsForNodes(List<Node> nodes) {
        List<ObjectPlacementScoreData> objectDataList = new List<ObjectPlacementScoreData>();

        foreach (Node n in nodes) {
            objectDataList.Add(new ObjectPlacementScoreData(n));
        }

        return objectDataList;
    }

    public void PrintToDebug(int printNum) {
    }
}

/*
 * Once it starts, joins the electrodes on each stone ring of the level into a closed loop of
 * permanent links. Electrodes register themselves through AddElectrode, but the linking reads the
 * level blueprint rather than that list. In each ring, every child except its shadow plane is a
 * slot, and each slot is paired with the next.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElectrodeManager : MonoBehaviour
{
    private List<ElectrodeBehaviour> electrodes = new List<ElectrodeBehaviour>();
    
    // Use this for initialization
    void Start () {
        LevelBlueprint blueprint = GameObject.Find("Level").GetComponent<LevelBehaviour2>().levelBlueprint;
        // The capacity of 3 only presizes the list; one inner list is added for each blueprint
        // ring, however many there are.
        List<List<GameObject>> electrodeRings = new List<List<GameObject>>(3);

        for (int i = 0; i < blueprint.stoneRings.Count; i++)
        {
            electrodeRings.Add(new List<GameObject>());
            foreach (Transform r in blueprint.stoneRings[i].gameObjectLink.transform)
            {
                // The ring's shadow plane turns with it but holds no stone, so it is no slot.
                if (r.gameObject != blueprint.stoneRings[i].gameObjectLink.GetComponent<ShadowPlaneHandle>().shadowPlane)
                    electrodeRings[i].Add(r.gameObject);
            }
        }

        int j = 0;
        foreach (List<GameObject> l in electrodeRings)
        {
            for (int i = 0; i < l.Count; i++)
            {
                ElectrodeBehaviour first = l[i].GetComponent<ElectrodeBehaviour>();
                ElectrodeBehaviour second = null;

                // The last slot wraps to the first, so slots A, B, C get links A-B, B-C and C-A; a
                // ring with one slot links it to itself.
                if(i == l.Count - 1)
                {
                    second = l[0].GetComponent<ElectrodeBehaviour>();
                }
                else
                {
                    second = l[i + 1].GetComponent<ElectrodeBehaviour>();
                }

                if (first != null && second != null)
                {
                    GameObject newLink = new GameObject("PermaLink" + j);
                    newLink.transform.parent = first.transform.parent;
                    // j counts only links actually made, so names stay consecutive when a slot has
                    // no electrode.
                    ++j;
                    ElectrodeLink2 link = newLink.AddComponent<ElectrodeLink2>();

                    link.InitializeLink(false, first, second, first.linkMaxLength, first.linkMinLength, 0,
                        first.linkChargeWidth1, first.linkLinkedWidth1, first.linkChargeWidth2, first.linkLinkedWidth2, first.linkTextureOffsetSpeed, first.dData);

                    first.AsignLink(link);
                    second.AsignLink(link);
                }
            }
        }
    }

    /// <summary>
    /// Get a reference to an electrode
    /// </summary>
    public void AddElectrode(ElectrodeBehaviour electrode)
    {
        electrodes.Add(electrode);
    }
}

/*
 * Shows a randomly assembled death story on a text mesh. Other code or the inspector sets
 * generatingStory, and the next Update builds one sentence from the phrase lists, shows the
 * background and clears the flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeathAnnouncement : MonoBehaviour
{
    public List<string> deathTypeList;
    public List<string> killedByList;
    public List<string> killedInList;
    public List<string> killedWhereList;
    public List<string> killedWhileList;
    public List<string> awardList;

    public tk2dTextMesh storyMesh;

    public GameObject background;

    public bool generatingStory = false;

    public string storyStart = "Was";
    public string storyEnd = "";
    string finalStory = "";
    void Start()
    {
    }

    void Update()
    {
        if (generatingStory)
        {
            GenerateAnnouncement();
            generatingStory = false;
        }
    }

    private void GenerateAnnouncement()
    {
        background.SetActive(true);
        // Picks one entry from each list used, so every list needs at least one entry.
        // Random.Range(0, 2) with integers gives 0 or 1, so the story says "by" a killer or "in" a
        // place with equal odds.
        finalStory = string.Format( "{0} {1} {2} {3} {4} {5} {6}", storyStart, deathTypeList[Random.Range( 0, deathTypeList.Count )], Random.Range( 0, 2 ) == 0 ? "by " + killedByList[Random.Range(0, killedByList.Count)] : "in " + killedInList[Random.Range(0, killedInList.Count)]
                                                                                , "while", killedWhileList[Random.Range(0, killedWhileList.Count)], killedWhereList[Random.Range(0, killedWhereList.Count)] + "." , storyEnd + " " + awardList[Random.Range(0, awardList.Count)] + " for his bravery.");

        storyMesh.text = finalStory;
    }
}

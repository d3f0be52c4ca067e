/*
 * Plays a full-screen video one second after the scene starts, then loads the level named by
 * nextLevel. OnSkip performs that load and is public, so other code can also call it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationManager : MonoBehaviour
{

    public string videoName;
    public string nextLevel;

    bool Tutorial1Completed;
    bool Tutorial2Completed;

    // Use this for initialization
    void Start()
    {
        InitPlayerData();
        StartCoroutine(PlayMovieHandheld());


    }

    IEnumerator PlayMovieHandheld()
    {

        yield return new WaitForSeconds(1);

        Handheld.PlayFullScreenMovie(videoName, Color.black, FullScreenMovieControlMode.CancelOnInput);
        // After the playback call returns, a further 0.1 seconds pass before the next level loads.
        yield return new WaitForSeconds(0.1f);
        OnSkip();

    }


    void InitPlayerData()
    {
        Tutorial1Completed = GameDataAccess.Tutorial1Completed;
        Tutorial2Completed = GameDataAccess.Tutorial2Completed;
    }


    public void OnSkip()
    {
        Application.LoadLevel(nextLevel);

    }


}

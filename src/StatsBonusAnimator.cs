/*
 * Builds a list of the bonuses earned in the finished level and shows them in a panel, either all
 * at once or with each line sliding up from the bottom row into its place. Init fills matching
 * header and value lists and resets the panel, so it must run before either Show method.
 * ShowAnimated starts the border, and the border's OnAnimationDone switches the state to TEXT.
 * Update then steps the slide until every entry is placed and OnAnimationFinished fires.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StatsBonusAnimator : MonoBehaviour
{
    public GameObject panelBonusObject;
    public tk2dTextMesh bonusHeadersText;
    public tk2dTextMesh bonusValuesText;
    public float lineDuration = 0.25f;
    /// <summary>
    /// The number of rows the slide draws; each entry enters at row lines - 1.
    /// </summary>
    public int lines = 6;
    public SlicedSpriteAnimator borderAnimator;
    public AudioClip lineFinishedSound;
    public AudioClip borderOpenSound;

    public Action OnAnimationFinished;

    /// <summary>
    /// Both lists are filled in the same order and must stay the same length, since rows are read
    /// by a shared index.
    /// </summary>
    private List<string> bonusHeaderContentList = new List<string>();
    private List<string> bonusValuesContentList = new List<string>();

    private float lineTimer = 0f;
    private int contentIndex = 0;
    private int lineIndex = 0;

    private bool running = false;

    private enum AnimationState
    {
        BORDER = 0,
        TEXT,
    }
    
    private AnimationState animationState;

    void Start()
    {
        borderAnimator.OnAnimationDone += BorderAnimationFinished;
    }

    void Update()
    {
        if(running)
            UpdateAnimation();
    }

    public void Init()
    {
        bonusHeaderContentList.Clear();
        bonusValuesContentList.Clear();
        // Three bonuses need a victory, two depend only on what was collected or killed, and the
        // money line appears whenever there is any, so a panel holds from zero to six entries.
        if(LevelDataAccess.Victory)
        {
            bonusHeaderContentList.Add("Asteroid Destroyed:");
            bonusValuesContentList.Add("+" + ScoreCalculation.BonusLevelCompleted);
        }
        if(LevelDataAccess.Victory && LevelDataAccess.Deaths == 0)
        {
            bonusHeaderContentList.Add("No Deaths:");
            bonusValuesContentList.Add("+" + ScoreCalculation.BonusNoDeath);
        }
        if(LevelDataAccess.Victory && !LevelDataAccess.Sacrificed)
        {
            bonusHeaderContentList.Add("No Sacrifice:");
            bonusValuesContentList.Add("+" + ScoreCalculation.BonusNoSacrifice);
        }
        if(LevelDataAccess.CollectedAllPlotnium)
        {
            bonusHeaderContentList.Add("All Plotnium:");
            bonusValuesContentList.Add("+" + ScoreCalculation.BonusAllPlotnium);
        }
        if(LevelDataAccess.KilledAllEnemies)
        {
            bonusHeaderContentList.Add("All Lifeforms:");
            bonusValuesContentList.Add("+" + ScoreCalculation.BonusKilledAllEnemies);
        }
        if(LevelDataAccess.LevelMoney > 0)
        {
            bonusHeaderContentList.Add("Plotnium Gears:");
            bonusValuesContentList.Add("+" + LevelDataAccess.LevelMoney);
        }
        ResetObjects();
        StopAnimation();

        animationState = AnimationState.BORDER;
    }

    public void ShowAnimated()
    {
        ResetObjects();
        animationState = AnimationState.BORDER;
        borderAnimator.StartAnimation();
        if(borderOpenSound != null)
            MessageSystem.Broadcast("PlaySoundOneShot", borderOpenSound, 1f);
        lineTimer = 0f;
        contentIndex = 0;
        // Entries start at the bottom row and move up one row per step.
        lineIndex = lines - 1;
        running = true;
        panelBonusObject.SetActive(true);
    }

    public void ShowImmediate()
    {
        borderAnimator.FinishAnimation();
        // Each entry ends with a newline, matching the row layout the animation produces.
        bonusHeadersText.text = string.Empty;
        foreach(string header in bonusHeaderContentList)
        {
            bonusHeadersText.text += header + "\n";
        }
        bonusValuesText.text = string.Empty;
        foreach(string values in bonusValuesContentList)
        {
            bonusValuesText.text += values + "\n";
        }
        panelBonusObject.SetActive(true);
        StopAnimation();
    }

    public void Hide()
    {
        panelBonusObject.SetActive(false);
        StopAnimation();
    }

    public void ResetObjects()
    {
        bonusHeadersText.text = string.Empty;
        bonusValuesText.text = string.Empty;

        borderAnimator.ResetSprite();
        panelBonusObject.SetActive(false);
    }

    private void StopAnimation()
    {
        borderAnimator.StopAnimation();
        lineTimer = 0f;
        contentIndex = 0;
        lineIndex = lines - 1;
        running = false;
    }

    private void UpdateAnimation()
    {
        switch(animationState)
        {
            case AnimationState.TEXT:
                if(UpdateTextAnimation())
                {
                    running = false;
                    if(OnAnimationFinished != null)
                        OnAnimationFinished();
                }
                break;
        }
    }

    private void BorderAnimationFinished()
    {
        animationState = AnimationState.TEXT;
    }

    /// <summary>
    /// Returns true when the last entry reaches its row, or at once when there are no entries. Each
    /// step redraws all rows: placed entries keep their rows, the moving entry sits at lineIndex,
    /// and the rest are blank. lineIndex then drops by one, and once it passes contentIndex the
    /// entry is settled, the line sound plays and the next entry starts at the bottom.
    /// </summary>
    private bool UpdateTextAnimation()
    {
        if(contentIndex < bonusHeaderContentList.Count)
        {
            lineTimer += Time.deltaTime;
            // The wait per step grows with the entry index: at the default lineDuration of 0.25,
            // the first entry moves every frame, the second every 0.2925 s and the third every
            // 0.585 s.
            if(lineTimer >= lineDuration * contentIndex * 1.17f && contentIndex < bonusHeaderContentList.Count)
            {
                lineTimer = 0f;

                bonusHeadersText.text = string.Empty;
                bonusValuesText.text = string.Empty;

                // Example with 6 lines: entry 0 is drawn at rows 5, 4, 3, 2, 1 and 0, then
                // lineIndex becomes -1 and it settles; entry 1 then passes through rows 5 to 1.
                for(int l = 0; l < lines; l++)
                {
                    if(contentIndex > 0 && l < contentIndex)
                    {
                        bonusHeadersText.text += bonusHeaderContentList[l] + "\n";
                        bonusValuesText.text += bonusValuesContentList[l] + "\n";
                    }
                    else if(l == lineIndex)
                    {
                        bonusHeadersText.text += bonusHeaderContentList[contentIndex] + "\n";
                        bonusValuesText.text += bonusValuesContentList[contentIndex] + "\n";
                    }
                    else
                    {
                        bonusHeadersText.text += "\n";
                        bonusValuesText.text += "\n";
                    }
                }

                lineIndex--;
                if(lineIndex < contentIndex)
                {
                    if(lineFinishedSound != null)
                        MessageSystem.Broadcast("PlaySoundOneShot", lineFinishedSound, 1f);
                    
                    if(contentIndex < bonusHeaderContentList.Count - 1)
                    {
                        contentIndex++;
                        lineIndex = lines - 1;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }
        else
            return true;

        return false;
    }
}

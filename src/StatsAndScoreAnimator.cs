/*
 * Builds a six-row stats panel of headers, values and score bonuses for the finished level and
 * reveals it either at once or as a typewriter animation. Init fills the value and score strings
 * from LevelDataAccess and ScoreCalculation and resets the panel, so it must run before either
 * Show method. ShowAnimated starts the border animation. The text waits in the BORDER state until
 * the border's OnAnimationDone switches it to TEXT. Update then reveals letters until all three
 * columns are complete and OnAnimationFinished fires.
 */
using UnityEngine;
using System;

public class StatsAndScoreAnimator : MonoBehaviour
{
    public GameObject panelStatsObject;
    public tk2dTextMesh statsHeadersText;
    public tk2dTextMesh statsValuesText;
    public tk2dTextMesh statsScoreText;
    public float borderToTextDelay = 0.5f;
    public float letterDuration = 0.1f;
    public SlicedSpriteAnimator borderAnimator;
    public GameObject panelDivider;
    public AudioClip letterSound;
    public AudioClip borderOpenSound;
    public float letterVolume = 1f;
    public float borderVolume = 1f;

    public Action OnAnimationFinished;

    /// <summary>
    /// Six rows; the value and score strings built in Init keep the same row order, so the three
    /// text meshes line up.
    /// </summary>
    private string statsHeaderContent = "Asteroids Destroyed:\nTime Until Impact:\nLost Crew:\nKilled Lifeforms:\nCollected Plotnium:\nArmed Bombs:";
    private string statsValuesContent = "";
    private string statsScoreContent = "";

    private float letterTimer = 0f;
    private float borderToTextTimer = 0f;

    private int headerIndex = 0;
    private int valueIndex = 0;
    private int scoreIndex = 0;

    private bool running = false;

    private enum AnimationStates
    {
        BORDER = 0,
        TEXT,
    }

    private AnimationStates animationState;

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
        statsValuesContent = string.Empty;
        statsValuesContent += CampaignDataAccess.Level;
        statsValuesContent += "\n";
        // Minutes and seconds for the time spent and the level time: 125 and 300 seconds give
        // "02:05 / 05:00".
        statsValuesContent += string.Format("{0:00}:{1:00}", Mathf.Floor(LevelDataAccess.TimeSpentSeconds / 60f), LevelDataAccess.TimeSpentSeconds % 60f) + " / " + string.Format("{0:00}:{1:00}", Mathf.Floor(LevelDataAccess.LevelTimeSeconds / 60f), LevelDataAccess.LevelTimeSeconds % 60f);
        statsValuesContent += "\n";
        // With no deaths this shows "None"; otherwise it shows deaths over deaths plus remaining
        // lives, so 2 deaths with 1 life left reads "2 / 3", and " - SACR." is added after a
        // sacrifice.
        statsValuesContent += (LevelDataAccess.Deaths == 0 ? "None" : (LevelDataAccess.Deaths + " / " + (CampaignDataAccess.Lives + LevelDataAccess.Deaths))) + (LevelDataAccess.Sacrificed ? " - SACR." : string.Empty);
        statsValuesContent += "\n";
        statsValuesContent += LevelDataAccess.KilledEnemiesAmount + " / " + LevelDataAccess.CreatedEnemiesAmount;
        statsValuesContent += "\n";
        statsValuesContent += LevelDataAccess.CollectedPlotnium + " / " + LevelDataAccess.LevelPlotnium;
        statsValuesContent += "\n";
        statsValuesContent += LevelDataAccess.ArmedBombslots + " / " + LevelDataAccess.TotalBombslots;
        statsValuesContent += "\n";

        // The score column lines up with the headers: GEARS sits on the first row and the time
        // bonus on the second. The third row stays blank, then come the enemy, plotnium and bomb
        // bonuses. A bonus that was not earned leaves its row empty.
        statsScoreContent = "GEARS:\n";
        if(LevelDataAccess.Victory && LevelDataAccess.TimeSpentSeconds > 0f)
        {
            statsScoreContent += "+" + ScoreCalculation.ScoreTime;
        }
        statsScoreContent += "\n\n";
        if(LevelDataAccess.KilledEnemiesAmount > 0)
        {
            statsScoreContent += "+" + ScoreCalculation.GetScoreKilledEnemies();
        }
        statsScoreContent += "\n";
        if(LevelDataAccess.CollectedPlotnium > 0)
        {
            statsScoreContent += "+" + ScoreCalculation.ScorePlotnium;
        }
        statsScoreContent += "\n";
        if(LevelDataAccess.ArmedBombslots > 0)
        {
            statsScoreContent += "+" + ScoreCalculation.ScoreBombs;
        }

        ResetObjects();
        StopAnimation();

        animationState = AnimationStates.BORDER;
    }

    public void ShowAnimated()
    {
        // ResetObjects hides the panel, so the panel is shown again at the end, once everything is
        // cleared.
        ResetObjects();
        animationState = AnimationStates.BORDER;
        borderAnimator.StartAnimation();
        if(borderOpenSound != null)
            MessageSystem.Broadcast("PlaySoundOneShot", borderOpenSound, borderVolume);
        letterTimer = 0f;
        borderToTextTimer = 0f;
        headerIndex = 0;
        valueIndex = 0;
        scoreIndex = 0;
        running = true;
        panelStatsObject.SetActive(true);
    }

    public void ShowImmediate()
    {
        // Jumps to the final state: the border is finished, the full texts and divider are shown,
        // and the animation counters are cleared.
        borderAnimator.FinishAnimation();
        panelDivider.SetActive(true);
        statsHeadersText.text = statsHeaderContent;
        statsValuesText.text = statsValuesContent;
        statsScoreText.text = statsScoreContent;
        panelStatsObject.SetActive(true);
        StopAnimation();
    }

    public void Hide()
    {
        panelStatsObject.SetActive(false);
        StopAnimation();
    }

    public void ResetObjects()
    {
        statsHeadersText.text = string.Empty;
        statsValuesText.text = string.Empty;
        statsScoreText.text = string.Empty;

        borderAnimator.ResetSprite();
        panelDivider.SetActive(false);
        panelStatsObject.SetActive(false);
    }

    private void StopAnimation()
    {
        borderAnimator.StopAnimation();
        letterTimer = 0f;
        borderToTextTimer = 0f;
        headerIndex = 0;
        valueIndex = 0;
        scoreIndex = 0;
        running = false;
    }

    private void UpdateAnimation()
    {
        switch(animationState)
        {
            case AnimationStates.TEXT:
                UpdateTextAnimation();
                if(UpdateTextAnimation())
                {
                    running = false;
                    if(OnAnimationFinished != null)
                        OnAnimationFinished();
                }
                break;
        }
    }

    /// <summary>
    /// Wired to the border animator in Start; the divider appears and the text reveal begins only
    /// once the border is done.
    /// </summary>
    private void BorderAnimationFinished()
    {
        panelDivider.SetActive(true);
        animationState = AnimationStates.TEXT;
    }

    /// <summary>
    /// Returns true once every column is fully written. Before that it waits borderToTextDelay,
    /// then adds one character on each letterDuration tick. Within a row the header is typed first,
    /// then the value, then the score. When all three reach a newline or their end, each unfinished
    /// column gets its newline in the same tick, so the next row starts together.
    /// </summary>
    private bool UpdateTextAnimation()
    {
        if(borderToTextTimer < borderToTextDelay)
        {
            borderToTextTimer += Time.deltaTime;
            return false;
        }

        if(headerIndex < statsHeaderContent.Length || valueIndex < statsValuesContent.Length || scoreIndex < statsScoreContent.Length)
        {
            letterTimer += Time.deltaTime;
            if(letterTimer >= letterDuration)
            {
                letterTimer = 0f;
                if(CheckIfShouldRun(statsHeaderContent, headerIndex))
                {
                    statsHeadersText.text += statsHeaderContent[headerIndex];
                    headerIndex++;
                }
                else if(CheckIfShouldRun(statsValuesContent, valueIndex))
                {
                    statsValuesText.text += statsValuesContent[valueIndex];
                    valueIndex++;
                }
                else if(CheckIfShouldRun(statsScoreContent, scoreIndex))
                {
                    statsScoreText.text += statsScoreContent[scoreIndex];
                    scoreIndex++;
                }
                else
                {
                    // Example: row one types "Asteroids Destroyed:", then the level value, then
                    // "GEARS:", and then one tick adds all three newlines.
                    if(headerIndex < statsHeaderContent.Length)
                    {
                        statsHeadersText.text += "\n";
                        headerIndex++;
                    }
                    if(valueIndex < statsValuesContent.Length)
                    {
                        statsValuesText.text += "\n";
                        valueIndex++;
                    }
                    if(scoreIndex < statsScoreContent.Length)
                    {
                        statsScoreText.text += "\n";
                        scoreIndex++;
                    }
                }

                // The letter sound plays on every tick, newline ticks included.
                if(letterSound != null)
                    MessageSystem.Broadcast("PlaySoundOneShot", letterSound, letterVolume);
            }
        }
        else
            return true;

        return false;
    }

    /// <summary>
    /// Returns false at the end of the string or on a newline, which is what holds a column at the
    /// end of its row.
    /// </summary>
    private bool CheckIfShouldRun(string text, int index)
    {
        if(index > text.Length - 1)
            return false;

        if(text[index] == '\n')
            return false;

        return true;
    }
}

/*
 * Runs a faster variant of the sequence mini game with a fixed five-step sequence, in which each
 * press is judged as soon as it happens. Start picks the sequence, hooks the four button handlers
 * and sets every sprite to Idle. Update then flashes the sequence with shrinking gaps, while the
 * handlers check each press through CheckIfCorrect. A wrong press clears tmpVictory and jumps
 * straight to ENDING; otherwise ENDING follows once all five flashes and five presses are done.
 * ENDING picks SUCCESS or FAILURE, each of which blinks the buttons before END closes the sibling
 * BombArmingWindow.
 */
using UnityEngine;

public class BombArmingMiniGame2 : MonoBehaviour
{

    int[] answers;
    int flashCounter = 0;
    int answerCounter = 0;
    float flashTime = 0;
    float flashDelay = 1;
    float flashButtonLitTime = 0;
    MiniGameStates gameState = MiniGameStates.START;
    float resultTime = 0;
    /// <summary>
    /// Half-period of the result blinking in SUCCESS and FAILURE, in seconds.
    /// </summary>
    float resultDelay = 0.1f;
    /// <summary>
    /// Number of full blink cycles left; it drops once per cycle, when the pattern switches back.
    /// </summary>
    int resultCounter = 3;
    bool victory = false;
    /// <summary>
    /// Stays true until CheckIfCorrect sees a wrong press; ENDING reads it to choose SUCCESS or
    /// FAILURE.
    /// </summary>
    bool tmpVictory = true;

    tk2dUIItem uiItem1, uiItem2, uiItem3, uiItem4;
    tk2dSpriteAnimator buttonAnimator1, buttonAnimator2, buttonAnimator3, buttonAnimator4;
    tk2dTextMesh text;

    public bool Victory
    {
        get { return victory; }
    }

    void Start()
    {
        // Five entries, each 1 to 4, because the int overload of Random.Range excludes 5.
        answers = new int[5];
        for (int i = 0; i < answers.Length; i++)
        {
            answers[i] = Random.Range(1, 5);
        }

        uiItem1 = transform.FindChild("Panel/Button1").GetComponent<tk2dUIItem>();
        uiItem1.OnUp += Button1Pressed;
        uiItem2 = transform.FindChild("Panel/Button2").GetComponent<tk2dUIItem>();
        uiItem2.OnUp += Button2Pressed;
        uiItem3 = transform.FindChild("Panel/Button3").GetComponent<tk2dUIItem>();
        uiItem3.OnUp += Button3Pressed;
        uiItem4 = transform.FindChild("Panel/Button4").GetComponent<tk2dUIItem>();
        uiItem4.OnUp += Button4Pressed;

        buttonAnimator1 = transform.FindChild("Panel/Button1/Button1Sprite").GetComponent<tk2dSpriteAnimator>();
        buttonAnimator1.Play("Idle");
        buttonAnimator2 = transform.FindChild("Panel/Button2/Button2Sprite").GetComponent<tk2dSpriteAnimator>();
        buttonAnimator2.Play("Idle");
        buttonAnimator3 = transform.FindChild("Panel/Button3/Button3Sprite").GetComponent<tk2dSpriteAnimator>();
        buttonAnimator3.Play("Idle");
        buttonAnimator4 = transform.FindChild("Panel/Button4/Button4Sprite").GetComponent<tk2dSpriteAnimator>();
        buttonAnimator4.Play("Idle");

        text = transform.FindChild("Panel/BombArmingText").GetComponent<tk2dTextMesh>();

        text.text = "Press the flashing buttons in order!";
    }

    void Update()
    {
        // Number keys 1 to 4 trigger the matching on-screen button through SimulateClick, so
        // keyboard presses run the same handlers as clicks.
        if (Input.GetKeyDown(KeyCode.Alpha1)) //Debug
            uiItem1.SimulateClick();
        if (Input.GetKeyDown(KeyCode.Alpha2))
            uiItem2.SimulateClick();
        if (Input.GetKeyDown(KeyCode.Alpha3))
            uiItem3.SimulateClick();
        if (Input.GetKeyDown(KeyCode.Alpha4))
            uiItem4.SimulateClick();

        switch (gameState)
        {
            case MiniGameStates.START:
                gameState = MiniGameStates.PLAY;
                break;
            case MiniGameStates.PLAY:
                #region Flasher
                if (flashTime > flashDelay)
                {
                    tk2dSpriteAnimator flashTarget = GetAnimatorFromInt(answers[flashCounter]);
                    flashTarget.PlayFrom("Lit", flashButtonLitTime);
                    flashCounter++;
                    flashTime = 0;
                    // Each flash shortens the next gap by 0.08 s and starts the Lit clip 0.045 s
                    // further in: the five flashes wait past 1, 0.92, 0.84, 0.76 and 0.68 s and
                    // start the clip at 0, 0.045, 0.09, 0.135 and 0.18 s.
                    flashDelay -= 0.08f;
                    flashButtonLitTime += 0.045f;
                }
                // Timing stops after the last flash, so answers is never indexed past its end.
                if (flashCounter < answers.Length)
                    flashTime += Time.deltaTime;
                #endregion

                #region Answer Check
                // Normal end of a round with no wrong press; a wrong press reaches ENDING earlier
                // through CheckIfCorrect.
                if (flashCounter >= answers.Length && answerCounter >= answers.Length)
                    gameState = MiniGameStates.ENDING;
                #endregion
                break;
            case MiniGameStates.ENDING:
                if (tmpVictory)
                {
                    victory = true;
                    text.text = "Bomb Armed!!!";
                    gameState = MiniGameStates.SUCCESS;
                }
                else
                {
                    victory = false;
                    text.text = "Thou hast failed!!!";
                    gameState = MiniGameStates.FAILURE;
                }
                break;
            case MiniGameStates.SUCCESS:
                if (resultTime > resultDelay)
                {
                    // Whether button 1's Lit clip is playing decides which half of the pattern
                    // comes next: buttons 1 and 3 lit alternates with buttons 2 and 4 lit, and a
                    // cycle is counted each time 1 and 3 go dark.
                    if (buttonAnimator1.IsPlaying("Lit"))
                    {
                        buttonAnimator1.Play("Idle");
                        buttonAnimator2.Play("Lit");
                        buttonAnimator3.Play("Idle");
                        buttonAnimator4.Play("Lit");
                        resultCounter--;
                    }
                    else
                    {
                        buttonAnimator1.Play("Lit");
                        buttonAnimator2.Play("Idle");
                        buttonAnimator3.Play("Lit");
                        buttonAnimator4.Play("Idle");
                    }
                    resultTime = 0;
                }
                resultTime += Time.deltaTime;

                if (resultCounter <= 0)
                    gameState = MiniGameStates.END;
                break;
            case MiniGameStates.FAILURE:
                if (resultTime > resultDelay)
                {
                    // Same timing as SUCCESS, but all four buttons blink together.
                    if (buttonAnimator1.IsPlaying("Lit"))
                    {
                        buttonAnimator1.Play("Idle");
                        buttonAnimator2.Play("Idle");
                        buttonAnimator3.Play("Idle");
                        buttonAnimator4.Play("Idle");
                        resultCounter--;
                    }
                    else
                    {
                        buttonAnimator1.Play("Lit");
                        buttonAnimator2.Play("Lit");
                        buttonAnimator3.Play("Lit");
                        buttonAnimator4.Play("Lit");
                    }
                    resultTime = 0;
                }
                resultTime += Time.deltaTime;

                if (resultCounter <= 0)
                    gameState = MiniGameStates.END;
                break;
            case MiniGameStates.END:
                // Reached only after resultCounter hits 0 in SUCCESS or FAILURE; CloseWindow is
                // called from each frame spent here.
                GetComponent<BombArmingWindow>().CloseWindow();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Judges the press before showing the Pressed animation, which the handlers play whatever the
    /// game state.
    /// </summary>
    void Button1Pressed()
    {
        CheckIfCorrect(1);
        buttonAnimator1.Play("Pressed");
    }
    void Button2Pressed()
    {
        CheckIfCorrect(2);
        buttonAnimator2.Play("Pressed");
    }
    void Button3Pressed()
    {
        CheckIfCorrect(3);
        buttonAnimator3.Play("Pressed");
    }
    void Button4Pressed()
    {
        CheckIfCorrect(4);
        buttonAnimator4.Play("Pressed");
    }

    /// <summary>
    /// Returns null for any number outside 1 to 4.
    /// </summary>
    tk2dSpriteAnimator GetAnimatorFromInt(int num)
    {
        switch (num)
        {
            case 1:
                return buttonAnimator1;
            case 2:
                return buttonAnimator2;
            case 3:
                return buttonAnimator3;
            case 4:
                return buttonAnimator4;
            default:
                return null;
        }
    }

    /// <summary>
    /// Compares the press with the sequence entry at answerCounter, so presses must follow the
    /// flashed order, and presses after the fifth are ignored. A mismatch ends the round at once,
    /// and answerCounter still advances.
    /// </summary>
    void CheckIfCorrect(int answer)
    {
        if (answerCounter < answers.Length)
        {
            if (answer != answers[answerCounter])
            {
                tmpVictory = false;
                gameState = MiniGameStates.ENDING;
            }
            answerCounter++;
        }
    }
}

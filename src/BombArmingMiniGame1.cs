/*
 * Runs a memory-sequence mini game: a random sequence of 4 to 7 button numbers, each 1 to 4, is
 * flashed one at a time, the player's presses are recorded in order, and the two sequences are
 * compared once both are complete. Start builds the sequence and hooks the four buttons' OnUp
 * handlers, while Update steps a state machine through START, PLAY, ENDING and END. The button
 * handlers only fill the answers array. Update decides when the round ends, shows the result with
 * a countdown and then asks the sibling BombArmingWindow to close; Victory exposes the outcome.
 */
using UnityEngine;

public class BombArmingMiniGame1 : MonoBehaviour
{

    /// <summary>
    /// Target sequence of button numbers 1 to 4; answers holds the player's presses at the same
    /// positions and has the same length.
    /// </summary>
    int[] buttons;
    int[] answers;
    /// <summary>
    /// Next position in buttons to flash, and so also the count of flashes already shown.
    /// </summary>
    int flashCounter = 0;
    int answerCounter = 0;
    float flashTime = 0;
    /// <summary>
    /// Seconds that must pass, strictly more, before each flash, including the first one.
    /// </summary>
    float flashDelay = 1;
    MiniGameStates gameState = MiniGameStates.START;
    float resultTime = 0;
    float resultDelay = 1;
    /// <summary>
    /// Countdown value shown in the result text; END subtracts one per resultDelay and closes the
    /// window at 0.
    /// </summary>
    int resultCounter = 2;
    bool victory = false;

    tk2dSpriteAnimator buttonAnimator1, buttonAnimator2, buttonAnimator3, buttonAnimator4;
    tk2dTextMesh text;

    public bool Victory
    {
        get { return victory; }
    }

    void Start()
    {
        // The int overload of Random.Range excludes its upper bound, so the sequence has 4 to 7
        // entries and each value below is 1 to 4, matching GetAnimatorFromInt.
        buttons = new int[Random.Range(4, 8)];                              //New randomized array of numbers
        answers = new int[buttons.Length];

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i] = Random.Range(1, 5);                                //RNG be assigned here
        }

        tk2dUIItem buttonUI1 = transform.FindChild("Panel/Button1").GetComponent<tk2dUIItem>();
        buttonUI1.OnUp += Button1Pressed;
        tk2dUIItem buttonUI2 = transform.FindChild("Panel/Button2").GetComponent<tk2dUIItem>();
        buttonUI2.OnUp += Button2Pressed;
        tk2dUIItem buttonUI3 = transform.FindChild("Panel/Button3").GetComponent<tk2dUIItem>();
        buttonUI3.OnUp += Button3Pressed;
        tk2dUIItem buttonUI4 = transform.FindChild("Panel/Button4").GetComponent<tk2dUIItem>();
        buttonUI4.OnUp += Button4Pressed;

        buttonAnimator1 = transform.FindChild("Panel/Button1/Button1Sprite").GetComponent<tk2dSpriteAnimator>();
        buttonAnimator2 = transform.FindChild("Panel/Button2/Button2Sprite").GetComponent<tk2dSpriteAnimator>();
        buttonAnimator3 = transform.FindChild("Panel/Button3/Button3Sprite").GetComponent<tk2dSpriteAnimator>();
        buttonAnimator4 = transform.FindChild("Panel/Button4/Button4Sprite").GetComponent<tk2dSpriteAnimator>();

        text = transform.FindChild("Panel/BombArmingText").GetComponent<tk2dTextMesh>();

        text.text = "Press the flashing buttons in order!";
    }

    void Update()
    {
        switch (gameState)
        {
            case MiniGameStates.START:
                gameState = MiniGameStates.PLAY;
                break;
            case MiniGameStates.PLAY:
                #region Flasher
                // flashTime is reset after each flash and only grows while flashes remain, so once
                // flashCounter reaches the end this branch can no longer fire and buttons is never
                // indexed past its last entry.
                if (flashTime > flashDelay)
                {
                    tk2dSpriteAnimator flashTarget = GetAnimatorFromInt(buttons[flashCounter]);
                    flashTarget.Play("Lit");
                    flashCounter++;
                    flashTime = 0;
                }
                if (flashCounter < buttons.Length)
                    flashTime += Time.deltaTime;
                #endregion

                #region Answer Check
                // The round ends only when every flash has been shown and every answer slot is
                // filled; presses made while flashing is still running count toward the answers.
                if (flashCounter >= buttons.Length && answerCounter >= answers.Length)
                    gameState = MiniGameStates.ENDING;
                #endregion
                break;
            case MiniGameStates.ENDING:
                bool tmpVictory = true;

                // One mismatched position makes the whole attempt a failure.
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (buttons[i] != answers[i])
                        tmpVictory = false;
                }

                if (tmpVictory)
                {
                    victory = true;
                    text.text = "Bomb Armed!!!!\nClosing in " + resultCounter + "...";
                }
                else
                {
                    victory = false;
                    text.text = "Thou hast failed!!!\nClosing in " + resultCounter + "...";
                }

                gameState = MiniGameStates.END;

                break;
            case MiniGameStates.END:
                #region Result Timer
                if (resultTime > resultDelay)
                {
                    // The decrement runs before the concatenation, so the new value is appended:
                    // starting from 2, the text reads Closing in 2... and then gains 1... and 0...
                    // about one second apart.
                    text.text += (resultCounter -= 1) + "...";
                    resultTime = 0;
                }
                resultTime += Time.deltaTime;

                // Checked on every END frame, so CloseWindow is called once the appended count has
                // reached 0.
                if (resultCounter == 0)
                    GetComponent<BombArmingWindow>().CloseWindow();
                #endregion
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Records button 1 as the next answer and ignores presses beyond the sequence length; the
    /// other three handlers do the same with their own number.
    /// </summary>
    void Button1Pressed()
    {
        if (answerCounter < answers.Length)
        {
            answers[answerCounter] = 1;
            answerCounter++;
        }
    }
    void Button2Pressed()
    {
        if (answerCounter < answers.Length)
        {
            answers[answerCounter] = 2;
            answerCounter++;
        }
    }
    void Button3Pressed()
    {
        if (answerCounter < answers.Length)
        {
            answers[answerCounter] = 3;
            answerCounter++;
        }
    }
    void Button4Pressed()
    {
        if (answerCounter < answers.Length)
        {
            answers[answerCounter] = 4;
            answerCounter++;
        }
    }

    /// <summary>
    /// Maps a button number 1 to 4 to its sprite animator; any other number gives null.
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
}

/*
 * Runs a reaction mini game in which buttons light one after another at an accelerating pace, and
 * the player must press each lit button in the order it lit before more than five are left
 * pending. StartGame, which is public, resets the round and sets how many flashes to show. Update
 * waits in START, runs UpdateGame during PLAY, blinks the result in END through UpdateEnd, and
 * then settles in IDLE while raising OnVictory or OnFail. Lit buttons are queued in answerBuffer,
 * and CheckIfCorrect removes the oldest one when the right button is pressed. Buttons are numbered
 * 0 to 3 here.
 */
using UnityEngine;
using System.Collections.Generic;

public class BombArmingMiniGame3 : MonoBehaviour
{
    /// <summary>
    /// The player loses as soon as more than this many lit buttons are waiting to be pressed, that
    /// is, at six.
    /// </summary>
    const int bufferLimit = 5;
    /// <summary>
    /// Gap before the first flash, in seconds; each later gap is half of the previous one.
    /// </summary>
    const float maxLitDelay = 0.5f;

    int maxFlashes;
    int flashCounter;

    float litTimer;

    /// <summary>
    /// Indices 0 to 3 of lit buttons not yet pressed, oldest first.
    /// </summary>
    List<int> answerBuffer = new List<int>();

    float litDelay = maxLitDelay;

    bool gameOver = true;
    bool playerWon = false;

    MiniGameStates state = MiniGameStates.START;

    /// <summary>
    /// One timer shared by the wait in START and by each blink step in END; startEndDelay is 1 s
    /// for the start and 0.1 s once the game is over.
    /// </summary>
    float startEndTimer = 0f;
    float startEndDelay = 1f;

    int endingBlinkCounter;
    int endingBlinks = 6;

    bool lightToggle;

    tk2dSpriteAnimator buttonAnimator1, buttonAnimator2, buttonAnimator3, buttonAnimator4;
    tk2dTextMesh text;

    /// <summary>
    /// Raised once the end blinking finishes, depending on playerWon; both are null-checked, so
    /// having no listener is allowed.
    /// </summary>
    public event System.Action OnVictory;
    public event System.Action OnFail;

    void Start()
    {
        buttonAnimator1 = transform.FindChild("Panel/Button1/Button1Sprite").GetComponent<tk2dSpriteAnimator>();
        buttonAnimator2 = transform.FindChild("Panel/Button2/Button2Sprite").GetComponent<tk2dSpriteAnimator>();
        buttonAnimator3 = transform.FindChild("Panel/Button3/Button3Sprite").GetComponent<tk2dSpriteAnimator>();
        buttonAnimator4 = transform.FindChild("Panel/Button4/Button4Sprite").GetComponent<tk2dSpriteAnimator>();

        text = transform.FindChild("Panel/BombArmingText").GetComponent<tk2dTextMesh>();
    }

    void Update()
    {
        switch (state)
        {
            case MiniGameStates.IDLE:
                break;
            case MiniGameStates.START:
                if (startEndTimer < startEndDelay)
                    startEndTimer += Time.deltaTime;
                else
                {
                    startEndTimer = 0;
                    state = MiniGameStates.PLAY;
                }
                break;
            case MiniGameStates.PLAY:
                UpdateGame();
                if (gameOver)
                {
                    startEndDelay = 0.1f;
                    state = MiniGameStates.END;
                }
                break;
            case MiniGameStates.END:
                if (!UpdateEnd())
                {
                    state = MiniGameStates.IDLE;
                    if (playerWon)
                    {
                        if (OnVictory != null)
                            OnVictory();
                    }
                    else
                    {
                        if (OnFail != null)
                            OnFail();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Resets the round and returns to START, so play begins after a one-second wait; flashes is
    /// how many buttons will light.
    /// </summary>
    public void StartGame(int flashes)
    {
        text.text = "Press the flashing buttons!";

        state = MiniGameStates.START;
        maxFlashes = flashes;
        flashCounter = 0;

        litDelay = maxLitDelay;
        litTimer = 0;

        playerWon = false;
        gameOver = false;

        startEndDelay = 1f;

        answerBuffer.Clear();
    }

    void UpdateGame()
    {
        if(flashCounter < maxFlashes)
        {
            if(litTimer < litDelay)
                litTimer += Time.deltaTime;
            else
            {
                litTimer = 0;
                // Halves the delay, so the gaps run 0.5, 0.25, 0.125, 0.0625 s and so on.
                litDelay -= litDelay / 2;

                // Each new light is chosen relative to the most recently queued one, or to index 0
                // when nothing is pending.
                int rng = GetRandomIndex(answerBuffer.Count > 0 ? answerBuffer[answerBuffer.Count - 1] : 0);
                answerBuffer.Add(rng);

                SetLight(rng);

                flashCounter++;
            }
        }

        // Overflow is checked before the win condition, so a buffer of six loses even after the
        // last flash; a win needs every flash shown and nothing pending.
        if (answerBuffer.Count > bufferLimit)
        {
            playerWon = false;
            gameOver = true;
        }
        else if (flashCounter >= maxFlashes && answerBuffer.Count == 0)
        {
            playerWon = true;
            gameOver = true;
        }
    }
    bool UpdateEnd()
    {
        // Returns true while blinking and false once endingBlinkCounter reaches endingBlinks,
        // which tells Update to go to IDLE and raise the result event. Each step waits past
        // startEndDelay and then flips lightToggle.
        if (endingBlinkCounter < endingBlinks)
        {
            if (startEndTimer < startEndDelay)
                startEndTimer += Time.deltaTime;
            else
            {
                endingBlinkCounter++;

                // A win alternates buttons 1 and 3 with buttons 2 and 4, while a loss switches all
                // four on and off together.
                if (lightToggle)
                {
                    lightToggle = false;

                    if (playerWon)
                    {
                        buttonAnimator1.Play("Idle");
                        buttonAnimator2.Play("Lit");
                        buttonAnimator3.Play("Idle");
                        buttonAnimator4.Play("Lit");
                    }
                    else
                    {
                        buttonAnimator1.Play("Lit");
                        buttonAnimator2.Play("Lit");
                        buttonAnimator3.Play("Lit");
                        buttonAnimator4.Play("Lit");
                    }
                }
                else
                {
                    lightToggle = true;

                    if (playerWon)
                    {
                        buttonAnimator1.Play("Lit");
                        buttonAnimator2.Play("Idle");
                        buttonAnimator3.Play("Lit");
                        buttonAnimator4.Play("Idle");
                    }
                    else
                    {
                        buttonAnimator1.Play("Idle");
                        buttonAnimator2.Play("Idle");
                        buttonAnimator3.Play("Idle");
                        buttonAnimator4.Play("Idle");
                    }
                }
            }
        }
        else
            return false;
        return true;
    }

    /// <summary>
    /// Only presses during PLAY count, and the pressed button's sprite returns to Idle after the
    /// check; each handler passes its own 0-based index.
    /// </summary>
    void Button1Pressed()
    {
        if (state == MiniGameStates.PLAY)
        {
            CheckIfCorrect(0);
            buttonAnimator1.Play("Idle");
        }
    }
    void Button2Pressed()
    {
        if (state == MiniGameStates.PLAY)
        {
            CheckIfCorrect(1);
            buttonAnimator2.Play("Idle");
        }
    }
    void Button3Pressed()
    {
        if (state == MiniGameStates.PLAY)
        {
            CheckIfCorrect(2);
            buttonAnimator3.Play("Idle");
        }
    }
    void Button4Pressed()
    {
        if (state == MiniGameStates.PLAY)
        {
            CheckIfCorrect(3);
            buttonAnimator4.Play("Idle");
        }
    }

    /// <summary>
    /// The press must match the oldest pending index. A correct press removes it from the queue,
    /// while a wrong press, or a press with nothing pending, ends the game as a loss.
    /// </summary>
    void CheckIfCorrect(int index)
    {
        if (state == MiniGameStates.PLAY)
        {
            if (answerBuffer.Count > 0)
            {
                if (index == answerBuffer[0])
                    answerBuffer.RemoveAt(0);
                else
                {
                    playerWon = false;
                    gameOver = true;
                }
            }
            else
            {
                playerWon = false;
                gameOver = true;
            }
        }
    }

    int GetRandomIndex(int currentIndex)
    {
        // Random.Range(-3, 3) gives -3 to 2, and a single wrap keeps the sum in 0 to 3: 1 - 3 = -2
        // becomes 2, and 3 + 2 = 5 becomes 1. The next index is one or two steps on with chance
        // 2/6 each, and three steps on or unchanged with 1/6 each.
        currentIndex += Random.Range(-3, 3);
        if (currentIndex >= 4)
            currentIndex -= 4;
        else if (currentIndex < 0)
            currentIndex += 4;

        return currentIndex;
    }

    /// <summary>
    /// Turns every button to Idle first so that only one is lit at a time; an index outside 0 to 3
    /// leaves all of them unlit.
    /// </summary>
    void SetLight(int index)
    {
        buttonAnimator1.Play("Idle");
        buttonAnimator2.Play("Idle");
        buttonAnimator3.Play("Idle");
        buttonAnimator4.Play("Idle");

        switch (index)
        {
            case 0:
                buttonAnimator1.Play("Lit");
                break;
            case 1:
                buttonAnimator2.Play("Lit");
                break;
            case 2:
                buttonAnimator3.Play("Lit");
                break;
            case 3:
                buttonAnimator4.Play("Lit");
                break;
            default:
                break;
        }
    }
}

/*
 * Draws the record button in the top-right corner and turns a held touch in the bottom-right
 * corner into a press on the IosRecordingBehaviour on the same object. Update follows the first
 * touch: while it stays in the touch area with enough pressure, a timer runs, and once it passes
 * delay the recorder's Action fires with a vibration. OnGUI picks the texture from the recording
 * flag, which the static start and stop events set, and from the current mode.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(IosRecordingBehaviour))]
public class IosRecordingUI : MonoBehaviour 
{
    private IosRecordingBehaviour recorder;

    public Texture2D buttonTextureRecording;
    public Texture2D buttonTextureStreaming;
    public Texture2D buttonTextureIdle;
    public Texture2D buttonTextureStreamingIdle;
    private Rect rectImage;
    private Rect rectTouch;

    private bool isRecording = false;
    private Texture2D currentButtonTexture;

    /// <summary>
    /// A fraction of the touch's maximumPossiblePressure; at the default of 1 the touch must reach
    /// full pressure.
    /// </summary>
    public float pressureTreshold = 1f;
    private float rectMaxGrowth = 10f;
    private float timer;
    private float delay = 0.4f;
    private bool buttonPressed;
    private bool pressSuccess;
    private bool pressureOk;

    GUIStyle styleOn;
	GUIStyle styleOff;

    float buttonSize;
    float touchSize;
    float clearanceRight;
    float clearanceTop;

	void Awake()
    {
        recorder = GetComponent<IosRecordingBehaviour>();

        currentButtonTexture = buttonTextureIdle;
        IosRecordingBehaviour.OnStartRecording += StartRecording;
        IosRecordingBehaviour.OnStopRecording += StopRecording;

        if(!Input.touchPressureSupported)
            delay = 0.001f;

		styleOn = new GUIStyle();
		styleOn.normal.background = buttonTextureRecording;
		styleOff = new GUIStyle();
		styleOff.normal.background = buttonTextureIdle;

        // Sizes scale with screen width: on a 1000-pixel-wide screen the button is 44 px, the
        // touch area 57.2 px, the growth 6.16 px and both margins 11 px.
        buttonSize = Screen.width * 0.044f;
        touchSize = buttonSize * 1.3f;
        rectMaxGrowth = buttonSize * 0.14f;
        clearanceRight = buttonSize * 0.25f;
        clearanceTop = buttonSize * 0.25f;

        rectImage = new Rect(Screen.width - buttonSize - clearanceRight, clearanceTop, buttonSize, buttonSize);
        // Touch positions count from the bottom of the screen while GUI rectangles count from the
        // top, so the touch area uses Screen.height to sit in the same corner as the drawn image.
        rectTouch = new Rect(Screen.width - touchSize - clearanceRight, Screen.height - touchSize - clearanceTop, touchSize, touchSize);
	}

    void Update()
    {
        if(Input.touchCount > 0)
        {
            if(rectTouch.Contains(Input.GetTouch(0).position))
            {
                buttonPressed = true;
                if(Input.GetTouch(0).pressure >= pressureTreshold * Input.GetTouch(0).maximumPossiblePressure)
                {
                    pressureOk = true;
                }
                else
                {
                    pressureOk = false;
                }
            }
            else
            {
                buttonPressed = false;
                pressSuccess = false;
                pressureOk = false;
            }
        }
        else
        {
            buttonPressed = false;
            pressSuccess = false;
            pressureOk = false;
        }

        if(pressureOk)
        {
            timer += Time.deltaTime;
            // pressSuccess stops a long hold from firing again; it clears only when the touch
            // leaves the area or lifts.
            if(timer > delay && !pressSuccess)
            {
                pressSuccess = true;
                recorder.Action();
                Handheld.Vibrate();
            }
        }
        else
        {
            timer = 0f;
        }

        if(buttonPressed && !pressSuccess)
        {
            if(Input.GetTouch(0).pressure > 1f)
            {
                // Pressure above 1 grows the image around its centre: with pressure 2 and a growth
                // of 6.16, the rectangle gets 6.16 px wider and taller and shifts 3.08 px up and
                // left.
                float pressureAmount = (Input.GetTouch(0).pressure - 1f) * rectMaxGrowth;
                rectImage = new Rect(Screen.width - buttonSize - clearanceRight - pressureAmount*0.5f, clearanceTop - pressureAmount*0.5f, buttonSize + pressureAmount, buttonSize + pressureAmount);
            }
        }
        else
        {
            rectImage = new Rect(Screen.width - buttonSize - clearanceRight, clearanceTop, buttonSize, buttonSize);
        }
    }

    void OnGUI()
	{
        GUI.DrawTexture(rectImage, isRecording ? IosRecordingBehaviour.StreamingMode ? buttonTextureStreaming : buttonTextureRecording : IosRecordingBehaviour.StreamingMode ? buttonTextureStreamingIdle : buttonTextureIdle);
	}

    void StartRecording()
    {
        isRecording = true;
    }

    void StopRecording()
    {
        isRecording = false;
    }
}

/*
 * Moves a selection between linked MenuNavigatorTrack objects from controller input.
 * HandleControls follows the current track's link in the direction of the ControlState axis, then
 * ignores input until 0.2 seconds of real time pass; menuSelect clicks the track's tk2dUIItem or
 * sends its button message. Highlights are shown only when the Controller setting is 1 or 2,
 * rechecked on settings or controller changes. CurrentPositionChanged and OnButtonPressed let
 * components such as MenuNavigatorSounds react.
 */
using UnityEngine;
using System;

public class MenuNavigator: MonoBehaviour, IInputReceiver {

    public Action<MenuNavigatorTrack> CurrentPositionChanged;
    public Action OnButtonPressed;

    [SerializeField]
    MenuNavigatorTrack currentPosition;

    public MenuNavigatorTrack CurrentPosition {
        get { return currentPosition; }
        set {
            // Assignments are dropped while LockCurrent is set. Otherwise the old track's
            // highlight is turned off before the new one is lit and the change event fires.
            if (LockCurrent) {
                return;
            }
            if (currentPosition != null) {
                SetHighLight(false);
            }
            currentPosition = value;
            SetHighLight(true);
            OnCurrentPositionChanged();
        }
    }

    public bool LockCurrent;

    private bool useTouch;
    private float timer;
    private bool isDelayed;
    private float delay = 0.2f;
    /// <summary>
    /// Real time is unaffected by Time.timeScale, so the repeat delay still expires when timeScale
    /// is zero.
    /// </summary>
    private float lastRealTime;

    void Awake() {
        MessageSystem.AddListener("SettingsChanged", CheckUseTouch);
        MessageSystem.AddListener<int>("ControllerChanged", ControllerChanged);
    }

    void OnEnable() {
        // Resetting here keeps time spent disabled from arriving as one large delta on the first
        // Update.
        lastRealTime = Time.realtimeSinceStartup;
    }

	void Start() {
        CheckUseTouch();
        if (!useTouch && currentPosition != null) {
            SetHighLight(true);
        }      
    }

    void CheckUseTouch() {
        // Controller values 1 and 2 use highlights; any other value counts as touch and hides the
        // current highlight.
        if (SettingsDataAccess.Controller == 1 || SettingsDataAccess.Controller == 2) {
            useTouch = false;
        } else {
            useTouch = true;
        }

        if (currentPosition != null && currentPosition.highLight != null) {
            if (useTouch) {
                currentPosition.highLight.SetActive(false);
            } else {
                currentPosition.highLight.SetActive(true);
            }
        }
    }

    void ControllerChanged(int controller) {
        CheckUseTouch();
    }

    protected void OnCurrentPositionChanged() {
        if (CurrentPositionChanged != null) {
            CurrentPositionChanged(CurrentPosition);
        }
    }
	
	// Update is called once per frame
	void Update () {
        float actualDeltaTime = Time.realtimeSinceStartup - lastRealTime;
        lastRealTime = Time.realtimeSinceStartup;

        // The timer runs only while a move is delayed. At 60 frames per second it clears after
        // about 13 frames, the first time the total exceeds 0.2.
        if (isDelayed) {
            timer += actualDeltaTime;
            if(timer > delay) {
                timer = 0;
                isDelayed = false;
            }
        }
    }

    public void HandleControls(ControlState controls) {
        // Each direction is checked separately, so a diagonal can move vertically and then
        // sideways in one call. The delay starts even when a move is refused. menuSelect is held
        // back by the delay but does not start it, and it still fires OnButtonPressed when the
        // tk2dUIItem is disabled.
        if (!isDelayed) {
            if (controls.axis.y > 0) {
                AttemptPositionChange(currentPosition.UP);
                isDelayed = true;
            }

            if (controls.axis.y < 0) {
                AttemptPositionChange(currentPosition.DOWN);
                isDelayed = true;
            }

            if (controls.axis.x < 0) {
                AttemptPositionChange(currentPosition.LEFT);
                isDelayed = true;
            }

            if (controls.axis.x > 0) {
                AttemptPositionChange(currentPosition.RIGHT);
                isDelayed = true;
            }

            if (controls.menuSelect) {
                if (currentPosition.uiItem != null) {
                    if (currentPosition.uiItem.enabled) {
                        currentPosition.uiItem.SimulateClick();
                    }
                } else {
                    currentPosition.SendButtonMessage();
                }

                if (OnButtonPressed != null) {
                    OnButtonPressed();
                }
            }
        }
    }

    public void SetControlFocus(System.Action changeMethod) {
        // No need to do anything here. It's a navigator and it moves around the level.
    }

    void SetHighLight(bool boolean) {
        if (!useTouch && currentPosition.highLight != null) {
            currentPosition.highLight.SetActive(boolean);
        }
    }

    void AttemptPositionChange(MenuNavigatorTrack track) {
        // Targets that are null or whose GameObject is inactive are ignored. ExitTrack runs on the
        // old track, and EnterTrack runs after the property setter has moved the highlight.
        if (track != null && track.gameObject.activeSelf) {
            if (CurrentPosition != null) {
                CurrentPosition.ExitTrack();           
            }

            CurrentPosition = track;
            CurrentPosition.EnterTrack();
        }
    }

    public void SetCurrentPosition(MenuNavigatorTrack newPos, bool useHighlight, bool useEvent) {

        if (LockCurrent) {
            return;
        }

        // Unlike the property, this lets the caller skip highlight handling and the change event;
        // with useHighlight false, the old highlight is left as it was.
        if (useHighlight) {

            if (currentPosition != null) {
                SetHighLight(false);
            }
            currentPosition = newPos;

            SetHighLight(true);
        } else {
            currentPosition = newPos;
        }
        if (useEvent) {
            OnCurrentPositionChanged();
        }
    }


    public static void CreateLinksFor2DGrid(MenuNavigatorTrack[] gridElements, int elementsOnARow, 
        MenuNavigatorTrack topExitElement, MenuNavigatorTrack leftExitElement,
        MenuNavigatorTrack rightExtiElement, MenuNavigatorTrack downExtiElement) {

        // Elements are in row order. LEFT and RIGHT chain neighbours across row ends, and vertical
        // links move by a whole row. With 5 elements and 3 per row, element 2 links RIGHT to 3 and
        // DOWN to downExtiElement, because index 5 is past the end; element 1 links UP to
        // topExitElement.
        for (int i = 0; i < gridElements.Length; i++) {
            if (i <= 0) {
                gridElements[i].LEFT = leftExitElement;
            } else {
                gridElements[i].LEFT = gridElements[i - 1];
            }

            if (i < gridElements.Length - 1) {
                gridElements[i].RIGHT = gridElements[i + 1];
            }

            int downwardsIndex = (i + (elementsOnARow));
            int upwardsIndex = (i - (elementsOnARow));

            if (upwardsIndex < 0) {
                gridElements[i].UP = topExitElement;
            } else {
                gridElements[i].UP = gridElements[upwardsIndex];
            }

            if (downwardsIndex < gridElements.Length) {
                gridElements[i].DOWN = gridElements[downwardsIndex];
            } else {
                gridElements[i].DOWN = downExtiElement;
            }
        }
    }
}

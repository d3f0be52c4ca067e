using UnityEngine;

// A class made for unifying mouse and touch states into one
public static class MouseAndTouchInput {

    public enum PointerUsed { Mouse, TouchScreen, GamePad };
    static public PointerUsed pointerUsed = PointerUsed.Mouse;

    // Actual values after going through a frame update.
    static Vector3 _lastKnownCursorPosition; // the final position of the mouse/touch
    static bool _mouseOrTouchPressed;   // true frame by frame if down
    static bool _mouseOrTouchDown;      // true only on frame pushed down
    static bool _mouseOrTouchUp;        // true only on frame pushed up
    static bool _doubleTap; // true if the mouse has been released twice within the timelimit

    static float _cursorSpeed; // the cursor has a speed! - related to distance from cursor to center
    static float _oldSpeed = 0; // the cursor has direction
    static bool _accelerating;
    static bool _decelerating;

    //support for one time updates per frame
    static int frameCount = -1;

    // Data for the variables
    static float lastInputEndTime = -1000;
    static int mouseButtonToBeUsed = 0;

    static Vector3 virtualCurosrPosition = Vector3.zero; // virtual cursor side by side with rest of the variables
    static string gamePadBtnName = "AttackEject";
    static float virtualCursorSpeed = 500;

    static public float doubleTapTimeLimit = 0.3f;

    // House all public accessors to set off update once per frame
    #region PublicAccessors

    static public bool Up {
        get {
            UpdateInfo();
            return _mouseOrTouchUp;
        }
    }

    static public bool Down {
        get {
            UpdateInfo();
            return _mouseOrTouchDown;
        }
    }

    static public bool Pressed {
        get {
            UpdateInfo();
            return _mouseOrTouchPressed;
        }
    }

    static public Vector3 Position {
        get {
            UpdateInfo();
            return _lastKnownCursorPosition;
        }
    }

    static public bool DoubleTap {
        get {
            UpdateInfo();
            return _doubleTap;
        }
    }

    static public float CursorSpeed {
        get {
            UpdateInfo();
            return _cursorSpeed;
        }
    }

    static public bool Accelerating {
        get {
            UpdateInfo();
            return _accelerating;
        }
    }

     static public bool Decelerating {
        get {
            UpdateInfo();
            return _decelerating;
        }
    }

    static public PointerUsed PointerType {
        get {
            return pointerUsed;
        }
    }

    #endregion

    // All the "behind the scenes" data calculations
    #region BehindTheScenes

    static void UpdateInfo() {

        // Allow update once per frame only
        if (Time.frameCount == frameCount) {
            // Every accessor calls this, so checking the frame count stops a second read in the
            // same frame from clearing the one-frame Down and Up flags.
            return;
        }

        frameCount = Time.frameCount;

        // Check for input device
        if (Input.touchCount > 0) {
            pointerUsed = PointerUsed.TouchScreen;
        } else if (Input.GetMouseButton(mouseButtonToBeUsed)) {
            pointerUsed = PointerUsed.Mouse;
        } else if (Input.GetButtonDown(gamePadBtnName)) {
            pointerUsed = PointerUsed.GamePad;
        } else {
        }

        // Initialize booleans and call input retrieval
        switch (pointerUsed) {
            case PointerUsed.TouchScreen:
                UseTouch();
                break;
            case PointerUsed.Mouse:

                UseMouse();
                // Touch does not go through this, so CursorSpeed and the acceleration flags do not
                // update under touch.
                CalculateCursorVariables(Input.mousePosition);
                break;
            case PointerUsed.GamePad:

                UseGamePad();

                CalculateCursorVariables(virtualCurosrPosition);
                break;
        }

        // Handle universal updates
        CheckForDoubleClick();
    }

    // Takes the last known cursor and sets up values accordingly
    static void CalculateCursorVariables(Vector3 cursorPosition) {

        // Pixels per second. Example: a 10 px move at a deltaTime of 0.02 s gives 500.
        _cursorSpeed = Vector3.Distance(cursorPosition, _lastKnownCursorPosition) / Time.deltaTime; // distance run from here to there devided by seconds it takes to move

        _accelerating = (_cursorSpeed > _oldSpeed);
        _decelerating = (_oldSpeed > _cursorSpeed);
        _oldSpeed = _cursorSpeed;

        _lastKnownCursorPosition = cursorPosition;
    }

    // A unified call for the double click
    static void CheckForDoubleClick() {

        _doubleTap = false; // start of no double tap

        if (_mouseOrTouchUp) { // can you double tap if you arent done tapping once?
            // A double tap is a release that comes within doubleTapTimeLimit (0.3 s) of the
            // previous release, on any device.
            if (Time.time - lastInputEndTime < doubleTapTimeLimit) {
                _doubleTap = true;
            }
            lastInputEndTime = Time.time;
        }
    }

    // Input catch for the mouse
    static void UseMouse() {

        _mouseOrTouchPressed = Input.GetMouseButton(mouseButtonToBeUsed);
        _mouseOrTouchDown = Input.GetMouseButtonDown(mouseButtonToBeUsed);
        _mouseOrTouchUp = Input.GetMouseButtonUp(mouseButtonToBeUsed);

    }

    // same ...
    static void UseTouch() {

        // Tracks only the first touch. Down and Up are raised from the change in Pressed between
        // frames, because touch does not report edge events here.
        _mouseOrTouchDown = false;
        _mouseOrTouchUp = false;

        if (Input.touchCount > 0) { // is the touch in use
            _mouseOrTouchUp = false;
            _lastKnownCursorPosition = Input.GetTouch(0).position;

            if (!_mouseOrTouchPressed) {
                _mouseOrTouchDown = true;
            }
            _mouseOrTouchPressed = true;
        } else {

            if (_mouseOrTouchPressed) {
                _mouseOrTouchUp = true;
            }

            _mouseOrTouchPressed = false;
        }
    }

    // input catch for the gamepad - returns a virtual cursor position
    static void UseGamePad() {

        float horizontalMotion = Input.GetAxisRaw("Horizontal") * virtualCursorSpeed * Time.deltaTime;
        float verticalMotion = Input.GetAxisRaw("Vertical") * virtualCursorSpeed * Time.deltaTime;

        // Kept inside the screen in pixels. Example: at 500 px/s and 60 fps, a full stick push
        // moves it about 8.3 px per frame.
        virtualCurosrPosition = new Vector3(Mathf.Clamp(virtualCurosrPosition.x + horizontalMotion, 0, Screen.width), Mathf.Clamp(virtualCurosrPosition.y + verticalMotion, 0, Screen.height), 0);

        _mouseOrTouchDown = Input.GetButtonDown(gamePadBtnName);
        _mouseOrTouchUp = Input.GetButtonUp(gamePadBtnName);
        _mouseOrTouchPressed = Input.GetButton(gamePadBtnName);
    }

    /// <summary>
    /// Note that the virtual cursor starts at the screen corner (0,0) until one of these is called.
    /// </summary>
    static public void CenterVirtualCursor() { // sets the virtual cursor in the center - must be called in every screen i use by using active
        virtualCurosrPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
    }

    static public void VirtualCurosrCenterUp() {
        virtualCurosrPosition = new Vector3(Screen.width / 2f, Screen.height - Screen.height/10f, 0);
    }

    #endregion
}

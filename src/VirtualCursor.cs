/*
 * Draws an animated software cursor with IMGUI and tracks its screen position and press state.
 * When SettingsDataAccess.Controller is not 2, OnGUI copies position, press and double tap from
 * MouseAndTouchInput. When it is 2, HandleControls moves the cursor by the controller axis, and
 * OnGUI reads press and double tap from the last ControlState. HandleControls also turns the
 * attack button into a one-call Down edge, can simulate a tk2d click under the cursor, and raises
 * OnExitCursor on Action2 or Escape. Cursor frames step toward the pressed or released frame, and
 * a double tap plays its own sequence once.
 */
using UnityEngine;
using System;

public class VirtualCursor : MonoBehaviour, IInputReceiver{
    public float cursorSize = 100.0f;
   
    /// <summary>
    /// Moves one step per frame interval toward the last cursor frame while pressed and back toward
    /// 0 when released.
    /// </summary>
    private int animationIndex = 0;
    private int dobuleAnimationIndex = 0;
    
    public float timeForSingleCursorFrame = 0.05f;
    private float animationStartTime = 0f;
    
    private bool runningDoubleTapAnimation = false;
   
    public Texture[] cursorFrames;
    public Texture[] doubleTapFrames;
   
    public Vector2 curosrOffset;
    public Vector2 doubleCursorOffset;
   
    public float x;
    public float y;
    public Texture currentCursorFrame;
   
    private Vector2 offset;
    public bool simulateClicTk2d = false;
    public Camera uiCamera;
   
    public bool useScreenRestrictions = false;
    //Movement
    public float curosrSpeed = 10.0f;

    public ControlState controlState = new ControlState();
    //Mouse state
    private Vector3 cursorPosition = Vector3.zero;

    private bool cursorPressedFlag = false;
    private bool doubleTapFlag = false;
    private bool cursorDownFlag = false;
    /// <summary>
    /// Set once the attack button is seen released, so Down fires only once per press.
    /// </summary>
    private bool clickRaisedFlag = true;

    public event Action OnExitCursor;

    void OnEnable()
    {
        // Screen coordinates grow upward, so the cursor starts centered horizontally, 10 pixels
        // below the top.
        cursorPosition = new Vector3(Screen.width/2f, Screen.height-10f, 0);
    }

    public Vector3 CursorPosition {
        get {
            return cursorPosition;
        }
    }

    public bool Pressed {
        get {
            return cursorPressedFlag;
        }
    }
    
   
    public bool Down {
        get {
            return cursorDownFlag;
        }
    }
    
    public bool DoubleTap {
        get {
            return doubleTapFlag;
        }
    }
   
    void OnGUI()
    {
        // In mode 2 the position is left to HandleControls; any other mode overwrites it from
        // pointer input on every GUI event.
        if (SettingsDataAccess.Controller != 2) {

            cursorPosition = MouseAndTouchInput.Position;
            doubleTapFlag = MouseAndTouchInput.DoubleTap;
            cursorPressedFlag = MouseAndTouchInput.Pressed;

        } else {

            if (controlState != null) {
                doubleTapFlag = controlState.buttonJumpThrottle;
                cursorPressedFlag = controlState.buttonAttackEject;
            }
        }
		if (useScreenRestrictions) {
			cursorPosition.x = Mathf.Clamp(cursorPosition.x, 0, Screen.width);
			cursorPosition.y = Mathf.Clamp(cursorPosition.y, 0, Screen.height);
		}
		
        x = cursorPosition.x;
        y = cursorPosition.y;
        
        if(doubleTapFlag && !runningDoubleTapAnimation)
        {
            runningDoubleTapAnimation = true;
            animationStartTime = Time.time;
        }
        
        if(runningDoubleTapAnimation){
            currentCursorFrame = GetRightAnimationFrameForDouble();
            offset = doubleCursorOffset;
        }else{
            currentCursorFrame = GetRightAnimationFrame();
            offset = curosrOffset;
        }
       
        // GUI rects use a top-left origin, so y is flipped: y 100 on a 1080-high screen draws at
        // 980 plus the offset.
        Rect rect = new Rect(cursorPosition.x+offset.x , Screen.height-cursorPosition.y+offset.y, cursorSize, cursorSize);
       
        DrawCursor(rect, currentCursorFrame);
    }
   
    private void DrawCursor(Rect rect,Texture frame)
    {
        GUI.DrawTexture(rect, frame);
    }
   
    Texture GetRightAnimationFrameForDouble()
    {
        if(TimeForNextFrame())
        {    
            dobuleAnimationIndex++;
           
            // Past the last double-tap frame the sequence ends and both indices reset; with 4
            // frames, index 4 still shows frame 3 once.
            if(dobuleAnimationIndex>=doubleTapFrames.Length){
                runningDoubleTapAnimation = false;
                dobuleAnimationIndex = 0;
                animationIndex = 0;
               
                return doubleTapFrames[doubleTapFrames.Length-1];
            }
        }
       
        return doubleTapFrames[dobuleAnimationIndex];
    }
   
    Texture GetRightAnimationFrame(){
        int modifier = 0;
       
        if(cursorPressedFlag && animationIndex<(cursorFrames.Length-1))
            modifier = 1;
        else if(!cursorPressedFlag && animationIndex>0)
            modifier = -1;
       
        if(TimeForNextFrame())
            animationIndex+=modifier;
       
        return cursorFrames[animationIndex];
    }
   
    bool TimeForNextFrame()
    {
        // Both sequences share this timer, and a true result restarts it.
        if(Time.time-animationStartTime>timeForSingleCursorFrame)
        {
            animationStartTime = Time.time;
            return true;
        }
        return false;
    }

    public void SimulateClicktk2d()
    {
        if(uiCamera)
        {
            // Clicks only the first tk2dUIItem among the colliders returned along the ray.
            Ray rayNow = uiCamera.ScreenPointToRay (cursorPosition);
            RaycastHit[] hits = Physics.RaycastAll (rayNow);
            
            foreach (RaycastHit hit in hits) {
                tk2dUIItem btn = hit.transform.GetComponent<tk2dUIItem>();
                
                if(btn)
                {
                    btn.SimulateClick();
                    break;
                }
            }
        }
    }

    private void ExitCursor()
    {
        if (OnExitCursor != null) {
            OnExitCursor();
        }
    }

    #region IInputReceiver implementation

    public void HandleControls (ControlState controlState)
    {

        this.controlState = controlState;

        // Down is true only on the call where attack changes from released to pressed.
        cursorDownFlag = false;

        if (controlState.buttonAttackEject && clickRaisedFlag) {
           
            cursorDownFlag = true;
            clickRaisedFlag = false; 
                
            if(simulateClicTk2d)
                SimulateClicktk2d();

        } else if (!controlState.buttonAttackEject) {

            clickRaisedFlag = true;
        }

        // Exiting returns before the axis movement, so the cursor does not move on that call.
        if (controlState.Action2 || Input.GetKey(KeyCode.Escape)) {
			ExitCursor();
			return;
		}

        if(SettingsDataAccess.Controller == 2)
        {
            // E.g. axis (1, 0), speed 10 and a 0.02 s frame move the cursor 0.2 pixels right.
            Vector3 pseudomMovment = new Vector3(controlState.axis.x, controlState.axis.y, 0f) * Time.deltaTime * curosrSpeed;
            cursorPosition += pseudomMovment;
        }
    }

    public void SetControlFocus (Action changeMethod)
    {

    }

    #endregion
}

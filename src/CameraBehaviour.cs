/*
 * Moves, rotates and zooms a tk2dCamera each physics step, and can play a scripted move-and-zoom
 * animation that temporarily takes over those modes. Other objects drive it mainly through
 * MessageSystem listeners registered in Awake, which change the target, the modes or the smoothing
 * rates. FixedUpdate runs the steps in order: UpdatePan, which calls CalcPosition, then
 * UpdateRotation and UpdateZoom2, then any eased damping, rotation-speed or pixels-per-meter
 * changes, and finally the Shaker offset. Starting an animation saves the current modes into
 * CameraMoveAndZoomAnimation, and EndCameraAnimation restores them when the move curve has
 * finished.
 */
using UnityEngine;


[System.Serializable]
public class CameraMoveAndZoomAnimation {
    public float startZoomFactor;
    public float targetZoomFactor;

    public Vector3 startMovingPosition;
    public Vector3 targetMovingPosition;

    public TimedAnimationCurve moveAnimation;
    public TimedAnimationCurve zoomAnimation;

    /// <summary>
    /// The three end modes are written only through Initialize and read back by EndCameraAnimation;
    /// a chained StartCameraAnimation carries them forward so that the modes from before the first
    /// animation come back.
    /// </summary>
    [HideInInspector]
    public CameraPositionModes poisitonModeAtEnd;
    [HideInInspector]
    public CamTransitionModes transitionModeAtEnd;
    [HideInInspector]
    public CameraZoomModes camZoomModeAtEnd;

    

    public void Initialize(Vector3 startMovingPosition, Vector3 targetMovingPosition, float startZoomFactor, float targetZoomFactor, CameraPositionModes poisitonModeAtEnd, CamTransitionModes transitionModeAtEnd, CameraZoomModes camZoomModeAtEnd) {
        this.startMovingPosition = startMovingPosition;
        this.targetMovingPosition = targetMovingPosition;

        this.startZoomFactor = startZoomFactor;
        this.targetZoomFactor = targetZoomFactor;

        this.poisitonModeAtEnd = poisitonModeAtEnd;
        this.transitionModeAtEnd = transitionModeAtEnd;
        this.camZoomModeAtEnd = camZoomModeAtEnd;
    }

    public void StartAnimation() {
        moveAnimation.Initialize();
        zoomAnimation.Initialize();
    }

    /// <summary>
    /// The curve value is the lerp parameter, and Mathf.Lerp clamps it to 0..1. For example, a
    /// value of 0.5 between (0,0) and (10,4) gives (5,2). Z stays 0, but CalcPosition copies only x
    /// and y, so the camera keeps its own depth.
    /// </summary>
    public Vector3 GetCurrentPosition() {
        Vector3 result = new Vector3();
        float time = moveAnimation.EvaluateCurve();

        result.x = Mathf.Lerp(startMovingPosition.x, targetMovingPosition.x, time);
        result.y = Mathf.Lerp(startMovingPosition.y, targetMovingPosition.y, time);

        return result;
    }

    public float GetCurrentZoomValue() {
        return Mathf.Lerp(startZoomFactor, targetZoomFactor, zoomAnimation.EvaluateCurve());
    }

    /// <summary>
    /// Only the move curve decides the end, so the zoom curve stops being applied as soon as the
    /// movement finishes.
    /// </summary>
    public bool HasEnded() {
        return moveAnimation.EndReached(0f);
    }

}

public class CameraBehaviour : MonoBehaviour {

    //switch between following bodies and static positions
    public CameraPositionModes cameraPositionMode;
    public CameraZoomModes zoomMode = CameraZoomModes.HEIGHT;
    public CamTransitionModes zoomTransitionMode = CamTransitionModes.SMOOTH;

    //the speed of the zoom
    public float zoomSpeed = 1.5f;
    
    public GameObject target;		//the moving target
    public GameObject rotationTarget = null;		//the adjusting pin

    //the speed of the rotation towards target
    public float rotationSpeed = 100.0f;

    public Vector2 panBounds = Vector2.zero;     //the boundary in which the camera can move (not used)
    
    /// <summary>
    /// The position CalcPosition last produced; each step starts from this value instead of
    /// transform.position, so the look-ahead and shake offsets added after CalcPosition do not
    /// build up from step to step.
    /// </summary>
    private Vector3 previousPositionFixedUpdate = Vector3.zero;


    public CamTransitionModes positionMode = CamTransitionModes.SMOOTH;
    public float positionDamping = 5f;
    public float transformSpeed = 1f;
    /// <summary>
    /// Fraction of the LINEAR path covered per second, equal to transformSpeed divided by the
    /// distance; it is set by the TargetPosition setter.
    /// </summary>
    private float transformUnit = 1f;
    private Vector3 targetPosition;

    //zoom boundaries
    private float maxZoom = 1.25f;
    /// <summary>
    /// Lower clamp for height-based zoom and the centre of the space-dust window; it can be changed
    /// through the SetMinZoom message.
    /// </summary>
    private float minZoom = 0.25f;
    private float maxZoomAltitude = 8;

    /// <summary>
    /// The latest direction input, set by UpdateControls and the D-pad handlers, and read only by
    /// CalcLookAhead.
    /// </summary>
    private Vector2 controlAxis = Vector2.zero;
    private float aheadStep = 1.5f;
    public float aheadOffset = 0.1f;
    public Vector3 aheadPosition = Vector3.zero;
    private bool lookingRight = true;
    

    public CameraMoveAndZoomAnimation cameraAnimation;
    private bool animationRunning = false;
    
    //the camera handle
    private tk2dCamera cameraHandle;
    /// <summary>
    /// Desired zoom factor; in SMOOTH mode the camera's ZoomFactor moves toward it gradually,
    /// otherwise it is applied directly.
    /// </summary>
    private float zoom;
    public float zoomTime;
    /// <summary>
    /// A positive value overrides zoom in SMOOTH transitions; zero or a negative value turns the
    /// override off.
    /// </summary>
    public float fixedZoom;

    /// <summary>
    /// Progress of the LINEAR transition on each axis; it keeps growing past 1, and
    /// Mathf.SmoothStep clamps it.
    /// </summary>
    private float lerpPositionX;
    private float lerpPositionY;
    private float previousZoom;
    private float zoomFrom;
    private float zoomTimer;

    
    private Vector3 startPosition;

    private Shaker shaker;

    private Vector2 panFrom;
    private float panTimer;

    private ParticleSystem spaceDustParticles;


    /// <summary>
    /// Each flag keeps its Update* easing method running in FixedUpdate until the value is within
    /// that method's threshold of its target.
    /// </summary>
    private bool alteringDamping = false;
    private bool alteringRotation = false;
    private bool alteringPixelsPM = false;

    private float targetPositionDamping = 5f;
    private float targetRotationSpeed = 100f;

    private float dampingUpdateSpeed = 1f;

    private float targetPixelsPM = 128f;

    /// <summary>
    /// IMMEDIATE writes the value to the camera at once, SMOOTH only stores it for UpdateZoom2 to
    /// ease toward, and in any other transition mode the assigned value is discarded.
    /// </summary>
    public float Zoom {
        get {
            return zoom;
        }
        set {
            switch(zoomTransitionMode) {
                case CamTransitionModes.IMMEDIATE:
                    zoom = value;
                    cameraHandle.ZoomFactor = zoom;
                    break;
                case CamTransitionModes.SMOOTH:
                    zoom = value;
                    break;
            }
        }
    }

    /// <summary>
    /// The current modes (or, while an animation runs, its saved end modes) are saved into the
    /// animation first, then overwritten with ANIMATED;
    /// swapping these steps would restore ANIMATED at the end and the camera would never leave it.
    /// </summary>
    public void StartCameraAnimation(Vector3 target, float targetZoomFactor) {

        // The animation starts from the camera's current position and zoom factor, so it begins
        // without a jump.
        cameraAnimation.Initialize(transform.position, target, cameraHandle.ZoomFactor, targetZoomFactor,
            animationRunning ? cameraAnimation.poisitonModeAtEnd : cameraPositionMode,
            animationRunning ? cameraAnimation.transitionModeAtEnd : positionMode,
            animationRunning ? cameraAnimation.camZoomModeAtEnd : zoomMode);
        cameraAnimation.StartAnimation();

        animationRunning = true;

        // With all three modes set to ANIMATED, UpdatePan reaches the ANIMATED branch of
        // CalcPosition and UpdateZoom2 reads the zoom from the animation.
        cameraPositionMode = CameraPositionModes.ANIMATED;
        zoomMode = CameraZoomModes.ANIMATED;
        positionMode = CamTransitionModes.ANIMATED;
    }

    /// <summary>
    /// Called from CalcPosition once HasEnded is true; it puts back the modes saved in Initialize.
    /// </summary>
    public void EndCameraAnimation() {

        cameraPositionMode = cameraAnimation.poisitonModeAtEnd;
        positionMode = cameraAnimation.transitionModeAtEnd;
        zoomMode = cameraAnimation.camZoomModeAtEnd;

        animationRunning = false;
    }

    /// <summary>
    /// Setting a target restarts the LINEAR transition from the current position. For example, a
    /// distance of 10 with transformSpeed 1 gives transformUnit 0.1, so the move takes 10 seconds.
    /// A distance of 0 makes transformUnit infinite, and SmoothStep then lands on the target in the
    /// first step.
    /// </summary>
    public Vector3 TargetPosition {
        get {
            return targetPosition;
        }
        set {
            targetPosition = value;

            float dist = (targetPosition - transform.position).magnitude;
            transformUnit = dist / transformSpeed;
            transformUnit = 1 / transformUnit;

            startPosition = transform.position;
            lerpPositionX = 0;
            lerpPositionY = 0;
        }
    }

    /// <summary>
    /// Besides subscribing to the messages, Awake caches the tk2dCamera and the Shaker;
    /// FixedUpdate, the Zoom setter and the shake handlers dereference both without null checks.
    /// </summary>
    void Awake() {
        MessageSystem.AddListener("PlayerReleased", new Callback(PlayerReleased));	//a message that fires when the player is released from the star
        MessageSystem.AddListener("PlayerCatched", new Callback(PlayerCatched));	//dito when player is catched by a star
        MessageSystem.AddListener("StartEarthApproach", new Callback(StartEarthApproach));

        MessageSystem.AddListener<ShakeEffect>("ShakeCamera", new Callback<ShakeEffect>(ShakeCamera));

        MessageSystem.AddListener<GameObject, float>("SetCameraTarget", new Callback<GameObject, float>(SetCameraTarget));
        MessageSystem.AddListener<GameObject, float, float>("SetCameraTargetSmooth", new Callback<GameObject, float, float>(SetCameraTargetSmooth));
        MessageSystem.AddListener<CamTransitionModes, CameraZoomModes>("SetCameraZoomMode", new Callback<CamTransitionModes, CameraZoomModes>(SetCameraZoomMode));
        MessageSystem.AddListener<float, float>("SetCameraZoom", new Callback<float, float>(SetCameraZoom));

        MessageSystem.AddListener<bool>("SetCameraShakerPause", new Callback<bool>(SetCameraShakerPause));

        MessageSystem.AddListener<float>("SetMinZoom", new Callback<float>(SetMinZoom));

        MessageSystem.AddListener<float>("SetRotationSpeedSmooth", new Callback<float>(SetRotationSpeedSmooth));

        MessageSystem.AddListener<float>("SetPixelsPerMeterSmooth", new Callback<float>(SetPixelsPerMeterSmooth));



        cameraHandle = gameObject.GetComponent<tk2dCamera>();
        shaker = gameObject.GetComponent<Shaker>();
    }

    void Start() {
        zoomTimer = zoomTime;

        // Seeding the stored position makes the first SMOOTH step start from the scene position
        // instead of the origin.
        previousPositionFixedUpdate = transform.position;

        startPosition = transform.position;

        // If there is no child named SpaceDustParticles, FindChild returns null and this line
        // throws.
        spaceDustParticles = transform.FindChild("SpaceDustParticles").GetComponent<ParticleSystem>();
    }

    void Update() {
        SpawnSpaceDust();    
    }

    void LateUpdate() {
    }

    /// <summary>
    /// The shake offset is added last, after CalcPosition has stored the unshaken position, so the
    /// shake only moves this frame's transform and never feeds into the next step.
    /// </summary>
    void FixedUpdate() {
        UpdatePan();
        UpdateRotation();
        UpdateZoom2();

        if (alteringDamping) {
            UpdateDamping();
        }

        if (alteringRotation) {
            UpdateRotationSpeed();
        }

        if (alteringPixelsPM) {
            UpdatePixelsPerMeter();
        }
        
        transform.position += shaker.DeltaPosition;
    }

    /// <summary>
    /// The z value always comes from the stored previous position, so only x and y follow the
    /// target.
    /// </summary>
    void CalcPosition(Vector3 target) {
        Vector3 newPosition = new Vector3(target.x, target.y, target.z);

        //manipulate x of position
        Vector3 cameraPosition = Vector3.zero;
        cameraPosition = previousPositionFixedUpdate;

        switch (positionMode) {
            case CamTransitionModes.SMOOTH:
                // The value moves a fixed share of the remaining gap each step. For example,
                // damping 5 with a 0.02 s step gives 0.1, so 10% of the distance is closed per
                // step.
                cameraPosition.x = Mathf.Lerp(cameraPosition.x, newPosition.x, positionDamping * Time.fixedDeltaTime);
                cameraPosition.y = Mathf.Lerp(cameraPosition.y, newPosition.y, positionDamping * Time.fixedDeltaTime);
                break;
            case CamTransitionModes.LINEAR:
                // SmoothStep eases in and out between startPosition and the target, and clamps
                // once the accumulated progress passes 1.
                cameraPosition.x = Mathf.SmoothStep(startPosition.x, newPosition.x, lerpPositionX += transformUnit * Time.fixedDeltaTime);
                cameraPosition.y = Mathf.SmoothStep(startPosition.y, newPosition.y, lerpPositionY += transformUnit * Time.fixedDeltaTime);
                break;
            case CamTransitionModes.IMMEDIATE:
                cameraPosition = newPosition;
                break;
            // In this mode the target argument is ignored and the animation alone supplies x and
            // y.
            case CamTransitionModes.ANIMATED:
                Vector3 animationPosition = cameraAnimation.GetCurrentPosition();
                cameraPosition.x = animationPosition.x;
                cameraPosition.y = animationPosition.y;
                if (cameraAnimation.HasEnded()) {
                    EndCameraAnimation();
                }
                break;
        }
        transform.position = cameraPosition;
        previousPositionFixedUpdate = cameraPosition;
    }

    /// <summary>
    /// When rotationTarget is set, the camera turns toward an angle whose "up" points away from
    /// that object; a camera centred on that object is reset to no rotation.
    /// </summary>
    void UpdateRotation() {

        if (rotationTarget != null) {

            if (target == rotationTarget) {
                transform.rotation = Quaternion.identity;
                return;
            }

            Vector3 diff = Vector3.zero;
            diff = gameObject.transform.position - rotationTarget.transform.position;
            // atan2 gives the angle of the camera relative to the pin; subtracting 90 makes a
            // camera straight above the pin, diff (0,5), give 90 - 90 = 0, which means no tilt.
            float angle = (180 / Mathf.PI * Mathf.Atan2(diff.y, diff.x)) - 90;

            float currentAngle = transform.eulerAngles.z;


            // LerpAngle takes the shorter way around 360 degrees and clamps t to 1. Inside
            // FixedUpdate, Time.deltaTime is the fixed step, so 100 * 0.02 = 2 reaches the angle
            // in one step, and only speeds below 50 at that step rate turn gradually.
            currentAngle = Mathf.LerpAngle(currentAngle, angle, rotationSpeed * Time.deltaTime);

            transform.rotation = Quaternion.Euler(new Vector3(0, 0, currentAngle));
        }
    }
    

    /// <summary>
    /// Chooses the zoom, then applies the transition to the camera's ZoomFactor.
    /// </summary>
    void UpdateZoom2() {

        if ((cameraPositionMode == CameraPositionModes.FOLLOW || cameraPositionMode == CameraPositionModes.LOOKAHEAD) && zoomMode == CameraZoomModes.HEIGHT) {

            if (target != null && target != rotationTarget) {
                RaycastHit hit;
                // Only colliders on layer 12 are hit by the altitude ray.
                int layermask = (1 << 12);

                Vector3 heading;
                // Without a pin the ray is cast straight down, maxZoomAltitude long; with a pin it
                // is cast from the target toward the pin, as long as the camera-to-pin vector.
                if (rotationTarget == null) {
                    heading = new Vector3(0, -maxZoomAltitude, 0);
                } else {
                    heading = new Vector3(rotationTarget.transform.position.x - transform.position.x, rotationTarget.transform.position.y - transform.position.y);
                }

                if (Physics.Raycast(target.transform.position, heading, out hit, heading.magnitude, layermask)) {
                    Vector3 diff = new Vector3(target.transform.position.x - hit.point.x, target.transform.position.y - hit.point.y, 0);

                    float distance = diff.magnitude;


                    // The closer the hit, the larger the zoom. With a distance of 4,
                    // maxZoomAltitude 8, maxZoom 1.25 and minZoom 0.25, the result is 0.5 * 1.0 =
                    // 0.5; a distance of 6 gives 0.25, and anything further is clamped to minZoom.
                    zoom = (1 - (distance / maxZoomAltitude)) * (maxZoom - minZoom);
                    if (zoom < minZoom) {
                        zoom = minZoom;
                    }
                } else {
                    zoom = minZoom;
                }

            }
        } else if(zoomMode == CameraZoomModes.ANIMATED) {
            // The transition block below still runs after this value is written.
            cameraHandle.ZoomFactor = cameraAnimation.GetCurrentZoomValue();
        }

        if (zoomTransitionMode == CamTransitionModes.SMOOTH) {            

            if(fixedZoom > 0) {
                zoom = fixedZoom;
            }

            // Each step closes zoomSpeed * step of the gap; 1.5 * 0.02 gives 3%.
            cameraHandle.ZoomFactor = Mathf.Lerp(cameraHandle.ZoomFactor, zoom, zoomSpeed * Time.fixedDeltaTime);

        } else {
            cameraHandle.ZoomFactor = zoom;
        }
    }

    /// <summary>
    /// This is a timed alternative to UpdateZoom2: every change of zoom restarts a Lerp from the
    /// current factor that lasts zoomTime seconds.
    /// </summary>
    void UpdateZoom() {
        switch (zoomTransitionMode) {
            case CamTransitionModes.IMMEDIATE:
                previousZoom = zoom;
                zoomTimer = 0f;
                zoomFrom = zoom;

                cameraHandle.ZoomFactor = zoom;
                break;
            case CamTransitionModes.SMOOTH:
                if (zoom != previousZoom) {
                    previousZoom = zoom;
                    zoomTimer = 0f;
                    zoomFrom = cameraHandle.ZoomFactor;
                    
                } else if (zoomTimer < zoomTime) {
                    zoomTimer += Time.deltaTime;

                    if (zoomTimer > zoomTime) {
                        zoomTimer = zoomTime;
                    }

                    cameraHandle.ZoomFactor = Mathf.Lerp(zoomFrom, zoom, zoomTimer / zoomTime);
                }
                break;
        }
        
    }

    void UpdatePan() {

        switch (cameraPositionMode) {
            case CameraPositionModes.FOLLOW:
                if (target != null) {
                    CalcPosition(target.transform.position);
                }
                break;
            // The look-ahead offset is added after CalcPosition has stored the position, so it is
            // not fed into the next step's smoothing.
            case CameraPositionModes.LOOKAHEAD:
                if (target != null) {
                    CalcPosition(target.transform.position);
                    transform.position += CalcLookAhead();
                }
                break;
            case CameraPositionModes.STATIONARY:
                CalcPosition(targetPosition);
                break;
            // targetPosition is passed, but the ANIMATED transition mode set alongside this makes
            // CalcPosition use the animation instead.
            case CameraPositionModes.ANIMATED:
                CalcPosition(targetPosition);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// This is an exponential approach: each step removes step * dampingUpdateSpeed of the gap. For
    /// example, going from 5 to 1 at speed 1 with a 0.02 s step moves 0.08 in the first step;
    /// within 0.1 of the target it snaps and stops.
    /// </summary>
    void UpdateDamping() {

        if (Mathf.Abs(positionDamping - targetPositionDamping) > 0.1f) {
            positionDamping -= (positionDamping - targetPositionDamping) * Time.deltaTime * dampingUpdateSpeed;
        } else {
            positionDamping = targetPositionDamping;
            alteringDamping = false;
        }

    }

    /// <summary>
    /// This uses the same approach as UpdateDamping, but with a fixed rate of 0.2 per second.
    /// </summary>
    void UpdateRotationSpeed() {
        if (Mathf.Abs(rotationSpeed - targetRotationSpeed) > 0.1f) {
            rotationSpeed -= (rotationSpeed - targetRotationSpeed) * Time.deltaTime * 0.2f;
        } else {
            rotationSpeed = targetRotationSpeed;
            alteringRotation = false;
        }
    }

    /// <summary>
    /// This uses the same approach, with a rate of 0.3 and a snap threshold of 0.03 pixels per
    /// meter.
    /// </summary>
    void UpdatePixelsPerMeter() {
        if (Mathf.Abs(cameraHandle.CameraSettings.orthographicPixelsPerMeter - targetPixelsPM) > 0.03) {
            cameraHandle.CameraSettings.orthographicPixelsPerMeter -= (cameraHandle.CameraSettings.orthographicPixelsPerMeter - targetPixelsPM) * Time.deltaTime * 0.3f;
        } else {
            cameraHandle.CameraSettings.orthographicPixelsPerMeter = targetPixelsPM;
            alteringPixelsPM = false;
        }
    }

    void UpdateControls(Vector2 controlAxis) {
        this.controlAxis = controlAxis;
    }

    /// <summary>
    /// Returns an offset in the camera's own right and up axes, so it turns with the camera, and
    /// each part eases toward plus or minus aheadOffset.
    /// </summary>
    Vector3 CalcLookAhead() {

        // The horizontal direction is latched: with no x input, the last direction pressed is
        // kept.
        if (controlAxis.x > 0) {
            lookingRight = true;
        }

        if (controlAxis.x < 0) {
            lookingRight = false;
        }
        
        if(lookingRight) {
            aheadPosition.x = Mathf.Lerp(aheadPosition.x, aheadOffset, aheadStep * Time.deltaTime);
        } else {
            aheadPosition.x = Mathf.Lerp(aheadPosition.x, -aheadOffset, aheadStep * Time.deltaTime);
        }

        // Vertical input between -0.1 and 0.1 counts as none, and the offset eases back to 0.
        if(controlAxis.y < 0.1f && controlAxis.y > -0.1f) {
            aheadPosition.y = Mathf.Lerp(aheadPosition.y, 0, aheadStep * Time.deltaTime);
        } else if(controlAxis.y > 0) {
            aheadPosition.y = Mathf.Lerp(aheadPosition.y, aheadOffset, aheadStep * Time.deltaTime);
        } else {
            aheadPosition.y = Mathf.Lerp(aheadPosition.y, -aheadOffset, aheadStep * Time.deltaTime);
        }

        Vector3 lookAheadPosition = transform.right * aheadPosition.x + transform.up * aheadPosition.y;

        return lookAheadPosition;
    }

    void SpawnSpaceDust() {

        // Dust is emitted only while the zoom factor lies within 0.05 of minZoom and no animation
        // is running; with minZoom 0.25 that is between 0.2 and 0.3, both ends excluded.
        if ((cameraHandle.ZoomFactor > minZoom-0.05f) && (cameraHandle.ZoomFactor < minZoom+0.05f) && !animationRunning) {
            spaceDustParticles.enableEmission = true;
        } else {
            spaceDustParticles.enableEmission = false;
        }
    }

    void OnDPadUpPressed() {
        controlAxis.y = 1;
    }

    void OnDPadDownPressed() {
        controlAxis.y = -1;
    }

    void OnDPadLeftPressed() {
        controlAxis.x = -1;
    }

    void OnDPadRightPressed() {
        controlAxis.x = 1;
    }

    /// <summary>
    /// Each release handler clears the axis only if it still points its own way; holding left, then
    /// pressing and releasing right, leaves the x axis at 0 rather than -1, while pressing right
    /// and then releasing left keeps 1.
    /// </summary>
    void OnDPadUpReleased() {
        if (controlAxis.y > 0) {
            controlAxis.y = 0;
        }
    }
    void OnDPadDownReleased() {
        if (controlAxis.y < 0) {
            controlAxis.y = 0;
        }
    }
    void OnDPadLeftReleased() {
        if (controlAxis.x < 0) {
            controlAxis.x = 0;
        }
    }
    void OnDPadRightReleased() {
        if (controlAxis.x > 0) {
            controlAxis.x = 0;
        }
    }
	
	//callback that fires when the player is released from a star
	void PlayerReleased() {
	}
	
	//callback that fires when the player is catched by a star
	void PlayerCatched() {
	}

    /// <summary>
    /// The arguments are a maximum intensity of 0.5 and speed-up, constant and slow-down phases of
    /// 120, 60 and 30 seconds.
    /// </summary>
    void StartEarthApproach() {
        shaker.AddShakeEffect(new ShakeEffect(0.5f, 120, 60, 30));
    }

    void ShakeCamera(ShakeEffect shakeEffect) {
        shaker.AddShakeEffect(shakeEffect);
    }

    /// <summary>
    /// A null object is ignored; otherwise the damping changes at once and the camera switches to
    /// following.
    /// </summary>
    void SetCameraTarget(GameObject go, float cameraSpeed) {
        if (go != null) {
            target = go;
            positionDamping = cameraSpeed;
            cameraPositionMode = CameraPositionModes.FOLLOW;
        }
    }

    /// <summary>
    /// Unlike SetCameraTarget, this accepts null and keeps the current position mode, while the
    /// damping eases toward the new value.
    /// </summary>
    void SetCameraTargetSmooth(GameObject go, float positionDamping, float dampingUpdateSpeed) {
        target = go;
        alteringDamping = true;
        targetPositionDamping = positionDamping;
        this.dampingUpdateSpeed = dampingUpdateSpeed;
    }

    void SetRotationSpeedSmooth(float newSpeed) {
        alteringRotation = true;
        targetRotationSpeed = newSpeed;
    }

    void SetPixelsPerMeterSmooth(float targetValue) {
        targetPixelsPM = targetValue;
        alteringPixelsPM = true;
    }

    /// <summary>
    /// This also moves the space-dust window, which is centred on minZoom.
    /// </summary>
    void SetMinZoom(float newVal) {
        minZoom = newVal;
    }

    void SetCameraZoomMode(CamTransitionModes zoomTransitionMode, CameraZoomModes zoomMode) {
        this.zoomTransitionMode = zoomTransitionMode;
        this.zoomMode = zoomMode;
    }

    /// <summary>
    /// The zoom is assigned through the Zoom property, so IMMEDIATE mode applies it at once. In
    /// FOLLOW or LOOKAHEAD with HEIGHT zoom, UpdateZoom2 overwrites it on the next step.
    /// </summary>
    void SetCameraZoom(float zoom, float zoomSpeed) {
        Zoom = zoom;
        this.zoomSpeed = zoomSpeed;
    }

    /// <summary>
    /// Pausing stops the Shaker from advancing its effect timers.
    /// </summary>
    void SetCameraShakerPause(bool pause) {
        shaker.IsPaused = pause;
    }
}

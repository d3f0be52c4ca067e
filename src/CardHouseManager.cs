using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarmeVik.CardDataBaseStructure;

/// <summary>
/// Class that controlls behaviours of the card building scene. Manages the Animations for the wizard, card house reset, destruction mode and gravity and stuff like that..
/// </summary>
public class CardHouseManager : MonoBehaviour {
	public MenuNavigatorTrack controllerPresetMenuTrackNav;
	public MenuNavigatorTrack touchPresetMenuTrackNav;
	public MenuNavigator menuNavigator;
	public InputManager inputManager;


	[Header("Gravity settings")]
	public float gravityMultiplyer;
	private bool gravityOn = true;
	public tk2dSprite GravityButtonSprite;


	[Header("Wizard animations")]
	public GameObject wizard;
	public GameObject wizard3D;
	CardWizardAnimationBehaviour wizardAnimations;
	public bool Use3DWizard;
	public GameObject ThreeDPlane;



	[Header("Card House building")]
	public CardHouseBehaviour cardHouseBehaviour;
	public float BuildTriggerDelay = 10f;
	float TimeOfLastAction; //used to check for automatic building


	[Header("Card House Destruction")]
	public CardHouseDestructionBehaviour cardHouseDestructionBehaviour;
	public float safeTimeBeforeDestructionEnabled = 2.5f;
	private bool canDestroy;

	public AudioClip gravityOnSound;
	public AudioClip gravityOffSound;
	public AudioClip tapSound;
	public AudioSource swooshSoundSource;


	bool sceneStarted;



	/// <summary>
	/// Inizialize variables and check for automatic respawn of cardhouse when idle.
	/// </summary>
	void Start () {
		SelectWizard();
		// Input during the first seconds cannot destroy the house while the scene settles.
		Invoke("ActivateDestroying", safeTimeBeforeDestructionEnabled);
		TimeOfLastAction = Time.time;
		StartCoroutine(CheckForAutomaticBuilding());

		sceneStarted = true;

		//Input setup
		if (menuNavigator != null) {
			if (SettingsDataAccess.IsAndroidTv()){
				menuNavigator.CurrentPosition = controllerPresetMenuTrackNav;
			} else {
				menuNavigator.CurrentPosition = touchPresetMenuTrackNav;
			}
			inputManager.InputReceiver = menuNavigator;
		} else {
			Debug.LogError("MenuNavigator object not found");
		}

	}


	void OnEnable() {
		MessageSystem.Broadcast<FadeCallback>("UnfadeFromBlack", null);

		// OnEnable also runs before Start on first load, when wizardAnimations is still unset. The
		// guard limits this to later re-enables.
		if(sceneStarted) {
			// Restarting the idle loop clears any leftover coroutines and gives only one
			// auto-build check.
			StopAllCoroutines();
			StartCoroutine(CheckForAutomaticBuilding());

			cardHouseBehaviour.ResetCardHousePositions();
			wizardAnimations.ChangeToIdle();
		}
	}
	

	/// <summary>
	/// Inizialize so that tavels accidently dont desriy house.
	/// </summary>
	void ActivateDestroying () {
		canDestroy = true;
	}


	/// <summary>
	/// Switches between mouse + touchscreen destruction, and acceptingVirtualCursor on device control var.
	/// </summary>
	void Update () {
		if(inDestructionMode) UpdateDestructionWithVirtualCursor();
		else UpdateDestructionWithMouseOrTouch();

		// Escape leaves the scene only outside destruction mode.
		if(Input.GetKeyDown("escape") && !inDestructionMode) {
			OnExitToMenu();
		}
	}


	/// <summary>
	/// Handels teleporting finger booth in virtual cursor and touchscreen(or mouse).
	/// </summary>
	private void FingerDown() {
		wizardAnimations.StandStill();
		// The house is released to normal physics before the finger can touch it.
		cardHouseBehaviour.ResetCardDrag();
		cardHouseDestructionBehaviour.TeleportIvisibleFinger();
		if (tapSound) {
			MessageSystem.Broadcast ("PlaySound", tapSound, 0.3f, 1f);
		}
	}


	private void FingerUp() {
		cardHouseDestructionBehaviour.TurnOffInvisibleFinger();
	}


	//device control var
	private VirtualCursor virtualCursor;


	void UpdateDestructionWithVirtualCursor() {
		//get Stash virutal cursor obj from last scene
		if(!virtualCurosrObject) return;
		VirtualCursor virtualCursor = virtualCurosrObject.GetComponent<VirtualCursor>();


		//finger down
		if(canDestroy && virtualCursor.Down) {
			FingerDown();
		}

		//finger up
		else if(!virtualCursor.Pressed) {
			FingerUp();
		}


		//finger pressed down
		if(virtualCursor.Pressed){
			TimeOfLastAction = Time.time;
			cardHouseDestructionBehaviour.MoveInvisibleFinger();
		}

		//double tap explosion
		if(virtualCursor.DoubleTap){
			TimeOfLastAction = Time.time;
			CheckIfExplodes();
		}
	}


	void UpdateDestructionWithMouseOrTouch() {
		//finger down
		if(canDestroy && MouseAndTouchInput.Down) {
			FingerDown();	
		}
		//finger up
		else if(MouseAndTouchInput.Up) {
		FingerUp();
		}

		//double tap explosion
		if(MouseAndTouchInput.DoubleTap && canDestroy) {
			CheckIfExplodes();
		} 


		//finger pressed down, possibly not reachable in virtual cursor mode
		if(MouseAndTouchInput.Pressed) {
			TimeOfLastAction = Time.time;
			cardHouseDestructionBehaviour.MoveInvisibleFinger();

			if(swooshSoundSource) {
				if(MouseAndTouchInput.Accelerating) {
					// Volume follows cursor speed while speeding up and fades slowly while
					// slowing. It fades three times faster when speed is steady.
					swooshSoundSource.volume =  MouseAndTouchInput.CursorSpeed;
				}
				else if(MouseAndTouchInput.Decelerating) {
					swooshSoundSource.volume -= Time.deltaTime/3;
				}
				else {
					swooshSoundSource.volume -= Time.deltaTime;
				}
				// Pitch scales with speed, so a speed of 850 plays at normal pitch.
				swooshSoundSource.pitch =MouseAndTouchInput.CursorSpeed/850f;
			}
		}

		else if(swooshSoundSource) {
			 swooshSoundSource.volume = 0;
		}
	}
	private void CheckIfExplodes () {
		if(inDestructionMode) {
			cardHouseDestructionBehaviour.ExplodeOnPlane(virtualCurosrObject.GetComponent<VirtualCursor>().CursorPosition);

		} else {
			cardHouseDestructionBehaviour.ExplodeOnPlane(MouseAndTouchInput.Position);
		}
	}


	/// <summary>
	/// Resets the card house with animation.
	/// </summary>
	public void OnResetCardHouse() {
		cardHouseBehaviour.BuildCardHouseWithAnimation();
		wizardAnimations.DoMagic();
	}



	/* Back buttons and navigation */
	public void OnExitToMenu() {
		SceneLoader.LoadScene("menu");
	}



	public void OnGoToCardCollection() {
		MessageSystem.Broadcast<bool>("ChangeSceneToCardCollection", true);
	}


	/// <summary>When you press "+" buton in second scene.</summary>
	private void LoadCardCollectionScene() {
		MessageSystem.Broadcast<bool>("ChangeSceneToCardCollection", true);
	}


	/// <summary>
	/// To trigger when pushing gravity button
	/// </summary>
	public void OnGravityToggle() {
		gravityOn = !gravityOn;
		SetGravity(gravityOn);

		
		if(gravityOn) {
			GravityButtonSprite.spriteId = 3;
			MessageSystem.Broadcast ("PlaySound", gravityOnSound, 1f, 1f);
		}
		else {
			GravityButtonSprite.spriteId = 4;
			MessageSystem.Broadcast ("PlaySound", gravityOffSound, 1f, 1f);
		}
	}


	/// <summary>
	/// Turns off Destrucdtion mode.
	/// </summary>
	public void DisableDestructionMode() {
		if(inDestructionMode) {
			inDestructionMode = false;

			//hide instructions
			MouseAndTouchInput.VirtualCurosrCenterUp();
			virtualCurosrObject.SetActive(false);
			buttonSetToHideWhenDestroying.SetActive(true);
			// Restores the input receiver saved when destruction mode started.
			menuNavigator.GetComponent<InputManager>().InputReceiver = inputRecieverToStash;
			instructionTextForDestruction.SetActive(false);

			virtualCurosrObject.GetComponent<VirtualCursor>().OnExitCursor -= DisableDestructionMode;


			Invoke("ActivateMfiHomeDelayed", 1f);
		}
	}


	private void ActivateMfiHomeDelayed () {
	}


	public GameObject virtualCurosrObject;
	public GameObject instructionTextForDestruction;
	public GameObject buttonSetToHideWhenDestroying;
	IInputReceiver inputRecieverToStash;

	bool inDestructionMode;


	/// <summary>
	/// Turns on Destrucdtion mode.
	/// </summary>
	public void ActivateDestructionMode() {
		if(!inDestructionMode) {
			inDestructionMode = true;

			//show instructions
			MouseAndTouchInput.VirtualCurosrCenterUp();
			virtualCurosrObject.SetActive(true);
			buttonSetToHideWhenDestroying.SetActive(false);
			instructionTextForDestruction.SetActive(true);
			// The current receiver is saved so DisableDestructionMode can hand input back.
			inputRecieverToStash = menuNavigator.GetComponent<InputManager>().InputReceiver;
			menuNavigator.GetComponent<InputManager>().InputReceiver = virtualCurosrObject.GetComponent<IInputReceiver>();
			virtualCurosrObject.GetComponent<VirtualCursor>().OnExitCursor += DisableDestructionMode;
		}
	}


	/// <summary>
	/// Unity is bugging if I try to activate this diractly from button
	/// </summary>
	public void OnPokeButtonPressed() {
		Invoke("ActivateDestructionMode", 0.1f);
	}


	private void SetGravity(bool value) {
		if(value) Physics.gravity = new Vector3(0, -9.81f * gravityMultiplyer, 0);
		else Physics.gravity = new Vector3(0,0,0);

		gravityOn = value;
	}


	private IEnumerator CheckForAutomaticBuilding() {
		// Runs only while more than one card is owned and checks once a second.
		while(GameDataAccess.CardAmount > 1) {
			yield return new WaitForSeconds(1f);

			float timeSinceLAstAction = Time.time - TimeOfLastAction;


			// Rebuilds only after BuildTriggerDelay seconds without input and only when the house
			// has been knocked down.
			if(timeSinceLAstAction > BuildTriggerDelay && !cardHouseBehaviour.CheckIfHouseIsIntact(2)) {
				OnResetCardHouse();
			}
		}
	}


	void SelectWizard() {
		if(Use3DWizard) {
			wizard.SetActive(false);
			wizard3D.SetActive(true);
			wizardAnimations = wizard3D.GetComponentInChildren<CardWizardAnimationBehaviour>();
			ThreeDPlane.GetComponent<MeshRenderer>().enabled = true;
		}
		else {
			wizard.SetActive(true);
			wizard3D.SetActive(false);
			wizardAnimations = wizard.GetComponentInChildren<CardWizardAnimationBehaviour>();
			ThreeDPlane.GetComponent<MeshRenderer>().enabled = false;
		}
	}
}

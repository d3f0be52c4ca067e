/*
 * Runs the bomb-arming minigame window, which asks the player to repeat a sequence of lit buttons.
 * Awake picks the touch or keypad panel from SettingsDataAccess.Controller, parents it under this
 * object and hooks the window and cover move transitions; Start finds the buttons and hands
 * presses to a SpeedTest component. A session runs as a chain of callbacks: StartMiniGame unhides
 * the window, MiniGameUnHidden hides the cover, and MiniGameCoverOpen starts SpeedTest.
 * MiniGameResult later closes the cover, and MiniGameCoverClosed then hides the window. bombSlot
 * is the shared session flag: non-null while a slot is being armed, cleared when the player leaves
 * or a result arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombArmingWindow : MonoBehaviour, IInputReceiver
{
	public GameObject bombSlot;
	
	private MoveTransition moveTransition;
	
	private MoveTransition coverMoveTransition;
	
	private SpeedTest speedTestMiniGame;
	
	/// <summary>
	/// The animators and UI items below are assigned only in ControllerChanged, so they point at
	/// either the plain buttons or the pad buttons, whichever set is active.
	/// </summary>
	private tk2dSpriteAnimator buttonAnimator0;
	private tk2dSpriteAnimator buttonAnimator1;
	private tk2dSpriteAnimator buttonAnimator2;
	private tk2dSpriteAnimator buttonAnimator3;
	
	private tk2dUIItem uiItem0;
	private tk2dUIItem uiItem1;
	private tk2dUIItem uiItem2;
	private tk2dUIItem uiItem3;
	
	public float beginingDelay = 0.4f;
	/// <summary>
	/// minPresses and maxPresses set the password length in MiniGameCoverOpen; maxBuffer,
	/// difficulty and minDifficulty are passed unchanged to SpeedTest.InitializeGame.
	/// </summary>
	public int minPresses = 5;
	public int maxPresses = 10;
	public int maxBuffer = 5;
	public float minDifficulty = 0.2f;
	/// <summary>
	/// Overwritten by the BrodcastDifficulty message, so an inspector value only lasts until the
	/// level broadcasts its own.
	/// </summary>
	public float difficulty = 0f;
	
	public bool isTestMode = false;
	
	private tk2dTextMesh windowText;
	private tk2dSprite startImage;
	private tk2dSprite displayImage;
	private tk2dSprite displayImageText;
	string displayText = "Password";
	
	public AudioClip button1Sound;
	public AudioClip button2Sound;
	public AudioClip button3Sound;
	public AudioClip button4Sound;
	public AudioClip startSound;
	public AudioClip successSound;
	public AudioClip failureSound;
	
	private GameObject button1;
	private GameObject button2;
	private GameObject button3;
	private GameObject button4;
	
	private GameObject button1Pad;
	private GameObject button2Pad;
	private GameObject button3Pad;
	private GameObject button4Pad;

	private void Awake()
	{
		MessageSystem.AddListener<GameObject, GameObject>("StartBombArming", new Callback<GameObject, GameObject>(StartMiniGame));
		MessageSystem.AddListener("PlayerLeftBombSlot", new Callback(OnPlayerLeftBombSlot));
		MessageSystem.AddListener<int>("ControllerChanged", new Callback<int>(ControllerChanged));
		MessageSystem.AddListener<float>("BrodcastDifficulty", new Callback<float>(OnBrodcastDifficulty));

		GameObject panel = null;
		// Controller 0 loads the touch panel; every other value loads the keypad panel, which is
		// the only one that has the ButtonNPad children Start looks up.
		if(SettingsDataAccess.Controller == 0)
		{
			panel = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/GUI/Game/MinigamePanels/PanelTouch"));
		}
		else
		{
			panel = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/GUI/Game/MinigamePanels/PanelKeyPad"));
		}
		// Folow the hierarchy of the Minigame panel prefab for this to work.

		panel.name = "Panel";
		// The prefab's own position is kept as an offset from this window, which works because it
		// is applied before reparenting.
		panel.transform.position += transform.position;
		panel.transform.parent = transform;
		moveTransition = transform.GetComponent<MoveTransition>();
		moveTransition.OnUnHidden += MiniGameUnHidden;
		moveTransition.OnHidden += MiniGameHidden;
		// The cover's transitions are inverted on purpose: the cover hiding means it has slid open
		// and the game can start, and the cover unhiding means it has closed and the whole window
		// can slide away.
		coverMoveTransition = transform.FindChild("Panel/BombArmingCover").GetComponent<MoveTransition>();
		coverMoveTransition.OnHidden += MiniGameCoverOpen;
		coverMoveTransition.OnUnHidden += MiniGameCoverClosed;
	}

	private void Start()
	{
		// SpeedTest is added at runtime, so it exists only after Start; the button handlers and
		// HandleControls read it and must not run earlier.
		speedTestMiniGame = gameObject.AddComponent<SpeedTest>();
		
		button1 = transform.FindChild("Panel/Button1").gameObject;
		button2 = transform.FindChild("Panel/Button2").gameObject;
		button3 = transform.FindChild("Panel/Button3").gameObject;
		button4 = transform.FindChild("Panel/Button4").gameObject;
		
		// Presses fire on release (OnUp), and both the plain and the pad buttons use the same
		// handlers, so either set drives the same game.
		transform.FindChild("Panel/Button1").GetComponent<tk2dUIItem>().OnUp += Button0Pressed;
		transform.FindChild("Panel/Button2").GetComponent<tk2dUIItem>().OnUp += Button1Pressed;
		transform.FindChild("Panel/Button3").GetComponent<tk2dUIItem>().OnUp += Button2Pressed;
		transform.FindChild("Panel/Button4").GetComponent<tk2dUIItem>().OnUp += Button3Pressed;

		if(SettingsDataAccess.Controller != 0)
		{
			button1Pad = transform.FindChild("Panel/Button1Pad").gameObject;
			button2Pad = transform.FindChild("Panel/Button2Pad").gameObject;
			button3Pad = transform.FindChild("Panel/Button3Pad").gameObject;
			button4Pad = transform.FindChild("Panel/Button4Pad").gameObject;
			
			transform.FindChild("Panel/Button1Pad").GetComponent<tk2dUIItem>().OnUp += Button0Pressed;
			transform.FindChild("Panel/Button2Pad").GetComponent<tk2dUIItem>().OnUp += Button1Pressed;
			transform.FindChild("Panel/Button3Pad").GetComponent<tk2dUIItem>().OnUp += Button2Pressed;
			transform.FindChild("Panel/Button4Pad").GetComponent<tk2dUIItem>().OnUp += Button3Pressed;
		}

		// Must run after the button fields above are filled, because it reads them to choose the
		// active uiItem and animator fields.
		ControllerChanged(SettingsDataAccess.Controller);

		// Unlike the other lookups, this searches the whole scene instead of this object's
		// children, and the close button is optional.
		GameObject closeButton = GameObject.Find("Panel/CloseButton");
		if(closeButton != null)
		{
			closeButton.GetComponent<tk2dUIItem>().OnUp += OnPlayerLeftBombSlot;
		}

		windowText = transform.FindChild("Panel/PasswordText").GetComponent<tk2dTextMesh>();
		windowText.gameObject.SetActive(false);
		startImage = transform.FindChild("Panel/StartImage").GetComponent<tk2dSprite>();

		displayImage = transform.FindChild("Panel/DisplayImage").GetComponent<tk2dSprite>();
		displayImage.gameObject.SetActive(false);
		displayImageText = transform.FindChild("Panel/DisplayText").GetComponent<tk2dSprite>();
		displayImageText.gameObject.SetActive(false);
	}

	private void OnBrodcastDifficulty(float levelDifficulty)
	{
		difficulty = levelDifficulty;
	}

	#region IInputReceiver implementation
	/// <summary>
	/// Input only counts while SpeedTest reports a running game. Action3, Action4, Action2 and
	/// Action1 map in that order to buttons 0 to 3 through simulated clicks, so they use the same
	/// path as touch or mouse presses.
	/// </summary>
	public void HandleControls(ControlState controls)
	{
		if(speedTestMiniGame.IsGameOn)
		{
			if(controls.Action3)
			{
				uiItem0.SimulateClick();
			}
			
			if(controls.Action4)
			{
				uiItem1.SimulateClick();
			}
			
			if(controls.Action2)
			{
				uiItem2.SimulateClick();
			}
			
			if(controls.Action1)
			{
				uiItem3.SimulateClick();
			}

			// spaceship eject  (x on ps) (a on xb) (z on keyboard)
			if(controls.controllerType == 1)
			{
				if(controls.buttonAttackEject || controls.buttonJumpThrottle)
				{
					OnPlayerLeftBombSlot();
				}
			}

			// Touch Slider  (ignore very small movements)
			if(controls.controllerType == 2)
			{
				// Moving the axis more than 0.1 sideways or upward leaves the slot; downward
				// movement is ignored, so an axis of (0.05, -0.8) keeps the game running.
				if(controls.axis.x > 0.1f || controls.axis.x < -0.1f || controls.axis.y > 0.1f)
				{
					OnPlayerLeftBombSlot();
				}
			}
		}
	}

	public void SetControlFocus(System.Action changeMethod) 
	{

	}

	/// <summary>
	/// The branch is chosen from SettingsDataAccess.Controller, and the argument is not read. Mode
	/// 0 only rebinds the fields and leaves visibility as it is, since the pad objects are not
	/// looked up in touch mode.
	/// </summary>
	public void ControllerChanged(int controller)
	{
		if(SettingsDataAccess.Controller == 0)
		{
			uiItem0 = button1.GetComponent<tk2dUIItem>();
			uiItem1 = button2.GetComponent<tk2dUIItem>();
			uiItem2 = button3.GetComponent<tk2dUIItem>();
			uiItem3 = button4.GetComponent<tk2dUIItem>();
			
			buttonAnimator0 = button1.transform.FindChild("Button1Sprite").GetComponent<tk2dSpriteAnimator>();
			buttonAnimator1 = button2.transform.FindChild("Button2Sprite").GetComponent<tk2dSpriteAnimator>();
			buttonAnimator2 = button3.transform.FindChild("Button3Sprite").GetComponent<tk2dSpriteAnimator>();
			buttonAnimator3 = button4.transform.FindChild("Button4Sprite").GetComponent<tk2dSpriteAnimator>();
			
		}
		if(SettingsDataAccess.Controller == 1)
		{
			uiItem0 = button1.GetComponent<tk2dUIItem>();
			uiItem1 = button2.GetComponent<tk2dUIItem>();
			uiItem2 = button3.GetComponent<tk2dUIItem>();
			uiItem3 = button4.GetComponent<tk2dUIItem>();
			
			buttonAnimator0 = button1.transform.FindChild("Button1Sprite").GetComponent<tk2dSpriteAnimator>();
			buttonAnimator1 = button2.transform.FindChild("Button2Sprite").GetComponent<tk2dSpriteAnimator>();
			buttonAnimator2 = button3.transform.FindChild("Button3Sprite").GetComponent<tk2dSpriteAnimator>();
			buttonAnimator3 = button4.transform.FindChild("Button4Sprite").GetComponent<tk2dSpriteAnimator>();
			
			button1.SetActive(true);
			button2.SetActive(true);
			button3.SetActive(true);
			button4.SetActive(true);
			
			button1Pad.SetActive(false);
			button2Pad.SetActive(false);
			button3Pad.SetActive(false);
			button4Pad.SetActive(false);
		}
		if(SettingsDataAccess.Controller == 2)
		{
			uiItem0 = button1Pad.GetComponent<tk2dUIItem>();
			uiItem1 = button2Pad.GetComponent<tk2dUIItem>();
			uiItem2 = button3Pad.GetComponent<tk2dUIItem>();
			uiItem3 = button4Pad.GetComponent<tk2dUIItem>();
			
			buttonAnimator0 = button1Pad.transform.FindChild("Button1Sprite").GetComponent<tk2dSpriteAnimator>();
			buttonAnimator1 = button2Pad.transform.FindChild("Button2Sprite").GetComponent<tk2dSpriteAnimator>();
			buttonAnimator2 = button3Pad.transform.FindChild("Button3Sprite").GetComponent<tk2dSpriteAnimator>();
			buttonAnimator3 = button4Pad.transform.FindChild("Button4Sprite").GetComponent<tk2dSpriteAnimator>();

			button1.SetActive(false);
			button2.SetActive(false);
			button3.SetActive(false);
			button4.SetActive(false);
			
			button1Pad.SetActive(true);
			button2Pad.SetActive(true);
			button3Pad.SetActive(true);
			button4Pad.SetActive(true);
		}

	}
	#endregion
	
	
	/// <summary>
	/// This only acts when a BombArmingMiniGame2 component is attached: it broadcasts arming and
	/// success or failure based on its Victory flag, removes the component and closes the cover.
	/// bombSlot is cleared in every case.
	/// </summary>
	public void CloseWindow()
	{
		
		BombArmingMiniGame2 component = GetComponent<BombArmingMiniGame2>();
		if(component != null)
		{
			if(component.Victory)
			{
				MessageSystem.Broadcast("ArmBombSlot", bombSlot);
				MessageSystem.Broadcast("MiniGameSuccess");
			}
			else
			{
				MessageSystem.Broadcast("MiniGameFailure");
			}
			
			MessageSystem.Broadcast("EndBombArming");
			
			Destroy(component);
			
			if(coverMoveTransition != null)
			{
				coverMoveTransition.Unhide();
			}
		}
		bombSlot = null;
	}
	
	public void StartMiniGame(GameObject bs, GameObject player)
	{
		// The request is ignored unless the player is listed in the slot's goList.
		if(bs.GetComponent<BombSlotBehaviour>().goList.Contains(player))
		{
			if(moveTransition != null)
			{
				moveTransition.Unhide();
			}
			PlayIdleOnAllButtons();

			windowText.text = "Password:";
			bombSlot = bs;
		}
	}

	private void OnPlayerLeftBombSlot()
	{
		// Prevent destruction of game when minigame isn't running.
		if(speedTestMiniGame.IsGameOn)
		{
			speedTestMiniGame.EndGame(false);
		}
		
		bombSlot = null;
	}
	
	/// <summary>
	/// When the window finishes opening without an active slot (the player left during the slide),
	/// it slides back and ends arming. Otherwise it opens the cover, which starts the game.
	/// </summary>
	private void MiniGameUnHidden()
	{
		if(bombSlot == null)
		{
			if(moveTransition != null)
			{
				moveTransition.Hide();
			}
			MessageSystem.Broadcast("EndBombArming");
		}
		else
		{
			coverMoveTransition.Hide();
		}
	}
	
	private void MiniGameHidden()
	{
		// A new slot may have been assigned while the window was sliding away; in that case it
		// opens again straight away instead of staying hidden.
		if(bombSlot != null && moveTransition != null)
		{
			moveTransition.Unhide();
		}

		displayImage.gameObject.SetActive(false);
		displayImageText.gameObject.SetActive(false);
		windowText.gameObject.SetActive(false);
		startImage.gameObject.SetActive(true);

		MessageSystem.Broadcast("MinigameResultHidden");
	}

	private void MiniGameCoverOpen()
	{

		// Example: with minPresses 5, maxPresses 10 and difficulty 0.3, the length is 5 +
		// RoundToInt(3) = 8. RoundToInt rounds .5 to the even integer, so difficulty 0.35 also
		// gives 5 + 4 = 9.
		int length = minPresses + Mathf.RoundToInt(maxPresses * difficulty);
		displayText = RandomString(length);
		if(isTestMode)
		{
			// Test mode passes 0 as the minimum difficulty and reports points instead of arming
			// anything.
			speedTestMiniGame.InitializeGame(MiniGameTestMessage, MiniGameButtonFlash, MiniGameTestResult, beginingDelay, length, maxBuffer, difficulty, 0);
		}
		else
		{
			speedTestMiniGame.InitializeGame(MiniGameMessage, MiniGameButtonFlash, MiniGameResult, beginingDelay, length, maxBuffer, difficulty, minDifficulty);
		}

		if(startSound != null)
		{
			MessageSystem.Broadcast("PlaySound", startSound, 1f, 1f);
		}
	}

	private void MiniGameCoverClosed()
	{
		moveTransition.Hide();
	}

	/// <summary>
	/// Invoked 0.4 s after GAMESTART. It swaps the start image for the text, shows the first button
	/// and starts the hint blinking every 0.4 s until the first press.
	/// </summary>
	private void DeactStartImg()
	{
		windowText.gameObject.SetActive(true);
		startImage.gameObject.SetActive(false);
		speedTestMiniGame.ActivateFirstButton();
		InvokeRepeating("BlinkText", 0f, 0.4f);
	}

	private void MiniGameMessage(STMessages message)
	{
		switch (message)
		{
		case STMessages.GAMESTART:
			MiniGameButtonFlash(-1);
			Invoke("DeactStartImg", 0.4f);
			break;
		case STMessages.GAMEEND:
			break;
		case STMessages.BUFFERFULL:
			break;
		case STMessages.BUTTONCORRECT:
			// Reveals one password character for each point scored so far, using GetDisplayText.
			windowText.text = "Password:\n" + GetDisplayText(displayText, speedTestMiniGame.Points);
			break;
		case STMessages.BUTTONINCORRECT:
			break;
		default:
			windowText.text = "Error";
			break;
		}
		
	}

	private void PlayIdleOnAllButtons()
	{
		buttonAnimator0.Play("Idle");
		buttonAnimator1.Play("Idle");
		buttonAnimator2.Play("Idle");
		buttonAnimator3.Play("Idle");
	}

	/// <summary>
	/// Every button is reset to Idle before one is lit, so at most one is lit at a time; -1 or any
	/// other value outside 0 to 3 just clears them all.
	/// </summary>
	private void MiniGameButtonFlash(int button)
	{
		PlayIdleOnAllButtons();
		
		switch(button)
		{
		case 0:
			buttonAnimator0.Play("Lit");
			if(button1Sound != null)
			{
				MessageSystem.Broadcast("PlaySound", button1Sound, 1f, 1f);
			}
			break;
		case 1:
			buttonAnimator1.Play("Lit");
			if(button2Sound != null)
			{
				MessageSystem.Broadcast("PlaySound", button2Sound, 1f, 1f);
			}
			break;
		case 2:
			buttonAnimator2.Play("Lit");
			if(button3Sound != null)
			{
				MessageSystem.Broadcast("PlaySound", button3Sound, 1f, 1f);
			}
			break;
		case 3:
			buttonAnimator3.Play("Lit");
			if(button4Sound != null)
			{
				MessageSystem.Broadcast("PlaySound", button4Sound, 1f, 1f);
			}
			break;
		default:
			break;
		}
	}
	
	private void Button0Pressed()
	{
		if(speedTestMiniGame.IsGameOn)
		{
			speedTestMiniGame.Button0Pressed();
			// The first accepted press stops the hint blink; if it stops while the text is blank,
			// the text stays blank until a BUTTONCORRECT rewrites it.
			CancelInvoke("BlinkText");
		}
	}
	
	private void Button1Pressed()
	{
		if(speedTestMiniGame.IsGameOn)
		{
			speedTestMiniGame.Button1Pressed();
			CancelInvoke("BlinkText");
		}
	}
	
	private void Button2Pressed()
	{
		if(speedTestMiniGame.IsGameOn)
		{
			speedTestMiniGame.Button2Pressed();
			CancelInvoke("BlinkText");
		}
	}
	
	private void Button3Pressed()
	{
		if(speedTestMiniGame.IsGameOn)
		{
			speedTestMiniGame.Button3Pressed();
			CancelInvoke("BlinkText");
		}
	}
	
	/// <summary>
	/// Switches between empty and the hint, so each 0.4 s tick shows or hides the hint.
	/// </summary>
	private void BlinkText()
	{
		if(windowText.text.Length > 0)
		{
			windowText.text = string.Empty;
		}
		else
		{
			windowText.text = "Press Buttons As They Light Up";
		}
	}

	private void MiniGameResult(bool victory, int points)
	{
		// Result timeline: the outcome is broadcast now, the result sprites appear 0.4 s later in
		// DelayedResult, and the cover starts closing 0.5 s after that.
		CancelInvoke("BlinkText");
		if(victory)
		{		
			if(successSound != null)
			{
				MessageSystem.Broadcast("PlaySound", successSound, 1f, 1f);
			}
			
			MessageSystem.Broadcast("ArmBombSlot", bombSlot);
			MessageSystem.Broadcast("MiniGameSuccess");

			displayImage.SetSprite("minigame success symbol");
			displayImageText.SetSprite("minigame success text");
		}
		else
		{
			if(failureSound != null)
			{
				MessageSystem.Broadcast("PlaySound", failureSound, 1f, 1f);
			}
			
			MessageSystem.Broadcast("MiniGameFailure");
			displayImage.SetSprite("minigame fail symbol");
			displayImageText.SetSprite("minigame fail text");
		}

		Invoke("DelayedResult",0.4f);
		// Cleared here so that MiniGameHidden does not reopen the window once the closing cover
		// hides it.
		bombSlot = null;
		MiniGameButtonFlash(-1);
		MessageSystem.Broadcast("EndBombArming");
	}

	private void DelayedResult()
	{
		// Cancels a pending DeactStartImg, which keeps a game that ended within 0.4 s of starting
		// from bringing the start text back over the result.
		CancelInvoke("DeactStartImg");
		startImage.gameObject.SetActive(false);
		windowText.gameObject.SetActive(false);

		displayImage.gameObject.SetActive(true);
		displayImageText.gameObject.SetActive(true);

		Invoke("DelayedCoverUnhide", 0.5f);
	}

	private void DelayedCoverUnhide()
	{
		if(coverMoveTransition != null)
		{
			coverMoveTransition.Unhide();
		}
	}

	/// <summary>
	/// If the window is hidden, unhiding it runs the normal path that ends in MiniGameCoverOpen; if
	/// it is already shown, the game starts directly. Nothing in this class sets isTestMode back to
	/// false, so later rounds also use the test callbacks.
	/// </summary>
	public void MiniGameTestStart(GameObject go)
	{
		bombSlot = go;
		isTestMode = true;

		if(moveTransition.IsHidden)
		{
			if(moveTransition != null)
			{
				moveTransition.Unhide();
			}
		}
		else
		{
			MiniGameCoverOpen();
		}

		startImage.gameObject.SetActive(false);
		windowText.gameObject.SetActive(true);
		displayImage.gameObject.SetActive(false);
		displayImageText.gameObject.SetActive(false);
	}

	private void MiniGameTestResult(bool victory, int points)
	{
		// Testing Minigame
		windowText.text += "\nPoints " + points;

		if (victory)
		{		
			if(successSound != null)
			{
				MessageSystem.Broadcast("PlaySound", successSound, 1f, 1f);
			}
		}
		else
		{			
			if(failureSound != null)
			{
				MessageSystem.Broadcast("PlaySound", failureSound, 1f, 1f);
			}
		}

		MiniGameButtonFlash(-1);
	}

	private void MiniGameTestMessage(STMessages message)
	{
		switch (message)
		{
		case STMessages.GAMESTART:
			MiniGameButtonFlash(-1);
			Invoke("DeactStartImg", 0.4f);
			break;
		case STMessages.GAMEEND:
		// These labels fall through to default, so every message other than GAMESTART shows the
		// current points.
		case STMessages.BUFFERFULL:
		case STMessages.BUTTONCORRECT:
		default:
			windowText.text = "Points " + speedTestMiniGame.Points;
			break;
		}
	}

	/// <summary>
	/// Returns the first points characters of text, or all of it once points reaches the length:
	/// for text of 8 characters, 3 points gives the first 3 and 10 points gives all 8. points must
	/// not be negative, because string.Remove throws for a negative start index.
	/// </summary>
	private string GetDisplayText(string text, int points)
	{
		if(string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		if(points > text.Length)
		{
			return text;
		}
		if(points == text.Length)
		{
			return text;
		}
		if(points <= text.Length)
		{
			return text.Remove(points);
		}

		return text;
	}


	/// <summary>
	/// Picks a password whose length matches exactly, chosen uniformly because Random.Range
	/// excludes its int maximum. If no entry has that length, it falls back to any password, so the
	/// shown text may be longer or shorter than the number of presses.
	/// </summary>
	string RandomString(int length)
	{
		List<string> LengthList = new List<string>();
		foreach (string s in PasswordStrings.PasswordList) 
		{
			if(s.Length == length)
			{
				LengthList.Add(s);
			}
		}
		if(LengthList.Count > 0)
		{
			return LengthList[Random.Range(0,LengthList.Count)];
		}

		return PasswordStrings.PasswordList[Random.Range(0,PasswordStrings.PasswordList.Length)];

	}
}

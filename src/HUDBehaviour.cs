/*
 * Drives the in-game HUD: health barlets, bomb, plotnium and life counters, the oxygen and hover
 * bars, and the on-screen control buttons. Awake subscribes every handler to MessageSystem and
 * caches child objects, so the rest of the game drives this HUD by broadcasting messages rather
 * than calling it directly. Button and panel visibility goes through one HUDControl, which groups
 * items under the names "Health", "Controls" and "KeyboardControls". Those groups are toggled per
 * item and per list, with animated or instant variants. Vehicle enter/exit sets pending health
 * values, and Update applies them only once the health panel reports it is hidden.
 */
using UnityEngine;

public class HUDBehaviour : MonoBehaviour {

	/// <summary>
	/// Parent whose direct children are the individual health barlets that SetHealth walks in
	/// hierarchy order.
	/// </summary>
	private Transform health;
	private tk2dTextMesh bombsUnits;
	private tk2dTextMesh bombsAll;
	private int totalBombSlots;
	private tk2dTextMesh plotnium;
	private tk2dTextMesh life;
	private FOGaugeBehaviour FOGauge;
	private CircleBar oxygenBar;
    private RepeatingImageSwitcher oxygenWarner;
	private HorizontalBar hoverBar;
	private MoveTransition leftPanelMove;
	private MoveTransition rightPanelMove;
	private MoveTransition middlePanelMove;
	private tk2dTextMesh detonateTextMesh;
	
	private Camera uiCamera;
	private ScaleTransition dPad;
	
	private ScaleTransition attackButton;
	private ScaleTransition ejectButton;
	private ScaleTransition jumpThrottleButton;
	private ScaleTransition detonateButton;
	
	private GameObject armButton;
	
	/// <summary>
	/// Pending health values stored on vehicle enter/exit and applied by
	/// CheckForGaugeAndHealthChange once the health group is hidden.
	/// </summary>
	private int tempHealth;
	private int tempMaxHealth;
	
	/// <summary>
	/// Set when a pending health repaint is waiting for the health panel to finish hiding; cleared
	/// after the repaint.
	/// </summary>
	private bool changeHudOn;
	private bool InVehicle;
	/// <summary>
	/// True between AllBombsArmed and BombsDetonated; every control-mode method consults it to
	/// decide whether the detonate button and its keyboard text are shown.
	/// </summary>
	private bool includeDetonateButton;

    private HUDControl hudControl = new HUDControl();
	public GameObject letterEffectPrefab;
	private GameObjectPoolHandle letterEffectPool;
	
	public GameObject healthEffectPrefab;
	private GameObjectPoolHandle healthEffectPool;
	
	/// <summary>
	/// Previous health value, compared against the new one to decide whether SetHealth spawns a
	/// gain or loss effect; starts at 0, so the first positive SetHealth counts as a gain.
	/// </summary>
	private int lastHealth;

    /// <summary>
    /// Turned off briefly by CheckForGaugeAndHealthChange so repainting after a vehicle switch
    /// spawns no effects.
    /// </summary>
    private bool allowEffectSpawn = true;

    public tk2dTextMesh oxygenBoostText;

    public tk2dTextMesh plotniumBoostText;

    public AudioClip oxygenWarningSound;
	
	
	/// <summary>
	/// Listeners are registered before the child lookups below, and every lookup uses fixed
	/// hierarchy paths and object names, so a renamed HUD child fails here rather than in a
	/// handler.
	/// </summary>
	private void Awake()
	{
		MessageSystem.AddListener<int>("SetLives",SetLives);
		MessageSystem.AddListener<int>("SetPlotnium",SetPlotnium);
		MessageSystem.AddListener<int>("SetTotalBombSlots",SetTotalBombSlots);
		MessageSystem.AddListener<int>("SetArmedBombSlots",SetArmedBombs);
		MessageSystem.AddListener("AllBombsArmed",AllBombsArmed);
		MessageSystem.AddListener("BombsDetonated",BombsDetonated);
		MessageSystem.AddListener<int,int>("SetHealth",SetHealth);
		
		MessageSystem.AddListener<SettingsData>("SetButtons",SetUpButtons);
		MessageSystem.AddListener<int,int>("PlayerEnteredVehicle",PlayerEnteredVehicle);
		MessageSystem.AddListener<int>("PlayerExitedVehicle",PlayerExitedVehicle);
		MessageSystem.AddListener<GameObject,GameObject>("StartBombArming",StartBombArming);
		MessageSystem.AddListener("EndBombArming",EndBombArming);
		
		MessageSystem.AddListener("GameStateBriefingEnter",GameStateBriefingEnter);
		MessageSystem.AddListener("GameStateGameEnter",GameStateGameEnter);
		MessageSystem.AddListener("GameStateEndEnter",GameStateEndEnter);
		
		MessageSystem.AddListener("GamePaused",GamePaused);
		MessageSystem.AddListener("GameUnPaused",GameUnPaused);


		MessageSystem.AddListener("SetControlSchemeVehicle",SetControlSchemeVehicle);
		MessageSystem.AddListener("SetControlSchemeAstronaut",SetControlSchemeAstonaut);
		
		MessageSystem.AddListener<int>("SetSeedToHud",SetSeedToHud);
		
		MessageSystem.AddListener<string,string,bool>("HideHudElement",HideHudElement);
		MessageSystem.AddListener<string,string,bool>("InstanHideHudElement",InstanHideHudElement);
		
		MessageSystem.AddListener("SetupTutorial",SetupTutorial);

		health = transform.FindChild("LeftPanel/Group/Health");
		bombsUnits = transform.FindChild("RightPanel/Group/Bombs/BombUnits").GetComponent<tk2dTextMesh>();
		bombsAll = transform.FindChild("RightPanel/Group/Bombs/BombsAll").GetComponent<tk2dTextMesh>();
		plotnium = transform.FindChild("RightPanel/Group/Plotnium/PlotniumUnits").GetComponent<tk2dTextMesh>();
		life = transform.FindChild("MiddlePanel/Group/Lives/LifeUnits").GetComponent<tk2dTextMesh>();
		oxygenBar = transform.FindChild("LeftPanel/Group/Oxygen/BackgoundCircle/CircleBar").GetComponent<CircleBar>();
        oxygenWarner = transform.FindChild("LeftPanel/Group/Oxygen").GetComponent<RepeatingImageSwitcher>();
        // Each time the oxygen warner switches its image on, PlayOxygenWarning plays the warning
        // clip, so the sound repeats at the blink rate.
        oxygenWarner.imageOn += PlayOxygenWarning;
		hoverBar = transform.FindChild("LeftPanel/Group/Hover/Bar").GetComponent<HorizontalBar>();
		
		leftPanelMove = transform.FindChild("LeftPanel/Group").GetComponent<MoveTransition>();
		rightPanelMove = transform.FindChild("RightPanel/Group").GetComponent<MoveTransition>();
		middlePanelMove = transform.FindChild("MiddlePanel/Group").GetComponent<MoveTransition>();
		detonateTextMesh = transform.FindChild("DetonateParent/DetonateText").GetComponent<tk2dTextMesh>();

		uiCamera = GameObject.Find("HUDCamera").GetComponent<Camera>();
		
		attackButton = GameObject.Find("ButtonAttack").GetComponent<ScaleTransition>();
		ejectButton = GameObject.Find("ButtonEject").GetComponent<ScaleTransition>();
		jumpThrottleButton = GameObject.Find("ButtonJumpThrottle").GetComponent<ScaleTransition>();
		
		dPad = GameObject.Find("DPad").GetComponent<ScaleTransition>();
		detonateButton = GameObject.Find("ButtonDetonate").GetComponent<ScaleTransition>();
		armButton = GameObject.Find("ButtonArmBomb");
		

		
		// Only the health indicator is registered here; the control buttons are registered later
		// in SetUpButtons, after their positions are known.
		hudControl.AddController("Health",false,false);
		hudControl.AddItem("Health",health.gameObject.name,health.gameObject.GetComponent<ScaleTransition>());
		
	}
	
	private void Start()
	{
		// A missing prefab leaves its pool null, and every spawn site checks for null, so effects
		// are simply skipped; SetHealth calls made before Start also spawn nothing.
		if(letterEffectPrefab != null)
		{
			letterEffectPool = GameObjectPool.SetUpPool(letterEffectPrefab,3,3,false,5,null);
		}
		
		if(healthEffectPrefab != null)
		{
			healthEffectPool = GameObjectPool.SetUpPool(healthEffectPrefab,5,5,false,5,null);
		}
	}
	/// <summary>
	/// Polls each frame for a pending health repaint queued by the vehicle enter/exit handlers.
	/// </summary>
	private void Update()
	{
		CheckForGaugeAndHealthChange();
	}
	
	/// <summary>
	/// Places and scales each control from the settings and registers the controls with hudControl,
	/// all hidden. A position equal to Vector2.zero means "not set", so a control saved at exactly
	/// (0,0) falls back to the default corner placement.
	/// </summary>
	private void SetUpButtons(SettingsData settings)
	{
		Rect uiRect = uiCamera.pixelRect;
		Vector3 uiViewPos;
		
		if(settings.dPadPosition != Vector2.zero)
		{
			uiViewPos = new Vector3(settings.dPadPosition.x,settings.dPadPosition.y,0);
			dPad.transform.localPosition = uiViewPos;
		}
		else
		{
			// Default D-pad spot: the camera's bottom-left pixel corner, converted to world units,
			// then pushed 0.4 right and up; z keeps the D-pad's current depth.
			uiViewPos = new Vector3(uiRect.xMin,uiRect.yMin,0);
			uiViewPos = uiCamera.ScreenToWorldPoint(uiViewPos);
	        uiViewPos.x += 0.4f;
			uiViewPos.y += 0.4f;
			uiViewPos.z = dPad.transform.position.z;
			dPad.transform.localPosition = uiViewPos;	
		}
		
		dPad.originalScale = new Vector3(settings.dPadSpriteScale,settings.dPadSpriteScale,1);
		dPad.transform.localScale = new Vector3(settings.dPadSpriteScale,settings.dPadSpriteScale,1);
		
        // The touch zone is refreshed after the scale change so it matches the new sprite size.
        dPad.GetComponent<DPadBehaviour>().ResfreshTouchZone();
		
		
		if(settings.jumpButtonPosition != Vector2.zero)
		{
			uiViewPos = new Vector3(settings.jumpButtonPosition.x,settings.jumpButtonPosition.y,0);
			jumpThrottleButton.transform.localPosition = uiViewPos;		
		}
		else
		{
			// Default jump button sits near the bottom-right corner, 0.6 left and 0.2 up from it.
			uiViewPos = new Vector3(uiRect.xMax,uiRect.yMin,0);
			uiViewPos = uiCamera.ScreenToWorldPoint(uiViewPos);
	        uiViewPos.x -= 0.6f;
			uiViewPos.y += 0.2f;
			uiViewPos.z = jumpThrottleButton.transform.position.z;
			jumpThrottleButton.transform.localPosition = uiViewPos;		
		}
		jumpThrottleButton.originalScale = new Vector3(settings.jumpButtonSpriteScale,settings.jumpButtonSpriteScale,1);
		
		if(settings.attackButtonPosition != Vector2.zero)
		{
			uiViewPos = new Vector3(settings.attackButtonPosition.x,settings.attackButtonPosition.y,0);
			attackButton.transform.localPosition = uiViewPos;			
		}
		else
		{
			uiViewPos = new Vector3(uiRect.xMax,uiRect.yMin,0);
			uiViewPos = uiCamera.ScreenToWorldPoint(uiViewPos);
	        uiViewPos.x -= 0.3f;
			uiViewPos.y += 0.6f;
			uiViewPos.z = attackButton.transform.position.z;
			attackButton.transform.localPosition = uiViewPos;		
		}
		attackButton.originalScale = new Vector3(settings.attackButtonSpriteScale,settings.attackButtonSpriteScale,1);
		
		// The eject button takes the attack button's position and scale, so both share one spot;
		// the mode methods show only one of them at a time.
		if(settings.attackButtonPosition != Vector2.zero)
		{
			uiViewPos = new Vector3(settings.attackButtonPosition.x,settings.attackButtonPosition.y,0);
			ejectButton.transform.localPosition = uiViewPos;			
		}
		else
		{
			uiViewPos = new Vector3(uiRect.xMax,uiRect.yMin,0);
			uiViewPos = uiCamera.ScreenToWorldPoint(uiViewPos);
	        uiViewPos.x -= 0.3f;
			uiViewPos.y += 0.6f;
			uiViewPos.z = ejectButton.transform.position.z;
			ejectButton.transform.localPosition = uiViewPos;		
		}
		ejectButton.originalScale = new Vector3(settings.attackButtonSpriteScale,settings.attackButtonSpriteScale,1);
		
		if(settings.detonateButtonPosition != Vector2.zero)
		{
			uiViewPos = new Vector3(settings.detonateButtonPosition.x,settings.detonateButtonPosition.y,0);
			detonateButton.transform.localPosition = uiViewPos;			
		}
		else
		{
			// Default detonate spot is bottom centre of the camera, raised 0.3.
			uiViewPos = new Vector3(uiRect.center.x,uiRect.yMin,0);
			uiViewPos = uiCamera.ScreenToWorldPoint(uiViewPos);
			uiViewPos.y += 0.3f;
			uiViewPos.z = detonateButton.transform.position.z;
			detonateButton.transform.localPosition = uiViewPos;	
		}

		detonateButton.originalScale = new Vector3(settings.detonateButtonSpriteScale,settings.detonateButtonSpriteScale,1);
		
		// uiViewPos still holds the detonate button's position, custom or default, so the arm
		// button is placed exactly over it and scaled with the detonate scale.
		armButton.transform.localPosition = uiViewPos;
		armButton.transform.localScale = new Vector3(settings.detonateButtonSpriteScale,settings.detonateButtonSpriteScale,1);
		

		// Any other controller value counts as a touch or pad layout for hudControl.
		if(settings.controller == (int)ControllerType.KEYBOARD ||settings.controller == (int)ControllerType.MOUSE )
		{
			hudControl.IsKeyboard = true;	
		}
		else
		{
			hudControl.IsKeyboard = false;	
		}
		
		hudControl.AddController("Controls",true,false);
		hudControl.AddItem("Controls",dPad.gameObject.name,dPad);
		hudControl.AddItem("Controls",jumpThrottleButton.gameObject.name,jumpThrottleButton);
		hudControl.AddItem("Controls",attackButton.gameObject.name,attackButton);
		hudControl.AddItem("Controls",detonateButton.gameObject.name,detonateButton);
		hudControl.AddItem("Controls",ejectButton.gameObject.name,ejectButton);
		
		// All controls start hidden; GameStateGameEnter, SetupTutorial or the control-mode methods
		// reveal them later.
		hudControl.InstantHideItem("Controls",dPad.name);
		hudControl.InstantHideItem("Controls",jumpThrottleButton.name);
		hudControl.InstantHideItem("Controls",attackButton.name);
		hudControl.InstantHideItem("Controls",detonateButton.name);
		hudControl.InstantHideItem("Controls",ejectButton.name);
		
		if(SettingsDataAccess.Controller == (int)ControllerType.KEYBOARD)
		{
			string key;
			// KeyCode.Return would print as "Return", so it is relabelled "Enter"; any other key
			// uses its enum name, e.g. KeyCode.Space gives "Detonate\nPress [ Space ]".
			if(settings.keyboardBindings.detonateKey == KeyCode.Return)
			{
				key = "Enter";
			}
			else
			{
				key = settings.keyboardBindings.detonateKey.ToString();
			}
			detonateTextMesh.text = "Detonate\nPress [ "+key+" ]";
		}
		
		if(SettingsDataAccess.Controller == (int)ControllerType.MOUSE)
		{
			detonateTextMesh.text = "Detonate: 'Y Button'";
		}
		
		
		// The detonate label gets its own group so it can be shown and hidden along with the
		// detonate button, using the ScaleTransition on its parent.
		hudControl.AddController("KeyboardControls",true,true);
		hudControl.AddItem("KeyboardControls",detonateTextMesh.gameObject.name,detonateTextMesh.transform.parent.GetComponent<ScaleTransition>());
		hudControl.InstantHideItem("KeyboardControls",detonateTextMesh.name);
	}
	
	/// <summary>
	/// Walks the barlet children in order, filling the first healthAmount and leaving the rest as
	/// background; any child past maxHealth is deactivated. Example with 5 children, lastHealth 3,
	/// call (2,3): children 1–2 are filled; child 3 is background and gets the single loss effect;
	/// children 4–5 are turned off. On a gain, the effect appears on the last filled barlet
	/// instead, when amount reaches 1.
	/// </summary>
	public void SetHealth(int healthAmount, int maxHealth)
	{
		int amount = healthAmount;
		bool effectOneShot = false;
		int amountsed = 0;
		foreach(Transform t in health.transform)
		{
			if(amount > 0)
			{
				if(healthAmount > lastHealth)
				{
					if(amount == 1 && allowEffectSpawn && healthEffectPool != null)
					{
						//spawn effect
						GameObject g;
						g = healthEffectPool.Generate();	
						g.transform.position = t.position;
					}
					
				}
				t.gameObject.SetActive(true);
				t.GetComponent<tk2dSprite>().SetSprite("health barlet");
				amount-=1;
			}
			else
			{
				// effectOneShot limits the loss effect to the first empty barlet even when several
				// were lost at once.
				if(!effectOneShot && lastHealth > healthAmount && allowEffectSpawn && healthEffectPool != null)
				{
					effectOneShot = true;
					GameObject g;
					g = healthEffectPool.Generate();	
					g.transform.position = t.position;
				}
				t.GetComponent<tk2dSprite>().SetSprite("health barlet background");
				t.gameObject.SetActive(true);
			}
			amountsed += 1;
			
			
			// Runs after the filled/background choice, so a slot beyond maxHealth is hidden even
			// if it was just filled.
			if(amountsed > maxHealth)
			{
				t.gameObject.SetActive(false);
			}
			
		}	
		// Stored last so the next call compares against this call's value.
		lastHealth = healthAmount;
	}
	
	public void SetArmedBombs(int amount)
	{
		bombsUnits.text = amount.ToString();
		
		//spawn effect letters
		if(letterEffectPool != null)
		{
			GameObject letter;
			letter = letterEffectPool.Generate();
			letter.GetComponent<tk2dTextMesh>().text = amount.ToString();
			letter.transform.position = bombsUnits.transform.position;
		}
	}
	
	/// <summary>
	/// A new slot total also resets the armed count to 0 through SetArmedBombs, which also spawns a
	/// letter effect if the pool exists.
	/// </summary>
	public void SetTotalBombSlots(int amount)
	{
		totalBombSlots = amount;
		bombsAll.text = "/"+totalBombSlots;
		SetArmedBombs(0);
	}
	
	public void AllBombsArmed()
	{
		// Flag is set before showing so that later control-mode switches keep the detonate button
		// visible.
		includeDetonateButton = true;
		hudControl.ShowItem("Controls",detonateButton.name);
		hudControl.ShowItem("KeyboardControls",detonateTextMesh.name);
	}
	
	public void SetPlotnium(int amount)
	{
		plotnium.text = amount.ToString();
		
		//spawn effect letters
		if(letterEffectPool != null)
		{
			GameObject letter;
			letter = letterEffectPool.Generate();
			letter.GetComponent<tk2dTextMesh>().text = amount.ToString();
			letter.transform.position = plotnium.transform.position;
		}
	}
	
	public void SetLives(int amount)
	{
		life.text = amount.ToString();
	}
	
	/// <summary>
	/// Fills the oxygen circle with the ratio and blinks the warner below a quarter; e.g. 20 of 100
	/// gives Value 0.2 and starts the warning, while 25 of 100 stops it.
	/// </summary>
	public void SetFOGougeAmount(float amount, float max)
	{

		oxygenBar.Value = amount/max;

		if(amount < max*0.25f)
		{
			oxygenWarner.StartSwitching();
		}
		else
		{
			oxygenWarner.StopSwitching();
		}
		
	}

    private void PlayOxygenWarning()
    {
        // Without an assigned clip the warner still blinks but nothing is broadcast.
        if(oxygenWarningSound)
        MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", oxygenWarningSound, 1f);
    }
	
	/// <summary>
	/// Bar gets the fraction directly; 30 of 60 sets Amount to 0.5.
	/// </summary>
	public void SetHoverAmount(float amount, float max)
	{
		hoverBar.Amount = amount/max;	
	}
	
	/// <summary>
	/// Animated switch to vehicle controls: eject replaces attack at the shared position, and
	/// detonate follows includeDetonateButton.
	/// </summary>
	private void SetControlModeVehicle()
	{
		hudControl.ShowItem("Controls",ejectButton.name);
		hudControl.ShowItem("Controls",dPad.name);
		hudControl.ShowItem("Controls",jumpThrottleButton.name);
		hudControl.HideItem("Controls",attackButton.name);
		if(includeDetonateButton)
		{
			hudControl.ShowItem("Controls",detonateButton.name);
			hudControl.ShowItem("KeyboardControls",detonateTextMesh.name);
		}
		else 
		{
			hudControl.HideItem("Controls",detonateButton.name);
			hudControl.HideItem("KeyboardControls",detonateTextMesh.name);
		}
	}
	
	private void SetControlModeAstronaut()
	{
		hudControl.HideItem("Controls",ejectButton.name);
		hudControl.ShowItem("Controls",dPad.name);
		hudControl.ShowItem("Controls",jumpThrottleButton.name);
		hudControl.ShowItem("Controls",attackButton.name);
		if(includeDetonateButton)
		{
			hudControl.ShowItem("Controls",detonateButton.name);
			hudControl.ShowItem("KeyboardControls",detonateTextMesh.name);
		}
		else 
		{
			hudControl.HideItem("Controls",detonateButton.name);
			hudControl.HideItem("KeyboardControls",detonateTextMesh.name);
		}
	}
	
	/// <summary>
	/// The health parameter shadows the field of the same name here. Controls switch right away,
	/// but the health repaint is deferred: the health group starts hiding, and Update repaints and
	/// reshows it once hidden.
	/// </summary>
	public void PlayerEnteredVehicle(int health,int maxHealth)
	{
		//wait until health is off screen
		SetControlModeVehicle();
		tempHealth = health;
		tempMaxHealth = maxHealth;
		InVehicle = true;
		HideGaugeAndHealth();
		changeHudOn = true;
	}
	
	/// <summary>
	/// Only the current health is stored; the repaint for the astronaut uses a fixed max of 3, so
	/// tempMaxHealth from the vehicle is left unchanged.
	/// </summary>
	public void PlayerExitedVehicle(int health)
	{
		//wait until health is off screen
		SetControlModeAstronaut();
		tempHealth = health;
		InVehicle = false;
		HideGaugeAndHealth();
		changeHudOn = true;
    }
    
	/// <summary>
	/// Sets which items belong to the vehicle scheme instantly, then hides both whole lists, so the
	/// items stay hidden until a later Showlist or InstantShowlist.
	/// </summary>
	public void SetControlSchemeVehicle()
	{
		hudControl.InstantShowItem("Controls",ejectButton.name);
		hudControl.InstantShowItem("Controls",dPad.name);
		hudControl.InstantShowItem("Controls",jumpThrottleButton.name);
		hudControl.InstantHideItem("Controls",attackButton.name);
		if(includeDetonateButton)
		{
			hudControl.InstantShowItem("Controls",detonateButton.name);
			hudControl.InstantShowItem("KeyboardControls",detonateTextMesh.name);
		}
		else 
		{
			hudControl.InstantHideItem("Controls",detonateButton.name);
			hudControl.InstantHideItem("KeyboardControls",detonateTextMesh.name);
		}
		hudControl.InstantHidelist("Controls");
		hudControl.InstantHidelist("KeyboardControls");
	}
	
	public void SetControlSchemeAstonaut()
	{
		hudControl.InstantHideItem("Controls",ejectButton.name);
		hudControl.InstantShowItem("Controls",dPad.name);
		hudControl.InstantShowItem("Controls",jumpThrottleButton.name);
		hudControl.InstantShowItem("Controls",attackButton.name);
        if (includeDetonateButton)
        {
            hudControl.InstantShowItem("Controls", detonateButton.name);
            hudControl.InstantShowItem("KeyboardControls", detonateTextMesh.name);
        }
        else
        {
            hudControl.InstantHideItem("Controls", detonateButton.name);
            hudControl.InstantHideItem("KeyboardControls", detonateTextMesh.name);
        }
        hudControl.InstantHidelist("Controls");
        hudControl.InstantHidelist("KeyboardControls");
    }
    
	/// <summary>
	/// Hides the movement and action buttons while arming; the detonate button and keyboard text
	/// are left as they were.
	/// </summary>
	public void StartBombArming(GameObject bombslot,GameObject player)
	{
		hudControl.HideItem("Controls",ejectButton.name);
		hudControl.HideItem("Controls",dPad.name);
		hudControl.HideItem("Controls",jumpThrottleButton.name);
		hudControl.HideItem("Controls",attackButton.name);
	}
	
	/// <summary>
	/// Arming always returns to astronaut controls, then both lists are shown again.
	/// </summary>
	public void EndBombArming()
	{
		SetControlModeAstronaut();
		hudControl.Showlist("Controls");
		hudControl.Showlist("KeyboardControls");
	}
	
	public void BombsDetonated()
	{
		hudControl.HideItem("Controls",detonateButton.name);
		hudControl.HideItem("KeyboardControls",detonateTextMesh.name);
		// Cleared after hiding, so later mode switches keep detonate hidden until the next
		// AllBombsArmed.
		includeDetonateButton = false;
	}
	
	public void HideGaugeAndHealth()
	{
		hudControl.Hidelist("Health");
	}
	
	public void CheckForGaugeAndHealthChange()
	{
		// Waits for the health panel's ScaleTransition to report hidden, so the barlets change off
		// screen rather than while visible.
		if(changeHudOn && health.GetComponent<ScaleTransition>().IsHidden)
		{
			allowEffectSpawn = false;
			if(InVehicle)
			{
				SetHealth(tempHealth,tempMaxHealth);	
			}
			else
			{
				// Outside the vehicle the barlet cap is fixed at 3.
				SetHealth(tempHealth,3);
			}
			allowEffectSpawn = true;
			
			changeHudOn = false;
			hudControl.Showlist("Health");
		}
			
		
	}
	
	/// <summary>
	/// Hides every control instantly and locks both control lists; the show lock is cleared again
	/// by GameStateGameEnter or SetupTutorial.
	/// </summary>
	public void GameStateBriefingEnter()
	{
		hudControl.InstantHideItem("Controls",ejectButton.name);
		hudControl.InstantHideItem("Controls",dPad.name);
		hudControl.InstantHideItem("Controls",jumpThrottleButton.name);
		hudControl.InstantHideItem("Controls",attackButton.name);
		hudControl.InstantHideItem("Controls",detonateButton.name);
		hudControl.InstantHideItem("KeyboardControls",detonateTextMesh.name);
		
		hudControl.SetShowLock("Controls",true);
		hudControl.SetShowLock("KeyboardControls",true);
		
		leftPanelMove.Hide();
		rightPanelMove.Hide();
		middlePanelMove.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// The lock must be lifted before Showlist. The game begins in vehicle control mode, with the
	/// side panels sliding back in.
	/// </summary>
	public void GameStateGameEnter()
	{
		hudControl.SetShowLock("Controls",false);
		hudControl.SetShowLock("KeyboardControls",false);
		hudControl.Showlist("Controls");
		hudControl.Showlist("KeyboardControls");
		SetControlModeVehicle();
		leftPanelMove.Unhide();
		rightPanelMove.Unhide();
		middlePanelMove.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Unlike the briefing, the end state snaps the panels away, disables the middle panel, and
	/// relocks the controls so no show request brings them back.
	/// </summary>
	public void GameStateEndEnter()
	{
		hudControl.InstantHideItem("Controls",ejectButton.name);
		hudControl.InstantHideItem("Controls",dPad.name);
		hudControl.InstantHideItem("Controls",jumpThrottleButton.name);
		hudControl.InstantHideItem("Controls",attackButton.name);
		hudControl.InstantHideItem("Controls",detonateButton.name);
		hudControl.InstantHideItem("KeyboardControls",detonateTextMesh.name);
		
		leftPanelMove.InstantHide();
		rightPanelMove.InstantHide();
		middlePanelMove.gameObject.SetActive(false);
		
		hudControl.SetShowLock("Controls",true);
		hudControl.SetShowLock("KeyboardControls",true);
		
	}
	
	/// <summary>
	/// Pause hides and unpause shows the control lists instantly; individual item states are not
	/// touched here.
	/// </summary>
	public void GamePaused()
	{
		hudControl.InstantHidelist("Controls");
		hudControl.InstantHidelist("KeyboardControls");
	}
	
	public void GameUnPaused()
	{
		hudControl.InstantShowlist("Controls");
		hudControl.InstantShowlist("KeyboardControls");
	}

	public void SetSeedToHud(int seed)
	{
		// Looked up by path on each call; when the debug display is absent the seed is ignored.
		GameObject seedDisplay = GameObject.Find("GUI/Debug/SeedDisplay");
		if(seedDisplay != null)
		{
			seedDisplay.GetComponent<GUIText>().text = "Seed "+seed;
		}
	}
	
	/// <summary>
	/// On show, the item and then its whole list are shown, so an element inside a hidden list
	/// becomes visible.
	/// </summary>
	private void HideHudElement(string controlName,string hudElementName,bool isHidden)
	{
		if(isHidden)
		{
			hudControl.HideItem(controlName,hudElementName);
		}
		else
		{
			hudControl.ShowItem(controlName,hudElementName);
			hudControl.Showlist(controlName);
		}
	}
	
	/// <summary>
	/// Same as HideHudElement but without animation.
	/// </summary>
	private void InstanHideHudElement(string controlName,string hudElementName,bool isHidden)
	{
		if(isHidden)
		{
			hudControl.InstantHideItem(controlName,hudElementName);
		}
		else
		{
			hudControl.InstantShowItem(controlName,hudElementName);
			hudControl.InstantShowlist(controlName);
		}
	}
	
	/// <summary>
	/// Unlocks and shows both control lists, as GameStateGameEnter does, without changing control
	/// mode or the side panels.
	/// </summary>
	private void SetupTutorial()
	{
		hudControl.SetShowLock("Controls",false);
		hudControl.SetShowLock("KeyboardControls",false);
		hudControl.Showlist("Controls");
		hudControl.Showlist("KeyboardControls");
	}
	
	public void OnPause()
	{
		MessageSystem.Broadcast("OnPause");
	}
	
	/// <summary>
	/// Time scale is restored to 1 before leaving, so the menu does not start frozen from the
	/// pause. Volume is restored as the product of master and sound volume, e.g. 0.8 × 0.5 = 0.4.
	/// Input is released, the menu scene load is requested, and then the event is broadcast.
	/// </summary>
	public void OnPauseMainMenuButtonUp()
	{
		Time.timeScale = 1f;
		AudioListener.volume = (SettingsDataAccess.MasterVolume * SettingsDataAccess.SoundVolume);
		
		//take back input
		if(InputManager.Instance != null)
		{
			InputManager.Instance.InputReceiver = null;
		}
		
		//load main menu
		SceneLoader.LoadScene("menu");
		
		//fire main menu back event
		MessageSystem.Broadcast("PauseMainMenuButtonPressed");
	}
	
	/// <summary>
	/// Mirrors the toggle's state straight into the static streaming flag.
	/// </summary>
	public void OnRecordingTypeToggle( tk2dUIToggleButton toggle )
	{
		if( toggle.IsOn )
		{
			IosRecordingBehaviour.StreamingMode = true;
		}
		else
		{
			IosRecordingBehaviour.StreamingMode = false;
		}
	}
}

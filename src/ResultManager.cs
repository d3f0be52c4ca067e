/*
 * Controls the result scene after a round. Awake registers MessageSystem listeners, finds GUI
 * objects by name, hides them and additively loads the PlotMachine scene. Start then looks up the
 * plot machine root, chooses music and the game-over, success or failure screen from campaign and
 * level data, and enters the main result state. Update forwards every frame to the current
 * AbstractState. The button handlers load scenes, and the message callbacks change
 * CampaignDataAccess counters and refresh their labels.
 */
using UnityEngine;

public class ResultManager : MonoBehaviour 
{
	// audio
	public AudioClip introMusic;
	public AudioClip loopMusic;
	public AudioClip gameOverMusic;

    // STATES
	private AbstractState currentState;
	
	// DATA
	internal PlayerData playerData;
	internal DebugSettingsData debugSettingsData;
	internal SettingsData settingsData;
	internal ScoreData scoreData;
	
	internal bool doPlotmachine;
	
	// GUI
	//--------------- Menu Screens
	internal GameObject successScreen;
	internal GameObject failureScreen;
	internal GameObject gameOverScreen;
	internal GameObject mainScreen;
	
	internal GameObject plotMachineRoot;
	internal PlotMachineManager plotMachineManager;
	
	//--------------- Buttons
	internal GameObject buttonNewAsteroid;
	internal GameObject buttonMainMenu;
	
	//--------------- Counters
	internal tk2dTextMesh plotniumAmount;
	internal tk2dTextMesh playerLivesAmount;
	
	//--------------- Sprites
	internal tk2dSprite plotDeviceSprite;
	
	//--------------- Dialog
	internal tk2dTextMesh textWindow;
	
	// COMPONENTS
    internal MenuNavigator menuNavigator;
	internal InputManager inputManager;
	
	// LOCALS
	internal int plotnium;
	
	void Awake()
	{
		// Listener names must match the Broadcast strings exactly, or the callbacks never run.
		MessageSystem.AddListener<int>("AddAstronauts", new Callback<int>(AddAstronauts));
		MessageSystem.AddListener<int>("AddEarthLife", new Callback<int>(AddEarthLife));
		MessageSystem.AddListener("MinusPlotnium", new Callback(MinusPlotnium));
		MessageSystem.AddListener<int>("AddVehicleToken", new Callback<int>(AddVehicleToken));
		
		//--------------- Counters
		this.plotniumAmount = GameObject.Find("PlotniumAmount").GetComponent<tk2dTextMesh>();
		this.playerLivesAmount = GameObject.Find("LivesAmount").GetComponent<tk2dTextMesh>();
		
		//--------------- Dialog
		this.textWindow = GameObject.Find("TextWindow").GetComponent<tk2dTextMesh>();
		
		//--------------- Screens
		this.successScreen = GameObject.Find("SuccessScreen");
		// Each screen is found before it is deactivated, because after that a name lookup can no
		// longer reach it.
		successScreen.SetActive( false );
			
		this.failureScreen = GameObject.Find("FailureScreen");
		failureScreen.SetActive( false );
			
		this.gameOverScreen = GameObject.Find("GameOverScreen");
		gameOverScreen.SetActive( false );
		
		this.mainScreen = GameObject.Find("MainScreen");
		mainScreen.SetActive( false );
		
		//--------------- Buttons
		this.buttonMainMenu = GameObject.Find("ButtonMainMenu");
		buttonMainMenu.SetActive( false );
			
		this.buttonNewAsteroid = GameObject.Find("ButtonNewAsteroid");
		buttonNewAsteroid.SetActive( false );
		
		//--------------- Scene Components
		this.inputManager = this.GetComponent<InputManager>();
		this.menuNavigator = GameObject.Find("GUI").GetComponent<MenuNavigator>();
		
		// Load plotmachine
        Application.LoadLevelAdditive( "PlotMachine" );
    }
	
	void Start()
	{
		// put here because awake() order between this class and the audiomanager was not aded up nicely
		
		plotMachineRoot = GameObject.Find("PlotMachineRoot");
		plotMachineManager = plotMachineRoot.transform.FindChild("PlotMachineManager").GetComponent<PlotMachineManager>();
		// Hidden only after the lookup, for the same inactive-object reason as in Awake.
		plotMachineRoot.SetActive(false);
		
		// Either counter at zero or below ends the campaign, so EarthLives 0 with Lives 3 still
		// shows game over.
		if(CampaignDataAccess.EarthLives <= 0 || CampaignDataAccess.Lives <= 0)
		{
			if(gameOverMusic)
        	{
        		MessageSystem.Broadcast("PlayMusic", gameOverMusic, true);
        	}
	        
			gameOverScreen.SetActive(true);
		}
		else
		{
	        // Music is requested only when both clips are assigned.
	        if(introMusic && loopMusic)
	        {
	        	MessageSystem.Broadcast("PlayConsecutive", introMusic, loopMusic, 14.09f);
	        }
	        
			if( LevelDataAccess.Victory )
			{
				successScreen.SetActive( true );
			}
			else
			{
				failureScreen.SetActive( true );
			}
		}
		// Every branch ends in the main result state, so Update has a state from the first frame.
		ChangeState( StateResultMainScreen.GetInstance( this ) );
	}
	
	void Update()
	{
		// currentState is null until Start calls ChangeState.
		currentState.StateUpdate();
	}
	
	/// <summary>
	/// The old state always exits before the new one enters, even when the same singleton is
	/// entered again, as in OnButtonMainScreen.
	/// </summary>
	public void ChangeState( AbstractState newState )
	{
		if( currentState != null )
		{
			currentState.StateExit();
		}
		
		currentState = newState;
		currentState.StateEnter();
	}
	
	//---------------------------------------------------
	//	Menu State Method
	//--------------------------------------------------- 
	
	public void ReadCurrentStatistics()
	{
	}
	
	public void SaveCurrentStatistics()
	{
	}

	public void ReadPlayerData()
	{
		// Keeps a reference to the stored object, not a copy made here.
		playerData = CampaignDataAccess.PlayerDataObject;
	}

	public void SavePlayerData()
	{
		CampaignDataAccess.PlayerDataObject = playerData;
	}


	
	public void OnButtonMainScreen()
	{
		ChangeState( StateResultMainScreen.GetInstance( this ) );
	}

	public void OnButtonNewAsteroid()
	{	
		MessageSystem.Broadcast("StopAllMusicFadeOut", 1.0f );
		// The 1.1 s delay outlasts the 1.0 s fade, so the music has faded before the game scene
		// loads.
		Invoke("LoadNewAsteroid", 1.1f);
	}
	
	void LoadNewAsteroid()
	{
		SceneLoader.LoadScene("game");	
	}
	
	public void OnButtonMainMenu()
	{
		SceneLoader.LoadScene("menu");
	}

	public void OnButtonPlotDeviceDown()
	{
		plotDeviceSprite.SetSprite("detonate button pressed");
		// Deducts 50 on press, and the label shows the new campaign total, not the local plotnium
		// field.
		CampaignDataAccess.CampaignPlotnium -= 50;
		plotniumAmount.text = CampaignDataAccess.CampaignPlotnium.ToString();
	}

	public void OnButtonPlotDeviceUp()
	{
		plotDeviceSprite.SetSprite("detonate button inactive");
		SceneLoader.LoadScene("toBeContinued");
	}
	
	void AddAstronauts(int amount)
	{
		CampaignDataAccess.Lives += amount;
		// The label shows the campaign total after the change, not the amount added.
		playerLivesAmount.text = CampaignDataAccess.Lives.ToString();
	}
	
	void MinusPlotnium()
	{
		if(plotnium > 0)
		{
			plotnium--;
			plotniumAmount.text = plotnium.ToString();
		}
	}
	
	void AddEarthLife(int amount)
	{
		// No label is refreshed for earth lives.
		CampaignDataAccess.EarthLives += amount;
	}
	
	void AddVehicleToken(int amount)
	{
		CampaignDataAccess.VehicleToken += amount;
			// update Leaderboard
		AchievementRouter.AddScoreToCogLeaderboard(CampaignDataAccess.VehicleToken);
	}
}

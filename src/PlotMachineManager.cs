/*
 * Runs a three-reel slot machine that spends plotnium credits. StartMachine spends one credit and
 * broadcasts StartSpinWithSpeed. Each SlotMachineInput, from a message or a fresh touch, stops the
 * next reel in the order 1, 2, 3. Collector instances report what they see through CollectData
 * into checkSumList. After the last stop, CheckWinnings runs 0.3 s later: matching symbols pay a
 * prize by symbol, the campaign's speed and win count go up or down, and the handle is unlocked.
 * Reaching zero credits after a result broadcasts EndPlotMachine.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using System;

public class PlotMachineManager : MonoBehaviour {

    /// <summary>
    /// Credits left. StartMachine spends one per spin, and a result that leaves it at 0 ends the
    /// game.
    /// </summary>
    public int plotniumLeft;

	public tk2dTextMesh creditsText;
	public tk2dTextMesh livesText;
    public tk2dTextMesh cogsText;

	public tk2dTextMesh infoText;

	public AudioClip snapSound;
	public AudioClip winBigSound;
	public AudioClip winSmallSound;
	public AudioClip startSound;
	public AudioClip gameOverSound;
	public AudioClip creditSound;
	public AudioClip prizeSound;

	// Animations
	public TransformerManager prizeBackgroundManager;
	public TransformerManager fadeEffectManager;
	public TransformerManager youTextManager;
	public TransformerManager gotTextManager;
	public TransformerManager oneUpTextManager;
	public TransformerManager twoUpTextManager;
	public TransformerManager vehicleTextManager;
	public TransformerManager oneUpIconManager;
	public TransformerManager twoUpIconManager;
	public TransformerManager bomberIconManager;
	public TransformerManager roverIconManager;
	public TransformerManager busIconManager;
	public TransformerManager heavyIconManager;
	public TransformerManager eagleIconmanager;
    public TransformerManager gearIconManager; // Plotnium Tune Friendliness
    public TransformerManager aGearTextManager; // Plotnium Tune Friendliness


    public Reel reel1;

	/// <summary>
	/// The value shown while AddCredits animates. It starts at the pre-award count and is stepped
	/// up by each AddOneCredit, while plotniumLeft already holds the new total.
	/// </summary>
	private int tempPlotniumAmount;
	/// <summary>
	/// Reels still spinning: 3 after StartSpin, lowered by each input. At 0 an input asks for a
	/// start instead of stopping a reel.
	/// </summary>
	private int reelsSpinning=0;
	/// <summary>
	/// Debounce flag set by SlotMachineInput. While it is true, further input is ignored.
	/// </summary>
	private bool clicked = false;
	private bool isUnclicking = false;
	private float unclickTimer = 0.0f;
	/// <summary>
	/// With this at 0, the timer passes it on the first Update after isUnclicking is set. Repeats
	/// are then held off mostly by touchDown, which needs a new touch.
	/// </summary>
	private float unclickDelay = 0.0f;
	private bool touchDown = false;

	/** Choire Variables */
	private float choireVolume = 0.0f;
	public AudioSource choireSource;
	
	/** Delegate fields */
	public Action OnSafeUnlock;
	public Action OnVanUnlock;
	public Action OnBomberUnlock;
	public Action OnRoverUnlock;
	public Action OnEagleUnlock;

	/// <summary>
	/// Added to the saved speed on a win. Half of it also sets the random spread applied at Start.
	/// </summary>
	public static readonly float accelerationStep = 0.4f;
	public static readonly float decelerationStep = 0.6f;
	
	// Speed related fields
	public static readonly float minSpeed = 2.75f;
	public static readonly float maxSpeed = 5.00f;
	public static readonly float maxStartSpeed = 4.00f;
	
	/// <summary>
	/// Spin speed sent to the reels. It is computed only in Start, so saved speed changes apply the
	/// next time the machine is set up.
	/// </summary>
	private float currentSpeed = 0.0f;
	
	/// <summary>
	/// Symbols in the order the collectors report them. It is cleared when the first reel is
	/// stopped.
	/// </summary>
	private List<int> checkSumList = new List<int>();
	
	/// <summary>
	/// Cleared when game over is scheduled, which stops choir ramping and touch handling in Update.
	/// </summary>
	private bool gameActive = true;

	void Awake () {
		MessageSystem.AddListener<int,int> ("CollectData", CollectData);
		MessageSystem.AddListener ("SlotMachineInput",SlotMachineInput);
		MessageSystem.AddListener ("StartMachine",StartMachine);
		MessageSystem.AddListener("SlotMachineUnclick",UnclickAndunlock);
	}

	void Start () {
		StartChoire();
		livesText.text  = CampaignDataAccess.Lives.ToString ("D2");
	    cogsText.text = String.Empty;
        
        // Saved speed plus a random offset of up to ±0.2. For example, a saved 3.0 gives a value
        // from 2.8 to 3.2.
        currentSpeed = CampaignDataAccess.PlotmachineSpeed + UnityEngine.Random.Range(-accelerationStep*0.5f,accelerationStep*0.5f);
		

	}
	


	void Update () {
		if (gameActive) {
			UpdateChoireVolume();
		
			// A touch counts only on the frame it begins, because touchDown still holds last
			// frame's state at this point. It counts only while reels spin and input is not
			// debounced.
			if (reelsSpinning > 0 && clicked == false && Input.touchCount > 0 && touchDown == false) {
				SlotMachineInput();
			}
			if (Input.touchCount > 0) {
				touchDown = true;
			} else {
				touchDown = false;
			}
			
			if(isUnclicking) {
				unclickTimer += Time.deltaTime;
				if(unclickTimer>unclickDelay) {
					unclickTimer = 0.0f;
					isUnclicking = false;
					clicked = false;
				}
			}
		}
	}
	


	/// <summary>
	/// Ignored while any reel spins or when no credit is left. The credit is spent after the spin
	/// starts.
	/// </summary>
	void StartMachine() {
		if (reelsSpinning == 0) {
			if (plotniumLeft < 1) {
				return;
			}
			if (startSound) {
				MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", startSound, 1.0f);
			}
			StartSpin();
			plotniumLeft--;

			// D2 pads to two digits, so 7 shows as "07".
			creditsText.text = plotniumLeft.ToString ("D2");
			
		}
	}

	void StartSpin () {
		// Assumes three reels. The inputs stop reels 1, 2 and 3 in that order.
		reelsSpinning = 3;
		MessageSystem.Broadcast<float>("StartSpinWithSpeed",currentSpeed);
		
	}
	
	void StartChoire() {
		if (choireSource) {
			choireSource.Play();
		}
	}
	
	void UpdateChoireVolume() {
		// The volume rises 0.1 per second and stops once it reaches 0.7, about seven seconds from
		// silence.
		if (choireSource && choireVolume < 0.7f && choireSource.isPlaying) {
			choireVolume += Time.deltaTime/10.0f;
			choireSource.volume = choireVolume;
		}
	}
	
	void CollectData(int reelNumber, int symbolNumber) {
		// reelNumber is not used, so the winning check relies on the symbols alone, in arrival
		// order.
		checkSumList.Add(symbolNumber);

	}
	
	void GameOver () {
		if (gameOverSound) {
			MessageSystem.Broadcast<AudioClip,float>("PlaySoundOneShot",gameOverSound, 1.0f);
		}

		MessageSystem.Broadcast("EndPlotMachine");
	}
	
	/// <summary>
	/// plotniumLeft jumps at once, while AddOneCredit is scheduled at 0, 0.1, 0.2 s and so on. With
	/// 3 left and amount 2, the total becomes 5, then the text ticks 04 and 05 as the invokes fire.
	/// </summary>
	public void AddCredits(int amount) {
		tempPlotniumAmount = plotniumLeft;
		plotniumLeft+=amount;
		float interval=0.1f;
		for(int i=0;i<amount;i++) {
			Invoke("AddOneCredit",interval*i);
		}
		creditsText.text = plotniumLeft.ToString("D2");

		UnlockHandle();
	}
	
	
	/// <summary>
	/// Adds credits with no sound or count-up, and also refreshes the lives display.
	/// </summary>
	public void AddCreditsFast(int amount) {
		plotniumLeft+=amount;
		creditsText.text = plotniumLeft.ToString("D2");
		livesText.text  = CampaignDataAccess.Lives.ToString ("D2");
	}

	
	/// <summary>
	/// Each call plays a credit sound, shows one more credit, broadcasts MinusPlotnium and sets
	/// gameActive again.
	/// </summary>
	public void AddOneCredit() {
		if (creditSound) {
			MessageSystem.Broadcast<AudioClip,float>("PlaySoundOneShot",creditSound, 1.0f);
		}
		tempPlotniumAmount++;
		creditsText.text = tempPlotniumAmount.ToString("D2");
		MessageSystem.Broadcast("MinusPlotnium");
		gameActive=true;
	}

	void SlotMachineInput() {
		if (clicked) {
			return;
		}
		
		clicked = true;
		
		// With no credit left, this returns before the debounce timer starts, so clicked stays set
		// until SlotMachineUnclick arrives. Otherwise it only broadcasts ReactToInput and does not
		// start the spin itself.
		switch (reelsSpinning) {
		case 0:
			if (plotniumLeft < 1) {
				return;
			}
			MessageSystem.Broadcast("ReactToInput");
			break;
		case 1:
			// Stopping the last reel schedules CheckWinnings 0.3 s later, the same delay the
			// collectors wait before reading their symbols.
			MessageSystem.Broadcast<int>("StopSpin",3);
			if (snapSound) {
				MessageSystem.Broadcast<AudioClip,float>("PlaySoundOneShot",snapSound, 1.0f);
			}
			reelsSpinning = 0;
			Invoke("CheckWinnings",0.3f);
			break;
		case 2:
			MessageSystem.Broadcast<int>("StopSpin",2);
			if (snapSound) {
				MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot",snapSound, 1.0f);
			}
			reelsSpinning = 1;
			break;
		case 3:
			// A new round starts with an empty symbol list.
			checkSumList.Clear();
			MessageSystem.Broadcast<int>("StopSpin",1);
			if (snapSound) {
				MessageSystem.Broadcast<AudioClip,float>("PlaySoundOneShot",snapSound, 1.0f);
			}
			reelsSpinning = 2;
			break;
		default:
			break;
		}
		
		// Every path that reaches this point has clicked set, so the debounce timer always starts
		// here.
		if (clicked) {
			isUnclicking=true;
		}
	}
	
	void Unclick() {
		clicked = false;
		isUnclicking = false;
	}
	
	/// <summary>
	/// Handles SlotMachineUnclick by clearing the debounce and returning the handle.
	/// </summary>
	void UnclickAndunlock() {
		clicked = false;
		isUnclicking = false;

		// Placing handle into starting position

		UnlockHandle();
	}
	
	/// <summary>
	/// A win means every collected symbol equals the one before it. For example, [2,2,2] wins with
	/// previousSymbol 2, while [2,3,2] stops at the 3 and loses. An empty list counts as won with
	/// previousSymbol −1, which falls to the default branch.
	/// </summary>
	void CheckWinnings() {
	int previousSymbol = -1;
		bool won = true;
		foreach (int itemNumber in checkSumList) {
			if (previousSymbol >= 0) {
				if (itemNumber != previousSymbol) {
					won = false;
					break;
				}
			}
			previousSymbol = itemNumber;
		}
		
		if (won) {
			CampaignDataAccess.PlotMachineWins++;
			CampaignDataAccess.PlotmachineSpeed+=accelerationStep;

			// Symbol 0 pays 1 credit and symbol 1 pays 2 credits. Symbols 2 and 3 add one or two
			// astronauts. Symbol 4 shows the vehicle prize and adds 1000 level money. The prize
			// cases delay the handle by 2 s while their animations play.
			switch (previousSymbol) {
			case 0:
				AddCredits(1);
				if(winSmallSound) {
					MessageSystem.Broadcast<AudioClip,float,float>("PlaySound",winBigSound,1.0f,1.0f);	
				} 
				UnlockHandle();
				break;
			case 1:
				AddCredits(2);
				if(winSmallSound) {
					MessageSystem.Broadcast<AudioClip,float,float>("PlaySound",winBigSound,1.0f,1.0f);	
				} 
				UnlockHandle();
				break;
			case 2:
				MessageSystem.Broadcast<int>("AddAstronauts",1);
				livesText.text = CampaignDataAccess.Lives.ToString("D2");
				ShowOneUpPrize();
				Invoke("UnlockHandle",2.0f);
				break;
			case 3:
				MessageSystem.Broadcast<int>("AddAstronauts",2);
				livesText.text  = CampaignDataAccess.Lives.ToString ("D2");
				ShowTwoUpPrize();
				Invoke("UnlockHandle",2.0f);
				break;
			case 4:
				ShowVehiclePrize();
				MessageSystem.Broadcast<int>("AddLevelMoney",1000);
				Invoke("UnlockHandle",2.0f);
				break;
			default:
				UnlockHandle();
				break;
			}

			// On a credit win plotniumLeft has already been raised, so only non-credit prizes can
			// reach zero here.
			if (plotniumLeft == 0) {
				gameActive = false;
				Invoke("GameOver", 1.5f);
			}
		} 
		else {
			CampaignDataAccess.PlotMachineWins--;
			CampaignDataAccess.PlotmachineSpeed-=decelerationStep;
			if (plotniumLeft == 0) {
				gameActive = false;
				Invoke("GameOver", 0.9f);
			}
			UnlockHandle();
		}

    	// Reports the outcome together with reel1's current speed.
    	string myCustomEvent = won ? "PlotmachineWin" : "PlotmachineLose";
		var attributes = new Dictionary<string, object> ();
		attributes.Add ("ReelSpeed",reel1.currentSpeed);
        
		Analytics.CustomEvent(myCustomEvent,attributes);

	}

	/// <summary>
	/// Silences the choir and resets its volume. After the restart 1.5 s later, UpdateChoireVolume
	/// ramps it up again from zero.
	/// </summary>
	void StartPrizeEffect () {
		choireSource.Stop();
		choireVolume = 0.0f;
		Invoke ("ContinueChoire", 1.5f);
		MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", prizeSound, 1.0f);
		fadeEffectManager.PlayTransform("FadeIn");
		prizeBackgroundManager.PlayTransform("ScaleUp");
		youTextManager.PlayTransform("ScaleUp");
		gotTextManager.PlayTransform("ScaleUp"); 

	}

	void ContinueChoire () {
		choireSource.Play();
	}

	void ShowOneUpPrize () {
        // Plotnium Tune Friendliness
        StartPrizeEffect();
        oneUpIconManager.PlayTransform("MoveIn");
		oneUpTextManager.PlayTransform("ScaleUp");
	}

    void ShowTwoUpPrize()
    {
        // Plotnium Tune Friendliness
        StartPrizeEffect();
        twoUpIconManager.PlayTransform ("MoveIn");
		twoUpTextManager.PlayTransform("ScaleUp");
	}

    void ShowGearPrize()
    {
        // Plotnium Tune Friendliness
        StartPrizeEffect();
        gearIconManager.PlayTransform("MoveIn");
        aGearTextManager.PlayTransform("ScaleUp");
    }

    /// <summary>
    /// The vehicle prize reuses the gear prize visuals.
    /// </summary>
    void ShowVehiclePrize()
    {
        // Plotnium Tune Friendliness
        ShowGearPrize();
	}

	void UnlockHandle() {
		MessageSystem.Broadcast("UnlockHandle");
	}

	IEnumerator InfoScreenFlip () {
		yield return null;
	}


	public void WatchAds() {
		Debug.Log ("Watchnig Ads!");
	}
}

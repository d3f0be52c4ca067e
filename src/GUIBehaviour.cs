using UnityEngine;

public class GUIBehaviour : MonoBehaviour 
{
	public GameManager gameManager;
	public BriefingBehaviour briefingMenu;
	public BoosterMenuBehaviour boosterMenu;
	public VehicleMenuBehaviour vehicleMenu;
	public ShopMenuBehaviour shopMenu;

	public System.Action<GUIBehaviour> OnNextState;
	public System.Action<GUIBehaviour> OnPreviousState;
	public System.Action	OnExitGUI;
	
	private Wallet wallet;
	private StateMachine<GUIBehaviour> stateMachine;

	/// <summary>
	/// Gets the GUI wallet.
	/// </summary>
	/// <value>The GUI wallet.</value>
	public Wallet GUIWallet
	{
		get { return wallet; }
	}
	
	public StateMachine<GUIBehaviour> SMachine
	{
		get{ return stateMachine; }
	}
	
	private void Awake()
	{
		// Access for GUI wallet
		wallet = Wallet.AccessWallet(this);
		// Subscribed in Awake so the briefing can report its next button before Init runs.
		briefingMenu.OnNextButtonVisible += OnBriefingNextButtonVisible;

		stateMachine = new StateMachine<GUIBehaviour>(this);
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init()
	{
		HideGUI();
		// The state changes before briefingMenu.Init, so the briefing is already current when its
		// next button appears.
		stateMachine.ChangeActionState(GUIBriefingState.GetInstance);
		briefingMenu.Init();
	}
	
	/// <summary>
	/// Hide all GUI Windows
	/// </summary>
	public void HideGUI()
	{
		briefingMenu.gameObject.SetActive(false);
		boosterMenu.gameObject.SetActive(false);
		vehicleMenu.gameObject.SetActive(false);
		shopMenu.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Exit the GUI.
	/// </summary>
	public void ExitGUI()
	{
		if(OnExitGUI != null)
			OnExitGUI();
	}

	private void OnBriefingNextButtonVisible()
	{
		// Menu focus moves only while the briefing is current; later notices are ignored.
		if(stateMachine.CurrentState == GUIBriefingState.GetInstance)
		{
			gameManager.ChangeControlFocus(gameManager.menuNavigator);
		}
	}
	
	/// <summary>
	/// On Next button pressed.
	/// </summary>
	public void OnNextButton()
	{
		// Next and previous go through the current state's handlers, which each state adds on
		// enter and removes on exit.
		if(OnNextState != null)
			OnNextState(this);
	}
	
	/// <summary>
	/// On Previous button pressed.
	/// </summary>
	public void OnPreviousButton()
	{
		if(OnPreviousState != null)
			OnPreviousState(this);
	}

	public void OnShopButton()
	{
		stateMachine.ChangeActionState(GUIShopState.GetInstance);
	}
}

using UnityEngine;
using Store;

public class ShopMenuBehaviour : MonoBehaviour
{


	/// <summary>
	/// A persisted sale: index into saleProducts and the date range, end exclusive. Index -1 marks
	/// a first run, -2 an unknown product id.
	/// </summary>
	public struct SaleData
	{
		public int productIndex;
		public System.DateTime startDate;
		public System.DateTime endDate;

		public SaleData(int index, System.DateTime start, System.DateTime end)
		{
			productIndex = index;
			startDate = start;
			endDate = end;
		}
	}

	private const string textAdsNotRemoved = "Any purchase removes forced ads!";
	private const string textAdsRemoved = "Forced ads removed!";

	public GUIBehaviour guiBehaviour;
	public float retryConnectDelay = 3f;

	public System.DayOfWeek saleStartDay;
	public System.DayOfWeek saleEndDay;

	public MenuNavigator menuNavigator;
	public MenuNavigatorTrack cancelButton;

	public AnimatedTextMeshCounter moneyAnimCounter;

	public tk2dTextMesh headerText;
	public StateScaler3D headerAnimator;
	public tk2dTextMesh removeAdsText;
	public tk2dTextMesh connectingText;
	public ProductTimer nextSaleTimer;

	public tk2dUIScrollableArea scrollableArea;
	public ScrollableAreaNavigatorTrack scrollNavigatorTrack;

	public SaleScheduler saleScheduler;

	public ProductBehaviour[] products; 
	public ProductBehaviour[] saleProducts;

	private SaleData currentSale;
	private bool retryConnect;
	private float timer;
	private float connectAnimTimer;
	private int connectAnimIndex;

	public ProductBehaviour CurrentSale { get { return saleProducts[currentSale.productIndex]; } }

	// Use this for initialization
	void Start ()
	{
		nextSaleTimer.OnTimeEnd += TimeEnd;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (retryConnect)
		{
			timer += Time.deltaTime;
			if (timer > retryConnectDelay)
			{
				retryConnect = false;
				timer = 0;
				bwStoreController.Instance.InitializePurchasing();
			}
			UpdateConnectTextAnimation();
		}
	}

	public void Initialize()
	{
		//test to see if products can even be sold
		if (saleStartDay == saleEndDay)
		{
			//don't even bother with anything else, just exit
			//going to shop will result in a standard flash of purple
			//as no purchases can actually be made
			return;
		}

		menuNavigator.SetCurrentPosition(cancelButton, true, false);
		//hide shit
		scrollableArea.gameObject.SetActive(false);
		headerText.gameObject.SetActive(false);
		removeAdsText.gameObject.SetActive(false);
		connectingText.gameObject.SetActive(true);

		//Toggle adss removed message on the basis of the lock status
		if (GameDataAccess.AdsRemoved)
		{
			removeAdsText.text = textAdsRemoved;
		}
		else
		{
			removeAdsText.text = textAdsNotRemoved;  
		}

		//Set money counter
		moneyAnimCounter.SetAmountImmediate(guiBehaviour.GUIWallet.RemainingMoney);

		//prepare storecontorller
		InitializeStoreController();
	}

	void InitializeStoreController()
	{
		retryConnect = false;
		timer = 0f;

		// Subscribing only while uninitialized; if already initialized the callback is called
		// directly so the shop still opens.
		if (!bwStoreController.Instance.IsInitialized())
		{
			bwStoreController.Instance.onInitialized -= OnStoreControllerInitialized;
			bwStoreController.Instance.onInitialized += OnStoreControllerInitialized;
		}
		else
		{
			OnStoreControllerInitialized(true);
		}
	}

	void OnStoreControllerInitialized(bool success)
	{
		if (!success)
		{
			//retry after delay
			retryConnect = true;
			timer = 0f;
			return;
		}

		retryConnect = false;
		timer = 0f;

		//listen to purchase events
		bwStoreController.Instance.onPurchaseResult -= PurchaseResult;
		bwStoreController.Instance.onPurchaseResult += PurchaseResult;

		//open shit
		scrollableArea.gameObject.SetActive(true);
		scrollableArea.SetScrollPercentWithoutEvent(0f);
		headerText.gameObject.SetActive(true);
		removeAdsText.gameObject.SetActive(true);
		connectingText.gameObject.SetActive(false);

		//Check if there is a sale on today
		currentSale = GameDataAccess.CurrentSaleProduct;
		// Index 0 is left out here, so a stored sale on the first sale product is not refreshed at
		// this point.
		if (currentSale.productIndex > 0 || currentSale.productIndex == -2)
		{
			UpdateCurrentSale();
		}
		
		//reset all sale items
		foreach (var item in saleProducts)
		{
			item.gameObject.SetActive(false);
		}
		
		//initialize all game items
		foreach (var item in products)
		{
			item.Initialize();
			item.stateRotator.ChangeRotationState("1");
		}

		//animate header
		headerAnimator.ChangeScalingState("1");

		if (currentSale.productIndex == -1)
		{
			//this is first start, build initial
			currentSale.startDate = System.DateTime.Today;
			currentSale.endDate = System.DateTime.Today.AddDays(7);
			currentSale.productIndex = NextSalesProduct();
			GameDataAccess.CurrentSaleProduct = currentSale;
		}
		else if (CheckIfSaleOld())
		{
			//sale is over, get new one
			UpdateCurrentSale();
		}

		// The start date is inclusive and the end date exclusive.
		if (CheckIfSaleOn())
		{
			SaleStart();
		}
		else
		{
			Debug.Log ("Too early!");
			NextSaleStart();
		}

		Debug.Log("Product is: " + currentSale.productIndex + "; Sale is: "+ currentSale.startDate + " to " + currentSale.endDate);
	}

	private void SaleStart()
	{
		Debug.Log ("It's sale time!!!");

		//stop and hide the timer
		nextSaleTimer.StopTimer();
		nextSaleTimer.gameObject.SetActive(false);

		//activate sale product
		saleProducts[currentSale.productIndex].gameObject.SetActive(true);
		saleProducts[currentSale.productIndex].Initialize(currentSale.endDate);
		// SaleEnd unsubscribes this handler, so each SaleStart pairs with one SaleEnd.
		saleProducts[currentSale.productIndex].OnTimeEnd += SaleEnd;
		saleProducts[currentSale.productIndex].stateRotator.ChangeRotationState("1");

		//Update Navigation for LEFT-RIGHT Track
		products[0].navigatorTrack.LEFT = saleProducts[currentSale.productIndex].navigatorTrack;
		scrollNavigatorTrack.startingPosition = saleProducts[currentSale.productIndex].navigatorTrack;
	}

	private void NextSaleStart()
	{
		//show the timer
		nextSaleTimer.gameObject.SetActive(true);
		//set the timer to the correct time
		nextSaleTimer.SetDate(currentSale.endDate);
		nextSaleTimer.StartTimer();
		nextSaleTimer.stateRotator.ChangeRotationState("1");

		//Update Navigation for LEFT-RIGHT Track
		products[0].navigatorTrack.LEFT = null;
		scrollNavigatorTrack.startingPosition = products[0].navigatorTrack;
	}

	private void SaleEnd(ProductIDs productId)
	{
		Debug.Log ("Too early!");
		saleProducts[GetProductIndexFromId(productId)].OnTimeEnd -= SaleEnd;
		//hide sale product
		saleProducts[GetProductIndexFromId(productId)].gameObject.SetActive(false);

		//Update Navigation for LEFT-RIGHT Track
		if (scrollNavigatorTrack.CurrentPosition == saleProducts[GetProductIndexFromId(productId)].navigatorTrack)
		{
			scrollNavigatorTrack.SetManualFocus(products[0].navigatorTrack);
			products[0].navigatorTrack.LEFT = null;
			scrollNavigatorTrack.startingPosition = products[0].navigatorTrack;
		}

		UpdateCurrentSale();
		// Negative indices count as no sale here, so only those show the countdown.
		if (currentSale.productIndex >= 0)
		{
			SaleStart();
		}
		else
		{
			NextSaleStart();
		}
	}

	private void TimeEnd()
	{
		UpdateCurrentSale();
		if (currentSale.productIndex >= 0)
		{
			SaleStart();
		}
		else
		{
			NextSaleStart();
		}
	}

	public void UpdateCurrentSale()
	{
		// Ids outside the four sale products map to -2, which CheckIfSaleOn treats as no sale.
		currentSale.productIndex = GetProductIndexFromId(saleScheduler.GetTodaysSale(GetToday()));
		currentSale.startDate = saleScheduler.GetSaleStartDay(GetToday());
		currentSale.endDate = saleScheduler.GetSaleEndDay(GetToday());

		//store today's stuff
		GameDataAccess.CurrentSaleProduct = currentSale;
	}

	System.DateTime GetNow()
	{
		return System.DateTime.Now;
	}

	System.DateTime GetToday()
	{
		return System.DateTime.Today;
	}

	/// <summary>
	/// Steps after the stored index and wraps to 1, never 0. From -1 on first run this yields 0
	/// unless the list is one long.
	/// </summary>
	int NextSalesProduct()
	{
		int index = GameDataAccess.CurrentSaleProduct.productIndex;
		index++;
		if (index >= saleProducts.Length)
		{
			index = 1;
		}
		return index;
	}

	public int GetProductIndexFromId(ProductIDs id)
	{
		switch (id) 
		{
		case ProductIDs.product_sale_1:
			return 0;
		case ProductIDs.product_sale_2:
			return 1;
		case ProductIDs.product_sale_3:
			return 2;
		case ProductIDs.product_sale_4:
			return 3;
		default:
			return -2;
		}
	}

	public int GetNextSaleFromTime(System.DateTime today)
	{
		System.TimeSpan daySpan = today - currentSale.endDate;
		int index = daySpan.Days;
		// Folds the day count into 1..Length-1 by steps of Length-1. Example: 4 products, 7 days:
		// 7-3-3 = 1.
		while (index > (saleProducts.Length -1))
		{
			index -= (saleProducts.Length -1);
		}

		//can't have today's product as next product, as it's just been changed and the new one prepared
		//to correct, move it to next
		if (index == 0)
		{
			index ++;
		}
		return index;
	}

	private bool CheckIfSaleOn()
	{
		if (currentSale.productIndex < 0)
		{
			return false;
		}

		if (System.DateTime.Today >= currentSale.startDate && System.DateTime.Today < currentSale.endDate)
		{
			return true;
		}

		return false;
	}

	bool CheckIfDateInRange(System.DateTime current, System.DateTime start, System.DateTime end)
	{
		if (current >= start && current < end)
		{
			return true;
		}
		
		return false;
	}

	private bool CheckIfSaleOld()
	{
		currentSale = GameDataAccess.CurrentSaleProduct;
		if (currentSale.productIndex == -1)
		{
			return true;
		}

		if (System.DateTime.Today >= currentSale.endDate)
		{
			return true;
		}

		return false;
	}

	public int DaySpanForward(System.DayOfWeek start, System.DayOfWeek end)
	{
		// Adding 7 keeps the result 0..6 for any pair. Example: Friday(5) to Monday(1) = (1-5+7)%7
		// = 3.
		return ((end - start + 7) % 7);
	}

	int DaySpanBackward(System.DayOfWeek start, System.DayOfWeek end)
	{
		// Days back as a non-positive number. Example: Monday back to Friday = -3.
		return -((start - end + 7) % 7);
	}

	public System.DateTime GetNextWeekDay(System.DateTime start, System.DayOfWeek day)
	{
		return start.AddDays(DaySpanForward(start.DayOfWeek, day));
	}
	
	public System.DateTime GetPreviousWeekDay(System.DateTime start, System.DayOfWeek day)
	{
		return start.AddDays(DaySpanBackward(start.DayOfWeek, day));
	}

	//Other Fun Stuff
	private void UpdateMoney()
	{
		//update display of player wallet
		moneyAnimCounter.SetAmount(guiBehaviour.GUIWallet.RemainingMoney, 100);
	}

	private void UpdateConnectTextAnimation()
	{
		connectAnimTimer += Time.deltaTime;
		if (connectAnimTimer > 0.5f)
		{
			connectAnimTimer = 0;
			connectAnimIndex++;
			// Cycles through no dots and one to three dots, one step per half second.
			if (connectAnimIndex > 3)
			{
				connectAnimIndex = 0;
			}

			if (connectAnimIndex == 0)
			{
				connectingText.text = "Connecting";
			}
			else
			{
				connectingText.text += ".";
			}
		}
	}

	//callback method for the one of purchases
	void PurchaseResult (bool success, ProductIDs prodID, int value)
	{
		if (success)
		{
			// Any successful purchase also removes forced ads.
			Debug.Log(prodID + " purchase successful! Added " + value + " to wallet");
			guiBehaviour.GUIWallet.AddMoney (value);
			GameDataAccess.AdsRemoved = true;
			removeAdsText.text = textAdsRemoved;
			UpdateMoney();
		}
	}

	//Unsubscribe all events when exiting shop
	//Purchase ends this through menu switch
	public void ExitShop()
	{
		bwStoreController.Instance.onPurchaseResult -= PurchaseResult;
	}

	[ContextMenu("Set Starter Sale")]
	public void SetStarterSale()
	{
		// Resets the stored sale so the next shop open builds the first-run sale.
		GameDataAccess.CurrentSaleProduct = new SaleData(-1, System.DateTime.Today, System.DateTime.Today);
	}
}

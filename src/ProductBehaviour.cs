/*
 * Shows one store product's price and value, plus a countdown when given an end date. When that
 * time runs out, or has already passed at Initialize, the product hides itself and reports its
 * productID through OnTimeEnd.
 */
using UnityEngine;

public class ProductBehaviour : MonoBehaviour {

	public ProductIDs productID;
	public tk2dTextMesh price;
	public tk2dTextMesh value;
	public ProductTimer timer;
	public tk2dUIItem buyButton;
	public MenuNavigatorTrack navigatorTrack;
	public StateRotator stateRotator;

	public System.Action<ProductIDs> OnTimeEnd;

	void Awake () 
	{
		timer.OnTimeEnd += TimeEnd;
		navigatorTrack.uiItem = buyButton;
	}

	void Start () 
	{

	}
	
	void Update () 
	{
	
	}

	public void Initialize(System.DateTime endDate)
	{
		gameObject.SetActive(true);
		LoadPriceAndValue();
		timer.SetDate(endDate);

		if(System.DateTime.Now < endDate)
		{
			timer.gameObject.SetActive(true);
			timer.StartTimer();
		}
		else
		{
			TimeEnd();
		}
	}

	public void Initialize()
	{
		gameObject.SetActive(true);
		HideTimer();

		LoadPriceAndValue();
	}

	void LoadPriceAndValue()
	{
		price.text = bwStoreController.Instance.GetProductCurrency(productID) + " " + bwStoreController.Instance.GetProductPrice(productID).ToString();
		int val = 0;
		// A product missing from productValue shows "+0", since TryGetValue leaves val at 0.
		bwStoreController.Instance.productValue.TryGetValue(productID, out val);
		// The format puts a literal space before the last three digits, so 12500 shows as "+12
		// 500".
		value.text = "+" + val.ToString("# ##0");
	}

	void HideTimer()
	{
		timer.StopTimer();
		timer.gameObject.SetActive(false);
	}

	void TimeEnd()
	{
		HideTimer();
		gameObject.SetActive(false);
		if(OnTimeEnd != null)
		{
			OnTimeEnd(productID);
		}

		Debug.Log(productID + " ended!");
	}

	void OnBuy()
	{
		Debug.Log("Bought product "+productID);
		bwStoreController.Instance.BuyProductID(productID);
	}
}

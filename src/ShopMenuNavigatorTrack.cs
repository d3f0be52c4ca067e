/*
 * Holds shop list sizing and links the first product's left move to the current sale item. Each
 * item takes 1/itemAmount of the content, e.g. 4 items gives 0.25.
 */
using UnityEngine;

public class ShopMenuNavigatorTrack : MonoBehaviour 
{
	public ShopMenuBehaviour shopMenuBehaviour;

	public int itemAmount;
	private float itemLength;
	private float itemLengthPercentage;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void Initialize()
	{
		itemLength = shopMenuBehaviour.scrollableArea.ContentLength / itemAmount;
		itemLengthPercentage = 1f / itemAmount;
	}

	void SaleStart()
	{
		shopMenuBehaviour.products[0].navigatorTrack.LEFT = shopMenuBehaviour.CurrentSale.navigatorTrack;
	}

	void SaleEnd()
	{
		
	}
}

/*
 * Shows a modal purchase prompt for one product and reports the player's choice through callbacks
 * given to Init. Init fills in the display, enables Purchase only when money covers the price,
 * moves menu focus to Cancel, and activates the dialog. OnPurchase and OnCancel run the stored
 * callback and then hide the dialog. The display setters skip any display field that is not
 * assigned.
 */
using UnityEngine;
using System;

public class PurchaseDialogBehaviour : MonoBehaviour 
{
	public tk2dSprite productIcon;
	public tk2dTextMesh productName;
	public tk2dTextMesh productDescription;
	public tk2dTextMesh productPrice;
	public tk2dUIItem purchaseButton;
	public tk2dUIItem cancelButton;
	public ButtonEnabler purchaseEnabler;
	public MenuNavigator menuNavigator;
	public MenuNavigatorTrack cancelTrack;
	
	// Hack event system
	private Action OnExternalPurchase;
	private Action OnExternalCancel;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void SetIcon(string iconName)
	{
		if(productIcon != null)
		{
			productIcon.SetSprite(iconName);	
		}
	}
	
	public void SetName(string text)
	{
		if(productName != null)
		{
			productName.text = text;	
		}
	}
	
	public void SetDescription(string text)
	{
		if(productDescription != null)
		{
			productDescription.text = text;	
		}
	}
	
	public void SetPrice(string text)
	{
		if(productPrice != null)
		{
			productPrice.text = text;	
		}
	}
	
	public void SetPrice(int price)
	{
		if(productPrice != null)
		{
			productPrice.text = price.ToString();
		}
	}
	
	public void EnablePurchase(bool enable)
	{
		if(purchaseEnabler != null)
		{
			purchaseEnabler.EnableButton(enable);	
		}
	}
	
	/// <summary>
	/// Clears the delegates first, so only the callbacks from this call run. With price 300 and
	/// money 250, Purchase is disabled.
	/// </summary>
	public void Init(string iconName, string name, int price, int money, string description, Action newOnPurchase, Action newOnCancel)
	{
		SetIcon(iconName);
		SetName(name);
		SetPrice(price);
		SetDescription(description);
		
		OnExternalPurchase = null;	// Reset delegate
		OnExternalCancel = null;	// Reset delegate
		
		OnExternalPurchase += newOnPurchase;
		OnExternalCancel += newOnCancel;
		EnablePurchase(money >= price);
		// Puts focus on Cancel by default before the dialog becomes visible.
		menuNavigator.SetCurrentPosition(cancelTrack, true, false);
		
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// The callback runs before the dialog hides, while it is still active.
	/// </summary>
	public void OnPurchase()
	{
		if(OnExternalPurchase != null)
		{
			OnExternalPurchase();	
		}
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Hides the dialog after the cancel callback, as OnPurchase does.
	/// </summary>
	public void OnCancel()
	{
		if(OnExternalCancel != null)
		{
			OnExternalCancel();	
		}
		gameObject.SetActive(false);
	}
}

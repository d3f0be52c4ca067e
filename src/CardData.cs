/*
 * A serializable record for each card, holding its text, its star and unlock counts, its type, its
 * store keys and its unlock state.
 */
using System;
using UnityEngine;

[Serializable]
public struct CardData
{
	public string name, imagePath;
	public int stars;
    public int unlockAmount;
	public CardType cardType;
	public string hint;
	public string flavorText;
	public bool isBuyLocked;
	/// <summary>
	/// These three flags and the object reference below are kept out of the Inspector.
	/// </summary>
	[HideInInspector]
	public bool isUnlocked, isNewUnlocked, hasBeenOpenedFirstTime;
	[HideInInspector]
	public GameObject gameObject;
	public string androidKey;
	public string iosKey;
}

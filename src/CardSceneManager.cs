/*
 * Loads two scenes additively and switches between a card house view and a card collection view in
 * response to broadcast messages. It also reports the ads-shown count to Unity Analytics when the
 * application pauses or quits.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class CardSceneManager : MonoBehaviour {
		
	[Header("Audio")]
	public AudioClip backgroundMusic;

	public GameObject house;
	public GameObject collection;

	// Use this for initialization
	void Start () {
		// GameObject.Find only returns active objects, so the collection must be looked up here,
		// before it is deactivated below.
		collection = GameObject.Find("CardCollection");
		house = GameObject.Find("CardHouse");

		collection.SetActive(false);
		if(backgroundMusic)
		{
			MessageSystem.Broadcast<AudioClip,bool>("PlayMusic", backgroundMusic, true);
		}
	}
	
	void Awake()
	{
		// Awake runs before Start, so the scenes and listeners are set up before Start looks for
		// their objects.
		Application.LoadLevelAdditive("cardTestRoom");
		Application.LoadLevelAdditive("cardTestRoom2D");
		MessageSystem.AddListener<bool>("ChangeSceneToCardHouse", ChangeToCardHouse);
		MessageSystem.AddListener<bool>("ChangeSceneToCardCollection", ChangeToCardCollection);
	}
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The bool argument is unused. It matches the listener signature.
	/// </summary>
	public void ChangeToCardHouse(bool b)
	{
		house.SetActive(true);
		collection.SetActive(false);
	}

	public void ChangeToCardCollection(bool b)
	{
		collection.SetActive(true);
		house.SetActive(false);
	}
	
	void OnApplicationQuit()
	{
		string eventName = "AdsPerSession";
		var parameters = new Dictionary <string, object>(); 
		parameters.Add("Ads", GameDataAccess.adsShown);
		Analytics.CustomEvent(eventName,parameters);
	}

	
	void OnApplicationPause(bool isPaused)
	{
		if(isPaused){
			string eventName = "AdsPerSession";
			var parameters = new Dictionary <string, object>(); 
			parameters.Add("Ads", GameDataAccess.adsShown);
			Analytics.CustomEvent(eventName,parameters);
			// The counter resets only on pause, so a quit reports the ads shown since the last
			// pause.
			GameDataAccess.adsShown = 0;
		}
	}
	
}

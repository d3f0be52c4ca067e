/*
 * Holds the booster catalogue read from an XML text resource, its split into astronaut, ship and
 * level lists, and the boosters the player has activated for the next run. Awake deserializes the
 * catalogue, calls Load on each entry, then sorts it, so sorting sees the loaded category and
 * lastUsedSlot values. When the "GameStateGameEnter" message arrives, the activated boosters are
 * copied into lastUsedBoosters, spent against the GameManager, and cleared. A later
 * "PlayerSpawnBuss" message spends the astronaut ones again from that copy. Inspector flags can
 * force boosters to run at launch, and context menu entries write the catalogue to XML or change
 * every booster's level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

public class BoosterManager : MonoBehaviour {
	public GameManager gameManager;
	public Transform boosterMenu;

	//in game boosters
	private List<AbstractBooster> boosters = new List<AbstractBooster> ();

	// all boosters
	public List<AbstractBooster> allBoosters = new List<AbstractBooster> ();
	/// <summary>
	/// Filled only by SortBoosters, and GetBoosterByCategory hands out these same list objects, so
	/// callers share and can change them.
	/// </summary>
	public List<AbstractBooster> astronautBoosters = new List<AbstractBooster> ();
	public List<AbstractBooster> vehicleBoosters = new List<AbstractBooster> ();
	public List<AbstractBooster> levelBoosters = new List<AbstractBooster> ();
	/// <summary>
	/// SortBoosters seeds this with boosters whose lastUsedSlot is above zero. Each launch then
	/// replaces it with a copy of the activated list.
	/// </summary>
	public List<AbstractBooster> lastUsedBoosters = new List<AbstractBooster> ();

	/// <summary>
	/// Each flag makes CheckDebugs execute the matching catalogue booster at launch, on top of
	/// whatever the player activated.
	/// </summary>
	[Header("Force Booster")]
	public bool dPlayerAir;
	public bool dPlayerShield;
	public bool dPlayerPunch;
	public bool dShipShield;
	public bool dShipRegen;
	public bool dShipFire;
	public bool dShipTesla;
	public bool dLevelPlotnium;
	public bool dLevelTime;
	public bool dLevelEscape;

	/// <summary>
	/// DeSerializeBoosters replaces allBoosters, so loading and sorting must follow it.
	/// SortBoosters appends to the category lists, so a second call would list every booster twice.
	/// </summary>
	private void Awake() {
		if( gameManager == null )
			gameManager = this.GetComponent<GameManager>();
		MessageSystem.AddListener( "GameStateGameEnter", new Callback( OnLaunch ) );
		MessageSystem.AddListener( "PlayerSpawnBuss", new Callback( OnPlayerSpawnBuss ) );
		DeSerializeBoosters();
		LoadBoosters();
		SortBoosters();
	}

	private void OnLaunch() {
		if( gameManager != null ) {
			// A copy is taken because boosters.Clear below would otherwise empty the list kept for
			// the respawn handler.
			lastUsedBoosters = new List<AbstractBooster>(boosters);
			for( int i = 0; i < boosters.Count; i++ ) {
				if( boosters[i] != null )
		        boosters[i].SpendBooster( gameManager );
			}
			// Forced boosters go through ExecuteBooster directly rather than SpendBooster, after
			// the player's own boosters.
			CheckDebugs();
		}
		// Runs even when gameManager is null, so activations are dropped without being spent.
		boosters.Clear();
	}

	private void OnPlayerSpawnBuss()
	{
		// Only astronaut boosters are spent again on respawn; ship and level boosters take effect
		// once per launch.
		for( int i = 0; i < lastUsedBoosters.Count; i++ ) {
			if (lastUsedBoosters[i] != null && lastUsedBoosters[i].boosterCategory == AbstractBooster.BoosterCategory.ASTRONAUT)
				lastUsedBoosters[i].SpendBooster (gameManager);
		}
	}

	/// <summary>
	/// Add allows the same booster twice, and Remove takes out only its first occurrence.
	/// </summary>
	public void AddActivatedBooster( AbstractBooster booster ) {
		boosters.Add( booster );
	}

	public void RemoveActivatedBooster( AbstractBooster booster ) {
		boosters.Remove( booster );
	}

	public void BoosterMenuToggle() {
		boosterMenu.gameObject.SetActive( !boosterMenu.gameObject.activeSelf );
	}

	public void LoadBoosters() {
		foreach( AbstractBooster boost in allBoosters ) {
			boost.Load();
		}
	}

    /// <summary>
    /// Appends nine fresh instances without clearing allBoosters, so each call adds another full
    /// set; ShipFlamesBooster is not among them.
    /// </summary>
    public void CreateBoosters() {
		allBoosters.Add( new PlayerShieldBooster() );
		allBoosters.Add( new PlayerPunchBooster() );
		allBoosters.Add( new PlayerAirBooster() );
		allBoosters.Add( new ShipShieldBooster() );
		allBoosters.Add( new ShipRegenerationBooster() );
		allBoosters.Add( new ShipTeslaBooster() );
		allBoosters.Add( new LevelEscapeCapsuleBooster() );
		allBoosters.Add( new LevelExtraTimeBooster() );
		allBoosters.Add( new LevelPlotniumMultiplierBooster() );
    }

	/// <summary>
	/// Returns the first match in allBoosters, or null. CheckDebugs calls ExecuteBooster on the
	/// result, so every flagged type must be in the catalogue.
	/// </summary>
	public AbstractBooster GetBoosterByType( AbstractBooster.BoosterType boosterType ) {
		foreach( AbstractBooster booster in allBoosters ) {
			if( booster.boosterType == boosterType )
				return booster;
		}
		return null;
	}

	/// <summary>
	/// Returns the live lists built by SortBoosters, or null for any category not listed here.
	/// </summary>
	public List<AbstractBooster> GetBoosterByCategory( AbstractBooster.BoosterCategory boosterCategory ) {
		switch( boosterCategory ) {
		case AbstractBooster.BoosterCategory.ASTRONAUT:
			return astronautBoosters;
		case AbstractBooster.BoosterCategory.SHIP:
			return vehicleBoosters;
		case AbstractBooster.BoosterCategory.LEVEL:
			return levelBoosters;
		}
		return null;
	}
    //all Boosters list in order categories
    public void SortBoosters() {
        foreach (AbstractBooster booster in allBoosters)
        {
            switch (booster.boosterCategory) {
                case AbstractBooster.BoosterCategory.ASTRONAUT:
                astronautBoosters.Add(booster);
                    break;
                case AbstractBooster.BoosterCategory.SHIP:
                    vehicleBoosters.Add(booster);
                    break;
                case AbstractBooster.BoosterCategory.LEVEL:
                    levelBoosters.Add(booster);
                    break;
            }
            // A slot above zero marks a booster used last time, so it is offered again without a
            // new launch.
            if( booster.lastUsedSlot > 0 ) {
                lastUsedBoosters.Add(booster);
            }
        }
    }
    public void CheckDebugs() {
		if( dPlayerAir ) { GetBoosterByType( AbstractBooster.BoosterType.ASTRONAUT_AIR_BOOSTER ).ExecuteBooster( gameManager ); }
		if( dPlayerShield ) { GetBoosterByType( AbstractBooster.BoosterType.ASTRONAUT_SHIELD_BOOSTER ).ExecuteBooster( gameManager ); }
		if( dPlayerPunch ) { GetBoosterByType( AbstractBooster.BoosterType.ASTRONAUT_PUNCH_BOOSTER ).ExecuteBooster( gameManager ); }
		if( dShipShield ) { GetBoosterByType( AbstractBooster.BoosterType.SHIP_SHIELD_BOOSTER ).ExecuteBooster( gameManager ); }
		if( dShipRegen ) { GetBoosterByType( AbstractBooster.BoosterType.SHIP_REGENERATION_BOOSTER ).ExecuteBooster( gameManager ); }
		if( dShipFire ) { GetBoosterByType( AbstractBooster.BoosterType.SHIP_FLAMES_BOOSTER ).ExecuteBooster( gameManager ); }
		if( dShipTesla ) { GetBoosterByType( AbstractBooster.BoosterType.SHIP_TESLA_BOOSTER ).ExecuteBooster( gameManager ); }
		if( dLevelPlotnium ) { GetBoosterByType( AbstractBooster.BoosterType.LEVEL_PLOTNIUM_MULTIPLIER_BOOSTER ).ExecuteBooster( gameManager ); }
		if( dLevelTime ) { GetBoosterByType( AbstractBooster.BoosterType.LEVEL_EXTRA_TIME_BOOSTER ).ExecuteBooster( gameManager ); }
		if( dLevelEscape ) { GetBoosterByType( AbstractBooster.BoosterType.LEVEL_ESCAPECAPSULE_BOOSTER ).ExecuteBooster( gameManager ); }
    }
    //Run in Editor To end serialise boosters data in XML
    [ContextMenu("Serialise Boosters")]
    public void SerializeBoosters() {
        // XmlSerializer has to be told each concrete subclass to handle the polymorphic list; a
        // new booster class must be added here and to the matching array in DeSerializeBoosters.
        Type[] Types = {typeof (PlayerShieldBooster), typeof (PlayerAirBooster), typeof (PlayerPunchBooster), typeof (ShipFlamesBooster),typeof (ShipRegenerationBooster), typeof (ShipShieldBooster), typeof (LevelEscapeCapsuleBooster), typeof (LevelExtraTimeBooster), typeof (LevelPlotniumMultiplierBooster), typeof (ShipTeslaBooster)};
        XmlSerializer mySerializer = new XmlSerializer (typeof (List<AbstractBooster>), Types);
        XmlWriterSettings settings = new XmlWriterSettings ();
        settings.Indent = true;
        settings.NewLineOnAttributes = true;
        // Writes boosters.xml under the project's Resources folder, while DeSerializeBoosters
        // reads the resource "boostersAndroid", so the written file is not the one loaded.
        using (XmlWriter writer = XmlWriter.Create (Application.dataPath + "/Resources/Boosters/boosters.xml", settings)) {
            mySerializer.Serialize (writer, allBoosters);
        }
    }
    //Deserialize Datas from XML
    [ContextMenu("DeSerialise Boosters")]
    public void DeSerializeBoosters () {
		string location = "Boosters/boostersAndroid";
		Type[] Types = {typeof (PlayerShieldBooster), typeof (PlayerAirBooster), typeof (PlayerPunchBooster), typeof (ShipFlamesBooster),typeof (ShipRegenerationBooster), typeof (ShipShieldBooster), typeof (LevelEscapeCapsuleBooster), typeof (LevelExtraTimeBooster), typeof (LevelPlotniumMultiplierBooster), typeof (ShipTeslaBooster)};
		XmlSerializer mySerializer = new XmlSerializer (typeof (List<AbstractBooster>), Types);
		// Resources.Load takes a path without extension, relative to a Resources folder; if the
		// asset is missing it returns null and reading .text throws.
		using (TextReader reader = new StringReader (Resources.Load<TextAsset>(location).text)) 
		{
			// The "as" cast yields null when the XML root is not a list of boosters, leaving
			// allBoosters null for the calls after it in Awake.
			allBoosters = mySerializer.Deserialize (reader) as List<AbstractBooster>;
		}
    }
	[ContextMenu("Max Levels")]
	public void MaxAllLevels() {
		foreach (AbstractBooster booster in allBoosters)
		{
			// Five Upgrade calls per booster match the highest boosterMaxLevel among the boosters
			// shown.
			for (int i = 0; i < 5; i++) {
				booster.Upgrade();
			}
		}
	}

	[ContextMenu("Min Levels")]
	public void MinAllLevels() {
		foreach (AbstractBooster booster in allBoosters)
		{
			for (int i = 0; i < 5; i++) {
				booster.Downgrade();
			}
		}
	}

	[ContextMenu("Test Levels")]
	public void TestLevels() {
		// Needs a non-empty catalogue; six upgrades is one more than the highest boosterMaxLevel
		// shown.
		AbstractBooster booster = allBoosters[0];
		for( int i = 0; i < 6; i++ ) {
			booster.Upgrade();
		}
	}
}

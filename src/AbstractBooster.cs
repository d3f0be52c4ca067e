/*
 * Base class for game boosters, each with a type, category, reset rule, per-level prices and
 * texts, and a level stored in PlayerPrefs. Subclasses fill the protected-set properties and
 * override ExecuteBooster and the level hooks. SpendBooster runs the effect, and Reset clears the
 * spent flag. Upgrade and Downgrade move the level within its bounds and then call Save, which
 * writes the level and last used slot under keys built from the booster type; Load reads them
 * back.
 */
using UnityEngine;
using System.Xml.Serialization;


[XmlRoot("Booster")]
public class AbstractBooster {

	public enum BoosterCategory {
		ASTRONAUT,
		SHIP,
		LEVEL
	};

	public enum BoosterResetType {
		LAUNCH,
		LEVEL,
		CAMPAIGN
	};

	public enum BoosterType {
		NULL,
		
		ASTRONAUT_SHIELD_BOOSTER,
		ASTRONAUT_PUNCH_BOOSTER,
		ASTRONAUT_AIR_BOOSTER,

		SHIP_SHIELD_BOOSTER,
		SHIP_REGENERATION_BOOSTER,
		SHIP_FLAMES_BOOSTER,
		SHIP_TESLA_BOOSTER,

		LEVEL_EXTRA_TIME_BOOSTER,
		LEVEL_ESCAPECAPSULE_BOOSTER,
		LEVEL_PLOTNIUM_MULTIPLIER_BOOSTER
	};

	/// <summary>
	/// Suffix for the PlayerPrefs key of the last used slot; for SHIP_SHIELD_BOOSTER the key
	/// becomes "SHIP_SHIELD_BOOSTER_LastUsed".
	/// </summary>
	[XmlIgnore] public readonly string lastSlotName = "_LastUsed";

	//Properties
	[XmlIgnore] public string boosterName { get; protected set; }
	[XmlIgnore] public string iconName { get; protected set; }
	[XmlIgnore] public int[] boosterPrice { get; protected set; }
	[XmlIgnore] public int[] upgradePrice { get; protected set; }
	[XmlIgnore] public int boosterLevel { get; protected set; }
	[XmlIgnore] public int boosterMaxLevel { get; protected set; }
	[XmlIgnore] public int boosterMinLevel { get; protected set; }
	[XmlIgnore] public int lastUsedSlot { get; protected set; }
	[XmlIgnore] public bool isSpend { get; protected set; }
	[XmlIgnore] public BoosterType boosterType { get; protected set; }
	[XmlIgnore] public BoosterResetType boosterResetType { get; protected set; }
	[XmlIgnore] public BoosterCategory boosterCategory { get; protected set; }
	[XmlIgnore] public string description { get; protected set; }
	[XmlIgnore] public string[] levelDescription { get; protected set; }

	/// <summary>
	/// Gives the price at the current level, or -1 when the level is outside the array; with four
	/// prices and level 2 it returns boosterPrice[2].
	/// </summary>
	public int CurrentPrice {
		get { if (boosterLevel < boosterPrice.Length && boosterLevel >= 0)
				return boosterPrice[boosterLevel];
			else
				return -1; }
	}
	/// <summary>
	/// Looks one level ahead and returns -1 at the top; with four upgrade prices, level 2 returns
	/// upgradePrice[3] and level 3 returns -1.
	/// </summary>
	public int CurrentUpgradePrice {
		get { if (boosterLevel < upgradePrice.Length - 1 && boosterLevel >= 0)
				return upgradePrice[boosterLevel+1];
			else
				return -1; }
	}
	public string CurrentUpgradeDiscription {
		get { if (boosterLevel < levelDescription.Length && boosterLevel >= 0)
				return levelDescription[boosterLevel];
			else
				return string.Empty; }
	}

	public virtual void SpendBooster(GameManager gameManager) {
		// Only boosters that reset per launch are marked spent here; level and campaign boosters
		// still execute but stay unspent.
		if (this.boosterResetType == AbstractBooster.BoosterResetType.LAUNCH)
			this.isSpend = true;

		this.ExecuteBooster(gameManager);
	}
	public virtual void Reset() {
		
		isSpend = false;
	}
	public virtual void LevelEnd() {
	}
	public virtual void LevelStart() {
	}
	public virtual void ExecuteBooster(GameManager gameManager) {
	}

	public virtual void Upgrade() {
		if (boosterLevel < boosterMaxLevel) {
			boosterLevel += 1;
		}
		// Save runs even when the level is already at its bound, so the stored value is rewritten
		// either way.
		Save ();
	}

	public virtual void Downgrade() {
		if (boosterLevel > boosterMinLevel) {
			boosterLevel -= 1;
		}
		Save ();
	}

	public virtual void Save() {
		PlayerPrefs.SetInt (this.boosterType.ToString () + this.lastSlotName, this.lastUsedSlot);
		PlayerPrefs.SetInt (this.boosterType.ToString () + "_boosterLevel", this.boosterLevel);

	}
	public virtual void Load() {
		this.lastUsedSlot = PlayerPrefs.GetInt (this.boosterType.ToString () + this.lastSlotName);
		// With no stored level the booster starts at level 1, while the slot falls back to
		// PlayerPrefs' default of 0.
		this.boosterLevel = PlayerPrefs.GetInt (this.boosterType.ToString () + "_boosterLevel", 1);
	}	

	public virtual string GetNameWithLevel() {
		return this.boosterName + " Lvl " + this.boosterLevel + "/" + this.boosterMaxLevel;
	}
	public virtual string GetDiscription() {
		string discription = this.description;

		// Appends each level text from index 0 up to and including the current level, so level 1
		// adds levelDescription[0] and levelDescription[1] on separate lines.
		for (int i = 0; i <= this.boosterLevel; i++) {
			discription += "\n" + this.levelDescription [i];
		}

		return discription;
	}

}

/*
 * Keeps the player's lasting progress in Unity PlayerPrefs: levels, checkpoints, vehicle tokens
 * and unlocks, cards, tutorial flags, the current sale, purchase and ads flags, and booster slot
 * layouts. Most properties map to one key and hit PlayerPrefs on every access, and booleans are
 * stored as 0 or 1 through Booleanise and DeBooleanise, so a key never written reads as 0 or
 * false. Tokens feed CheckVehicleUnlock, which sets unlock flags once token thresholds are met.
 * Booster slots are written one index at a time and rebuilt through a BoosterManager, with
 * GetBoosterSlot supplying defaults for slots never saved. ResetPlayerPrefs wipes every key at
 * once.
 */
using UnityEngine;


public static class GameDataAccess
{
	/// <summary>
	/// The switches below map each member to its price and unlock flag; CAPSULE is free and always
	/// unlocked, and a value outside the listed members falls to each switch's default branch.
	/// </summary>
	public enum VehicleType {
		CAPSULE = 0,
		HEAVY,
		BUSS,
		BOMMER,
		ROVER,
		EAGLE
	};
	
	/// <summary>
	/// Token totals at which CheckVehicleUnlock grants each vehicle; they ascend, so reaching one
	/// cap also meets every smaller one.
	/// </summary>
	public const int heavyVehicleTokenCap = 5;
	public const int busVehicleTokenCap = 12;
	public const int bomberVehicleTokenCap = 22;
	public const int roverVehicleTokenCap = 35;
	public const int eagleVehicleTokenCap = 50;
	public const int maxVehicleTokenCapFree = 50;
	public const int maxVehicleTokenCapMega = 50;
	
	public const int maxCards = 26;
	
	/// <summary>
	/// Prices returned by GetVehiclePrice; CAPSULE has no constant here and costs 0.
	/// </summary>
	public const int heavyVehiclePrice = 4000;
	public const int busVehiclePrice = 10000;
	public const int bomberVehiclePrice = 20000;
	public const int roverVehiclePrice = 34000;
	public const int eagleVehiclePrice = 60000;
	
	public const int plotmachinePrize 		= 1000;
	
	public const bool heavyBuyLock = false;
	public const bool busBuyLock = false;
	public const bool bombBuyLock = false;
	public const bool roverBuyLock = false;
	public const bool eagleBuyLock = false;
	
	/// <summary>
	/// Plain static fields, not PlayerPrefs keys: they start at these values each time the app
	/// starts and are not saved.
	/// </summary>
	public static bool gotHighscore = false;
	public static int adsShown = 0;
	
	/// <summary>
	/// Checkpoint grid for LatestCheckPointLevel: valid checkpoints are 0 and one below each
	/// multiple of 5, that is 4, 9, 14 and 19, with 19 as the cap. These are static and writable,
	/// so changing them changes how stored values are snapped.
	/// </summary>
	public static int checkPointStepSize = 5;
	public static int maxCheckPoint = 19;

	//Should this run the game for the first time?
	public static int FirstStart {
		get {
			return PlayerPrefs.GetInt("GameHasBeenStartedOnce");
		}
		set {
			PlayerPrefs.SetInt("GameHasBeenStartedOnce",value);
		}
	}

	// How many levels the player has completed
	public static int CompletedLevels {
		get {
			return PlayerPrefs.GetInt("GDCompletedLevels");
		}
		set {
            PlayerPrefs.SetInt("GDCompletedLevels", value);
		}
	}

	// How many Earths the player has destroyed
	public static int EarthsDestroyed {
		get {
			return PlayerPrefs.GetInt("GDEarthsDestroyed");
		}
		set {
            PlayerPrefs.SetInt("GDEarthsDestroyed", value);
		}
	}

	// Where did the player reach the first tutorial?
	public static int Tutorial1CheckpointId {
		get {
			// The key text must stay exactly as written, or values saved earlier are no longer
			// found.
			return PlayerPrefs.GetInt("Tutorial1CehckpointId");
		}
		set {
			PlayerPrefs.SetInt("Tutorial1CehckpointId", value);
		}
	}
	
    // Which was the highest number level the player has reached
	public static int RecordLevel {
		get {
			return PlayerPrefs.GetInt("GDRecordLevel");
		}
		set {
			PlayerPrefs.SetInt("GDRecordLevel",value);
		}
	}

	// Which Checkpoint level the player can start on
	public static int LatestCheckPointLevel {
		get {
			// Reading snaps the stored value down to a checkpoint and writes it back, so a get
			// also changes saved data. Stored 12: (12+1)/5 = 2.6, floored to 2, times 5 minus 1
			// gives 9. Stored 2: 3/5 floors to 0, giving -1, raised to 0. Stored 30 snaps to 29
			// and is capped at 19.
			int checkpoint = PlayerPrefs.GetInt("GDCheckPoint",0);
			checkpoint = Mathf.Max(Mathf.FloorToInt(((float)((int)checkpoint+1)/(float)checkPointStepSize))*checkPointStepSize - 1,0);

			if(checkpoint>maxCheckPoint){
				checkpoint = maxCheckPoint;
			}

			PlayerPrefs.SetInt("GDCheckPoint",checkpoint);

			return checkpoint;
		}
		set {
			int checkpoint = 0;
			
			// Values above the cap store 19 directly; others snap like the getter, so 7 stores 4,
			// 19 stores 19, and a negative value such as -3 stores 0.
			if(value>maxCheckPoint){
				checkpoint = maxCheckPoint;
			}
			else{
				checkpoint = Mathf.Max(Mathf.FloorToInt(((float)((int)(float)value+1)/(float)checkPointStepSize))*checkPointStepSize - 1,0);
			}
			
			PlayerPrefs.SetInt("GDCheckPoint",checkpoint);
		}
	}
	
	// The amount of Capsule Boss Head fragments the player has
	public static int VehicleToken {
		get {
			return PlayerPrefs.GetInt("GDVehicleToken");
		}
		set {
			PlayerPrefs.SetInt("GDVehicleToken",value);
		}
	}

	// The number of the last card earned/unlocked
	public static int CardAmount {
		get {
			return PlayerPrefs.GetInt("GDCardAmount");
		}
		set {
			PlayerPrefs.SetInt("GDCardAmount",value);
		}
	}

	// Sets the availablility of the card
	public static void SetCard(string name, bool available)
	{
		// Each card gets its own key, GDCard followed by the given name, so reading it back needs
		// the same name.
		PlayerPrefs.SetInt("GDCard" + name,DeBooleanise(available));
	}

	// Returns if the player has found the card
	public static bool GetCard(string name)
	{
		// A card never set reads 0 and comes back false.
		return Booleanise(PlayerPrefs.GetInt("GDCard" + name));
	}

	// How much a certain vehicle costs
	public static int GetVehiclePrice(VehicleType type) {
		switch(type) {
			case VehicleType.CAPSULE:
				return 0;
			case VehicleType.HEAVY:
				return heavyVehiclePrice;
			case VehicleType.BUSS:
				return busVehiclePrice;
			case VehicleType.BOMMER:
				return bomberVehiclePrice;
			case VehicleType.ROVER:
				return roverVehiclePrice;
			case VehicleType.EAGLE:
				return eagleVehiclePrice;
			default:
				return 0;
		}
	}
	
	public static bool CapsuleHeavyUnlocked {
		get {
			return Booleanise(PlayerPrefs.GetInt("GDCapsuleHeavyUnlocked"));
		}
		set {
			PlayerPrefs.SetInt("GDCapsuleHeavyUnlocked", DeBooleanise(value));
		}
	}
	
	public static bool CapsuleBussUnlocked {
		get {
			return Booleanise(PlayerPrefs.GetInt("GDCapsuleBussUnlocked"));
		}
		set {
			PlayerPrefs.SetInt("GDCapsuleBussUnlocked",DeBooleanise(value));
		}
	}
	
	public static bool CapsuleBomberUnlocked {
		get {
			return Booleanise(PlayerPrefs.GetInt("GDCapsuleBomberUnlocked"));
		}
		set {
			PlayerPrefs.SetInt("GDCapsuleBomberUnlocked",DeBooleanise(value));
		}
	}

	/// <summary>
	/// The rover and eagle keys lack the Capsule prefix used by the other three; the key strings,
	/// not the property names, decide what is read from saved data.
	/// </summary>
	public static bool CapsuleRoverUnlocked {
		get {
			return Booleanise(PlayerPrefs.GetInt("GDRoverUnlocked"));
		}
		set {
			PlayerPrefs.SetInt("GDRoverUnlocked",DeBooleanise(value));
		}
	}

	public static bool CapsuleEagleUnlocked {
		get {
			return Booleanise(PlayerPrefs.GetInt("GDEagleUnlocked"));
		}
		set {
			PlayerPrefs.SetInt("GDEagleUnlocked",DeBooleanise(value));
		}
	}

	// Returns if the player has unlocked the vehicle of the given type (aka which vehicle can they currently use?)
	public static bool IsVehicleUnlocked(VehicleType type) {
		// CAPSULE needs no stored flag and counts as unlocked from the start.
		switch(type) {
			case VehicleType.CAPSULE:
				return true;
			case VehicleType.HEAVY:
				return CapsuleHeavyUnlocked;
			case VehicleType.BUSS:
				return CapsuleBussUnlocked;
			case VehicleType.BOMMER:
				return CapsuleBomberUnlocked;
			case VehicleType.ROVER:
				return CapsuleRoverUnlocked;
			case VehicleType.EAGLE:
				return CapsuleEagleUnlocked;
			default:
				return false;
		}
	}
	
	/// <summary>
	/// Only sets flags and never clears them; CAPSULE and unknown values do nothing. Unlike
	/// CheckVehicleUnlock, this records no stat.
	/// </summary>
	public static void SetVehicleUnlocked(VehicleType type) {
		switch(type) {
			case VehicleType.HEAVY:
				CapsuleHeavyUnlocked = true;
				break;
			case VehicleType.BUSS:
				CapsuleBussUnlocked = true;
				break;
			case VehicleType.BOMMER:
				CapsuleBomberUnlocked = true;
				break;
			case VehicleType.ROVER:
				CapsuleRoverUnlocked = true;
				break;
			case VehicleType.EAGLE:
				CapsuleEagleUnlocked = true;
				break;
			default:
				break;
		}
	}

	public static bool Tutorial1Completed {
		get {
			return Booleanise(PlayerPrefs.GetInt("GDTutorial1Completed"));
		}
		set {
			PlayerPrefs.SetInt("GDTutorial1Completed",DeBooleanise(value));
		}
	}
	
	public static bool Tutorial2Completed {
		get {
			return Booleanise(PlayerPrefs.GetInt("GDTutorial2Completed"));
		}
		set {
			PlayerPrefs.SetInt("GDTutorial2Completed",DeBooleanise(value));
		}
	}


		/// <summary>
		/// Each date is split into day, month, year and whole seconds of the day under separate
		/// keys and rebuilt here. With nothing saved, productIndex reads -1 and both dates read
		/// midnight on 1 January of year 1.
		/// </summary>
		public static ShopMenuBehaviour.SaleData CurrentSaleProduct {
		get {
            ShopMenuBehaviour.SaleData sd = new ShopMenuBehaviour.SaleData();
			
			sd.productIndex = PlayerPrefs.GetInt("GDSaleProduct",-1);
			sd.startDate = new System.DateTime(PlayerPrefs.GetInt("GDSaleStartYear",1),PlayerPrefs.GetInt("GDSaleStartMonth",1),PlayerPrefs.GetInt("GDSaleStartDay",1));
			sd.startDate = sd.startDate.AddSeconds(PlayerPrefs.GetInt("GDSaleStartSeconds",0));
			sd.endDate = new System.DateTime(PlayerPrefs.GetInt("GDSaleEndYear",1),PlayerPrefs.GetInt("GDSaleEndMonth",1),PlayerPrefs.GetInt("GDSaleEndDay",1));
			sd.endDate = sd.endDate.AddSeconds(PlayerPrefs.GetInt("GDSaleEndSeconds",0));
			
			return sd;
		}
		// Time of day is rounded to whole seconds, so fractions of a second are lost, and the
		// DateTime kind is not stored, so dates read back carry an unspecified kind.
		set {
			PlayerPrefs.SetInt("GDSaleProduct",value.productIndex);
			
			PlayerPrefs.SetInt("GDSaleStartDay",value.startDate.Day);
			PlayerPrefs.SetInt("GDSaleStartMonth",value.startDate.Month);
			PlayerPrefs.SetInt("GDSaleStartYear",value.startDate.Year);
			PlayerPrefs.SetInt("GDSaleStartSeconds",Mathf.RoundToInt((float)value.startDate.TimeOfDay.TotalSeconds));

			PlayerPrefs.SetInt("GDSaleEndDay",value.endDate.Day);
			PlayerPrefs.SetInt("GDSaleEndMonth",value.endDate.Month);
			PlayerPrefs.SetInt("GDSaleEndYear",value.endDate.Year);
			PlayerPrefs.SetInt("GDSaleEndSeconds",Mathf.RoundToInt((float)value.endDate.TimeOfDay.TotalSeconds));
		}
	}

	public static bool AdsRemoved {
		get {
			// Unlike Booleanise, only a positive value counts as true here, so a negative stored
			// value reads false.
			return PlayerPrefs.GetInt("GDAdsRemoved",0)>0?true:false;
		}
		set {
			PlayerPrefs.SetInt("GDAdsRemoved",value?1:0);
		}
	}

	// Save the booster slot setup
	public static void SetBoosterSlot(int index, AbstractBooster booster, bool selected, bool locked) {
		if(booster != null) {
			PlayerPrefs.SetInt("GDBoosterSlot" + index + "Booster", (int)booster.boosterType);
		} else {
			// Writes 0 for an empty slot; GetBoosterSlot treats only BoosterType.NULL as empty, so
			// the two must agree.
			PlayerPrefs.SetInt("GDBoosterSlot" + index + "Booster", 0);
		}
		PlayerPrefs.SetInt("GDBoosterSlot" + index + "Selected", (selected?1:0));
		PlayerPrefs.SetInt("GDBoosterSlot" + index + "Locked", (locked?1:0));
	}
	public static void SetBoosterSlot(int index, BoosterSlotData.BoosterSlot slotData) {
		SetBoosterSlot(index, slotData.booster, slotData.selected, slotData.locked);
	}
	// Calculate booster slot setup
	public static BoosterSlotData.BoosterSlot GetBoosterSlot(int index, BoosterManager boosterManager) {		
		BoosterSlotData.BoosterSlot slot = new BoosterSlotData.BoosterSlot();
		// The stored int is cast straight to BoosterType; a slot never written defaults to NULL
		// and yields no booster.
		AbstractBooster.BoosterType boosterType = (AbstractBooster.BoosterType)PlayerPrefs.GetInt("GDBoosterSlot" + index + "Booster", (int)AbstractBooster.BoosterType.NULL);
		if(boosterType == AbstractBooster.BoosterType.NULL) {
			slot.booster = null;
		} else {
			// The booster object comes from boosterManager, which must be non-null whenever the
			// slot holds a saved type.
			slot.booster = boosterManager.GetBoosterByType(boosterType);
		}
		slot.selected = (PlayerPrefs.GetInt("GDBoosterSlot" + index + "Selected",0) >= 1) ? true : false;

		// With no lock value saved, slot 0 defaults to unlocked and every other slot to locked,
		// matching InitBoosterSlots. Any stored value of 1 or more counts as locked.
		if (index == 0){
			slot.locked = (PlayerPrefs.GetInt("GDBoosterSlot" + index + "Locked", 0) >= 1) ? true : false;
		}
		else{
			slot.locked = (PlayerPrefs.GetInt("GDBoosterSlot" + index + "Locked", 1) >= 1) ? true : false;
		}
		

		return slot;
	}

	public static void SetBoosterSlots(BoosterSlotData boosterSlotData) {
		// Writes as many slots as the given data holds, using each array index as the key index.
		for (int i = 0; i < boosterSlotData.slots.Length; i++) {
			SetBoosterSlot(i, boosterSlotData.slots[i]);
		}
	}

	public static BoosterSlotData GetBoosterSlots(BoosterManager boosterManager) {
		BoosterSlotData slotData = new BoosterSlotData();
		// Reads as many slots as a fresh BoosterSlotData allocates; saved slots beyond that count
		// are not read back.
		for (int i = 0; i < slotData.slots.Length; i++) {
			slotData.slots[i] = GetBoosterSlot(i, boosterManager);
		}
		return slotData;
	}

	public static void UnlockBoosterSlot(int index) {
		// Unlocking also empties and deselects the slot, so any booster saved there is dropped.
		SetBoosterSlot(index, null, false, false);
	}

	// Set up booster slots to their defaults
	public static void InitBoosterSlots()
	{
		// Writes slots 0 to maxSlots - 1: slot 0 empty and unlocked, the rest empty and locked,
		// all unselected.
		for (int i = 0; i < BoosterSlotData.maxSlots; i++) {
			if(i == 0) {
				UnlockBoosterSlot(i);
			} else {
				SetBoosterSlot(i, null, false, true);
			}
		}
	}
	

	// Gives the player a vehicle if they have reached the required tokens for it
	public static void CheckVehicleUnlock() {
		// The checks are independent and no tokens are spent, so 13 tokens unlock both the heavy
		// vehicle and the bus. Every call sets the flags again and calls StoreStat again for each
		// threshold met, even for vehicles already unlocked.
		int collectedTokens = VehicleToken;
		if(collectedTokens >= heavyVehicleTokenCap) {
			CapsuleHeavyUnlocked = true;
			StatDataAccess.StoreStat(CardType.HEAVY,1);
		}
		if(collectedTokens >= busVehicleTokenCap) {
			CapsuleBussUnlocked = true;
			StatDataAccess.StoreStat(CardType.BUSS,1);
		}
		if(collectedTokens >= bomberVehicleTokenCap) {
			CapsuleBomberUnlocked = true; 
			StatDataAccess.StoreStat(CardType.BOMBER,1);
		}
		if(collectedTokens >= roverVehicleTokenCap) {
			CapsuleRoverUnlocked = true;
			StatDataAccess.StoreStat(CardType.ROVER,1);
		}
		if(collectedTokens >= eagleVehicleTokenCap) {
			CapsuleEagleUnlocked = true;
			StatDataAccess.StoreStat(CardType.EAGLE,1);
		}
	}
	
	// Did the player pay for the game?
	public static bool IsGameBought {
		get {
			return Booleanise(PlayerPrefs.GetInt("GDIsGameBought"));
		}
		set {
			PlayerPrefs.SetInt("GDIsGameBought",DeBooleanise(value));
		}
	}

	//Helper function boolean <-> integer
	private static bool Booleanise(int integer){
		// Any nonzero value, negatives included, counts as true.
		if(integer == 0) {
			return false;
		}
		return true;
	}
	
	//Helper function boolean <-> integer
	private static int DeBooleanise(bool boolean) {
		if(boolean) {
			return 1;
		}
		return 0;
	}
	
	/******************************************************************/
	/**********************Clear data at LevelSet**********************/
	
	public static void ResetPlayerPrefs() {
		// DeleteAll removes every PlayerPrefs key, including those LevelDataAccess writes, so
		// afterwards every property here reads its default.
		PlayerPrefs.DeleteAll();
	}
}

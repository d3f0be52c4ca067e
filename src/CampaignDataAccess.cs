/*
 * Keeps campaign progress in PlayerPrefs. Each property reads or writes its key directly on every
 * access, so a missing key reads as 0, 0f or false. Most keys carry a CD prefix, and booleans are
 * stored as 1 or 0 through Booleanise and DeBooleanise. ResetData writes the start-of-campaign
 * values, PlayerDataObject copies a subset to and from a PlayerData, and the two Calc helpers
 * derive plot-machine values from a level number.
 */
using UnityEngine;

public static class CampaignDataAccess
{
    public static int Lives{
        get{return PlayerPrefs.GetInt("CDLives"); }
        set{PlayerPrefs.SetInt("CDLives", value); }
    }

    public static int EarthLives{
        get{return PlayerPrefs.GetInt("CDEarthLives"); }
        set{PlayerPrefs.SetInt("CDEarthLives", value); }
    }

    public static int Level{
        get{return PlayerPrefs.GetInt("CDLevel"); }
        set{PlayerPrefs.SetInt("CDLevel", value); }
    }

    public static float Difficulty{
        get{return PlayerPrefs.GetFloat("CDDifficulty"); }
        set{PlayerPrefs.SetFloat("CDDifficulty", value); }
    }

    public static int Seed {
        get{ return PlayerPrefs.GetInt("CDSeed"); }
        set { PlayerPrefs.SetInt("CDSeed", value); }
    }

    public static int CampaignSeed {
        get{ return PlayerPrefs.GetInt("CDCampaignSeed"); }
        set { PlayerPrefs.SetInt("CDCampaignSeed", value); }
    }

    public static float Seconds {
        get{return PlayerPrefs.GetFloat("CDSeconds"); }
        set{PlayerPrefs.SetFloat("CDSeconds", value); }
    }

    public static int CampaignPlotnium {
        get{ return PlayerPrefs.GetInt("CDCampaignPlotnium"); }
        set{ PlayerPrefs.SetInt("CDCampaignPlotnium", value); }
    }

    public static int CollectedPlotnium {
        get{ return PlayerPrefs.GetInt("CDCollectedPlotnium"); }
        set{ PlayerPrefs.SetInt("CDCollectedPlotnium", value); }
    }

    public static int Deaths {
        get{ return PlayerPrefs.GetInt("CDDeaths"); }
        set{ PlayerPrefs.SetInt("CDDeaths", value); }
    }

    public static int Sacrifices {
        get{ return PlayerPrefs.GetInt("CDSacrifices"); }
        set{ PlayerPrefs.SetInt("CDSacrifices", value); }
    }

    /// <summary>
    /// The key is CD followed by the name, the same pattern the vehicle-part methods use, so a name
    /// used in both reads and writes one shared key.
    /// </summary>
    public static void SetKilledEnemies(string name, int amount)
    {
        PlayerPrefs.SetInt("CD"+name, amount);
    }

    public static int GetKilledEnemies(string name)
    {
        return PlayerPrefs.GetInt("CD"+name);
    }

    public static void SetVehicleParts(string name, int amount)
    {
        PlayerPrefs.SetInt("CD"+name, amount);
    }

    public static int GetVehicleParts(string name)
    {
        return PlayerPrefs.GetInt("CD"+name);
    }

    public static int VehicleToken{
        get{ return PlayerPrefs.GetInt("CDVehicleToken"); }
        set{ PlayerPrefs.SetInt("CDVehicleToken", value); }
    }

    public static int CurrentVehicle{
        get{ return PlayerPrefs.GetInt("CDCurrentVehicle"); }
        set{ PlayerPrefs.SetInt("CDCurrentVehicle", value); }
    }

    public static bool CapsuleHeavyUnlocked {
        get{ return Booleanise(PlayerPrefs.GetInt("CDCapsuleHeavyUnlocked")); }
        set{ PlayerPrefs.SetInt("CDCapsuleHeavyUnlocked", DeBooleanise(value)); }
    }

    public static bool CapsuleBussUnlocked {
        get{ return Booleanise(PlayerPrefs.GetInt("CDCapsuleBussUnlocked")); }
        set{ PlayerPrefs.SetInt("CDCapsuleBussUnlocked", DeBooleanise(value)); }
    }

    public static bool CapsuleBomberUnlocked {
        get{ return Booleanise(PlayerPrefs.GetInt("CDCapsuleBomberUnlocked")); }
        set{ PlayerPrefs.SetInt("CDCapsuleBomberUnlocked", DeBooleanise(value)); }
    }

    /// <summary>
    /// Stored under CDRoverUnlocked, without the Capsule part of the property name. Changing the
    /// string would read a different key than earlier saves.
    /// </summary>
    public static bool CapsuleRoverUnlocked {
        get{ return Booleanise(PlayerPrefs.GetInt("CDRoverUnlocked")); }
        set{ PlayerPrefs.SetInt("CDRoverUnlocked", DeBooleanise(value)); }
    }

    public static bool CapsuleEagleUnlocked {
        get{ return Booleanise(PlayerPrefs.GetInt("CDEagleUnlocked")); }
        set{ PlayerPrefs.SetInt("CDEagleUnlocked", DeBooleanise(value)); }
    }

    public static int PlotMachineWins {
        get { return PlayerPrefs.GetInt("CDPlotMachineWins"); }
        set { PlayerPrefs.SetInt("CDPlotMachineWins", value); }
    }

    public static float PlotmachineSpeed {
        // A missing key reads as minSpeed, and every write is clamped to the range minSpeed to
        // maxSpeed. So the 0 written by ResetData is stored as minSpeed whenever minSpeed is above
        // 0.
        get { return PlayerPrefs.GetFloat("CDPlotMachineSpeed", PlotMachineManager.minSpeed); }
        set { PlayerPrefs.SetFloat("CDPlotMachineSpeed", Mathf.Clamp(value, PlotMachineManager.minSpeed, PlotMachineManager.maxSpeed)); }
    }

    /// <summary>
    /// Uses the LD prefix, unlike the other keys here.
    /// </summary>
    public static bool GotHighScore {
        get { return Booleanise(PlayerPrefs.GetInt("LDGotHighScore")); }
        set { PlayerPrefs.SetInt("LDGotHighScore", DeBooleanise(value)); }
    }

    /// <summary>
    /// Counters start at 0 and Difficulty at 0.5. The vehicle-part and killed-enemy keys are not
    /// touched here.
    /// </summary>
    public static void ResetData() {
        Lives = 0;
        EarthLives = 0;
        Level = 0;
        Difficulty = 0.5f;
        Seed = 0;
        CampaignSeed = 0;
        Seconds = 0f;
        CampaignPlotnium = 0;
        CollectedPlotnium = 0;
        Deaths = 0;
        Sacrifices = 0;
        CurrentVehicle = 0;
        VehicleToken = 0;
        CapsuleHeavyUnlocked = false;
        CapsuleBussUnlocked = false;
        CapsuleBomberUnlocked = false;
        CapsuleRoverUnlocked = false;
        CapsuleEagleUnlocked = false;
        PlotMachineWins = -9;//(-9) Calc Plot machine level 0 to wins = -9
        PlotmachineSpeed = 0;
        GotHighScore = false;
    }

    /// <summary>
    /// The getter builds a new PlayerData on each read, so edits to it are stored only when it is
    /// assigned back. The setter writes every mapped field except levelNumber, which leaves Level
    /// as it was.
    /// </summary>
    public static PlayerData PlayerDataObject
    {
        get
        {
            return new PlayerData()
            {
                astronauts = Lives,
                earthHealth = EarthLives,
                levelNumber = Level,
                worldDifficulty = Difficulty,
                levelSeed = Seed,
                plotnium = CampaignPlotnium,
                vehicle = CurrentVehicle
            };
        }
        set
        {
            Lives = value.astronauts;
            EarthLives = value.earthHealth;
            Difficulty = value.worldDifficulty;
            Seed = value.levelSeed;
            CampaignPlotnium = value.plotnium;
            CurrentVehicle = value.vehicle;
        }
    }

    /// <summary>
    /// Uses integer division: levels 0 to 3 give -9, and level 12 gives -9 + 3 = -6.
    /// </summary>
    public static int CalcPlotMachineWins(int level) {
        return -9 + (level / 4);
    }

    /// <summary>
    /// Maps the clamped level linearly from minSpeed at level 0 to maxStartSpeed at maxCheckPoint.
    /// The float cast keeps level / maxCheckPoint from truncating to 0. For example, half of
    /// maxCheckPoint gives the midpoint of the two speeds, and the setter then clamps the result to
    /// maxSpeed.
    /// </summary>
    public static void CalcPlotMachineSpeed(int level) {
        level = Mathf.Clamp(level, 0, GameDataAccess.maxCheckPoint);
        PlotmachineSpeed = PlotMachineManager.minSpeed + (PlotMachineManager.maxStartSpeed - PlotMachineManager.minSpeed) * (level / (float) GameDataAccess.maxCheckPoint);
    }

    static void ClearKilledEnemies()
    {
    }

    static void ClearVehicleParts()
    {
    }

    /// <summary>
    /// Any nonzero stored value counts as true.
    /// </summary>
    static bool Booleanise(int integer)
    {
        if (integer == 0)
            return false;
        return true;
    }
    static int DeBooleanise(bool boolean)
    {
        if (boolean == true)
            return 1;
        return 0;
    }
}

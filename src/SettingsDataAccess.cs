/*
 * Exposes the player settings as static properties that read from and write straight to
 * PlayerPrefs under keys prefixed "SD". There is no cached copy, so each get reads storage and
 * each set writes it. The static constructor runs before the first member access and writes
 * defaults for absent keys, forces controller 2 on Android TV, and writes the default keyboard
 * layout when the up-key entry is missing. Vectors are split into X and Y keys, booleans are
 * stored as 0 or 1, and SettingsDataObject moves the whole set at once as a SettingsData.
 */
using UnityEngine;

public static class SettingsDataAccess
{
    /// <summary>
    /// Each default is stored through its property setter, and values already saved are left alone.
    /// </summary>
    static SettingsDataAccess()
    {
        if (!PlayerPrefs.HasKey("SDController"))
            Controller = 0;

        // This runs whether or not the key exists, so on an Android TV a saved controller choice
        // is replaced with 2 each time the class initialises.
        if (IsAndroidTv())
            Controller = 2;

        if (!PlayerPrefs.HasKey("SDDPadSpriteScale"))
            DPadSpriteScale = 1.6f;

        if (!PlayerPrefs.HasKey("SDJumpButtonSpriteScale"))
            JumpButtonSpriteScale = 1.2f;

        if (!PlayerPrefs.HasKey("SDAttackButtonSpriteScale"))
            AttackButtonSpriteScale = 1.2f;

        if (!PlayerPrefs.HasKey("SDDetonateButtonSpriteScale"))
            DetonateButtonSpriteScale = 1.0f;

        if (!PlayerPrefs.HasKey("SDMasterVolume"))
            MasterVolume = 1.0f;

        if (!PlayerPrefs.HasKey("SDSoundVolume"))
            SoundVolume = 1.0f;

        if (!PlayerPrefs.HasKey("SDMusicVolume"))
            MusicVolume = 1.0f;

        if (!PlayerPrefs.HasKey("SDPrevMasterVolume"))
            PrevMasterVolume = 1.0f;

        if (!PlayerPrefs.HasKey("SDMasterMute"))
            MasterMute = false;

        if (!PlayerPrefs.HasKey("SDSoundMute"))
            SoundMute = false;

        if (!PlayerPrefs.HasKey("SDMusicMute"))
            MusicMute = false;

        // Only SDUpKey is checked. If it exists, the other six bindings are left as they are, and
        // any that are missing read back as 0 from GetInt.
        if (!PlayerPrefs.HasKey("SDUpKey"))
        {
            PlayerPrefs.SetInt("SDUpKey", (int)KeyCode.UpArrow);
            PlayerPrefs.SetInt("SDDownKey", (int)KeyCode.DownArrow);
            PlayerPrefs.SetInt("SDLeftKey", (int)KeyCode.LeftArrow);
            PlayerPrefs.SetInt("SDRightKey", (int)KeyCode.RightArrow);
            PlayerPrefs.SetInt("SDJumpKey", (int)KeyCode.S);
            PlayerPrefs.SetInt("SDAttackKey", (int)KeyCode.D);
            PlayerPrefs.SetInt("SDDetonateKey", (int)KeyCode.Return);
        }
    }

    public static int Controller
    {
        get { return PlayerPrefs.GetInt("SDController"); }
        set { PlayerPrefs.SetInt("SDController", value); }
    }

    /// <summary>
    /// No defaults are written for button positions, so an unsaved position reads as (0, 0).
    /// </summary>
    public static Vector2 DPadPosition
    {
        get 
        {
            Vector2 DPadPos = new Vector2(PlayerPrefs.GetFloat("SDDPadPositionX"),
                PlayerPrefs.GetFloat("SDDPadPositionY"));
            return DPadPos;
        }

        set
        {
            PlayerPrefs.SetFloat("SDDPadPositionX", value.x);
            PlayerPrefs.SetFloat("SDDPadPositionY", value.y);
        }
    }

    public static Vector2 JumpButtonPosition
    {
        get
        {
            Vector2 JBPos = new Vector2(PlayerPrefs.GetFloat("SDJumpButtonPositionX"),
                PlayerPrefs.GetFloat("SDJumpButtonPositionY"));
            return JBPos;
        }

        set
        {
            PlayerPrefs.SetFloat("SDJumpButtonPositionX", value.x);
            PlayerPrefs.SetFloat("SDJumpButtonPositionY", value.y);
        }
    }

    public static Vector2 AttackButtonPosition
    {
        get
        {
            Vector2 ABPos = new Vector2(PlayerPrefs.GetFloat("SDAttackButtonPositionX"),
                PlayerPrefs.GetFloat("SDAttackButtonPositionY"));
            return ABPos;
        }

        set
        {
            PlayerPrefs.SetFloat("SDAttackButtonPositionX", value.x);
            PlayerPrefs.SetFloat("SDAttackButtonPositionY", value.y);
        }
    }

    public static Vector2 DetonateButtonPosition
    {
        get
        {
            Vector2 DBPos = new Vector2(PlayerPrefs.GetFloat("SDDetonateButtonPositionX"),
                PlayerPrefs.GetFloat("SDDetonateButtonPositionY"));
            return DBPos;
        }

        set
        {
            PlayerPrefs.SetFloat("SDDetonateButtonPositionX", value.x);
            PlayerPrefs.SetFloat("SDDetonateButtonPositionY", value.y);
        }
    }

    public static float DPadSpriteScale
    {
        get { return PlayerPrefs.GetFloat("SDDPadSpriteScale"); }
        set { PlayerPrefs.SetFloat("SDDPadSpriteScale", value); }
    }

    public static float JumpButtonSpriteScale
    {
        get { return PlayerPrefs.GetFloat("SDJumpButtonSpriteScale"); }
        set { PlayerPrefs.SetFloat("SDJumpButtonSpriteScale", value); }
    }

    public static float AttackButtonSpriteScale
    {
        get { return PlayerPrefs.GetFloat("SDAttackButtonSpriteScale"); }
        set { PlayerPrefs.SetFloat("SDAttackButtonSpriteScale", value); }
    }

    public static float DetonateButtonSpriteScale
    {
        get { return PlayerPrefs.GetFloat("SDDetonateButtonSpriteScale"); }
        set { PlayerPrefs.SetFloat("SDDetonateButtonSpriteScale", value); }
    }

    /// <summary>
    /// Each get builds a new KeyboardBindings from the seven stored KeyCode ints. Editing the
    /// returned value changes nothing in storage until it is assigned back.
    /// </summary>
    public static KeyboardBindings KeyboardBindingsObject
    {
        get
        {
            KeyboardBindings KBBindings = new KeyboardBindings()
            {
                upKey = (KeyCode)PlayerPrefs.GetInt("SDUpKey"),
                downKey = (KeyCode)PlayerPrefs.GetInt("SDDownKey"),
                leftKey = (KeyCode)PlayerPrefs.GetInt("SDLeftKey"),
                rightKey = (KeyCode)PlayerPrefs.GetInt("SDRightKey"),
                jumpThrottleKey = (KeyCode)PlayerPrefs.GetInt("SDJumpKey"),
                attackEjectKey = (KeyCode)PlayerPrefs.GetInt("SDAttackKey"),
                detonateKey = (KeyCode)PlayerPrefs.GetInt("SDDetonateKey")
            };

            return KBBindings;
        }

        set
        {
            PlayerPrefs.SetInt("SDUpKey", (int)value.upKey);
            PlayerPrefs.SetInt("SDDownKey", (int)value.downKey);
            PlayerPrefs.SetInt("SDLeftKey", (int)value.leftKey);
            PlayerPrefs.SetInt("SDRightKey", (int)value.rightKey);
            PlayerPrefs.SetInt("SDJumpKey", (int)value.jumpThrottleKey);
            PlayerPrefs.SetInt("SDAttackKey", (int)value.attackEjectKey);
            PlayerPrefs.SetInt("SDDetonateKey", (int)value.detonateKey);
        }
    }

    /// <summary>
    /// Unset keys read as 0, so an unsaved resolution comes back as (0, 0).
    /// </summary>
    public static IntVector2 GameResolution
    {
        get
        {
            IntVector2 GameRes = new IntVector2(PlayerPrefs.GetInt("SDGameResolutionX"), PlayerPrefs.GetInt("SDGameResolutionY"));
            return GameRes;
        }

        set
        {
            PlayerPrefs.SetInt("SDGameResolutionX", value.x);
            PlayerPrefs.SetInt("SDGameResolutionY", value.y);
        }
    }

    public static float MasterVolume
    {
        get { return PlayerPrefs.GetFloat("SDMasterVolume"); }
        set { PlayerPrefs.SetFloat("SDMasterVolume", value); }
    }

    public static float SoundVolume
    {
        get { return PlayerPrefs.GetFloat("SDSoundVolume"); }
        set { PlayerPrefs.SetFloat("SDSoundVolume", value); }
    }

    public static float MusicVolume
    {
        get { return PlayerPrefs.GetFloat("SDMusicVolume"); }
        set { PlayerPrefs.SetFloat("SDMusicVolume", value); }
    }

    public static float PrevMasterVolume
    {
        get { return PlayerPrefs.GetFloat("SDPrevMasterVolume"); }
        set { PlayerPrefs.SetFloat("SDPrevMasterVolume", value); }
    }

    /// <summary>
    /// Stored as 1 or 0; any non-zero stored int reads back as true.
    /// </summary>
    public static bool MasterMute
    {
        get { return Booleanise(PlayerPrefs.GetInt("SDMasterMute")); }
        set { PlayerPrefs.SetInt("SDMasterMute", DeBooleanise(value)); }
    }

    public static bool SoundMute
    {
        get { return Booleanise(PlayerPrefs.GetInt("SDSoundMute")); }
        set { PlayerPrefs.SetInt("SDSoundMute", DeBooleanise(value)); }
    }

    public static bool MusicMute
    {
        get { return Booleanise(PlayerPrefs.GetInt("SDMusicMute")); }
        set { PlayerPrefs.SetInt("SDMusicMute", DeBooleanise(value)); }
    }

    /// <summary>
    /// Each get reads every listed property once and returns a snapshot. PrevMasterVolume is not
    /// among the fields copied.
    /// </summary>
    public static SettingsData SettingsDataObject
    {
        get
        {
            var SettingsDataObj = new SettingsData()
            {
                attackButtonPosition = AttackButtonPosition,
                attackButtonSpriteScale = AttackButtonSpriteScale,
                detonateButtonPosition = DetonateButtonPosition,
                detonateButtonSpriteScale = DetonateButtonSpriteScale,
                dPadPosition = DPadPosition,
                dPadSpriteScale = DPadSpriteScale,
                jumpButtonPosition = JumpButtonPosition,
                jumpButtonSpriteScale = JumpButtonSpriteScale,
                keyboardBindings = KeyboardBindingsObject,
                masterVolume = MasterVolume,
                musicVolume = MusicVolume,
                resolution = GameResolution,
                soundVolume = SoundVolume,
                controller = Controller,
                masterMute = MasterMute,
                soundMute = SoundMute,
                musicMute = MusicMute
            };

            return SettingsDataObj;
        }

        // Writes every field through its property, so each value in the object overwrites the
        // stored one, including zero values in fields the caller left unset.
        set
        {
            AttackButtonPosition = value.attackButtonPosition;
            AttackButtonSpriteScale = value.attackButtonSpriteScale;
            DetonateButtonPosition = value.detonateButtonPosition;
            DetonateButtonSpriteScale = value.detonateButtonSpriteScale;
            DPadPosition = value.dPadPosition;
            DPadSpriteScale = value.dPadSpriteScale;
            JumpButtonPosition = value.jumpButtonPosition;
            JumpButtonSpriteScale = value.jumpButtonSpriteScale;
            KeyboardBindingsObject = value.keyboardBindings;
            MasterVolume = value.masterVolume;
            MusicVolume = value.musicVolume;
            GameResolution = value.resolution;
            SoundVolume = value.soundVolume;
            Controller = value.controller;
            MasterMute = value.masterMute;
            SoundMute = value.soundMute;
            MusicMute = value.musicMute;
        }
    }

    // Usages: Mute stuff.
    static bool Booleanise(int integer)
    {
        // Zero maps to false; any other value, including negatives, maps to true.
        if (integer == 0)
            return false;
        else
            return true;
    }

    static int DeBooleanise(bool boolean)
    {
        // Pairs with Booleanise: true is written as 1 and false as 0.
        if (boolean == true)
            return 1;
        else
            return 0;
    }

    /// <summary>
    /// Uses Unity's Java bridge to ask the current Android activity's UiModeManager for its mode
    /// type, then compares it with Configuration.UI_MODE_TYPE_TELEVISION.
    /// </summary>
    public static bool IsAndroidTv()
    {
        // The Java bridge exists only on the device; elsewhere (desktop, editor) it throws.
        if (Application.platform != RuntimePlatform.Android)
            return false;

        AndroidJavaClass unityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass contextCls = new AndroidJavaClass("android.content.Context");
        AndroidJavaObject uiModeService = contextCls.GetStatic<AndroidJavaObject>("UI_MODE_SERVICE");

        // getSystemService with UI_MODE_SERVICE returns the UiModeManager, and getCurrentModeType
        // returns its mode as an int.
        AndroidJavaObject systemServiceObject = currentActivity.Call<AndroidJavaObject>("getSystemService", uiModeService);
        var UI_MODE_TYPE = systemServiceObject.Call<int>("getCurrentModeType");

        AndroidJavaClass configurationCls = new AndroidJavaClass("android.content.res.Configuration");
        // The constant is read from the Android class at run time, not written into this code.
        int UI_MODE_TYPE_TELEVISION = configurationCls.GetStatic<int>("UI_MODE_TYPE_TELEVISION");

        return UI_MODE_TYPE_TELEVISION == UI_MODE_TYPE;
    }
}

/*
 * Caches Unity Remote Settings values in four static dictionaries, one per value type. Awake lists
 * which keys are read as ints, floats, strings or bools and subscribes to RemoteSettings.Updated.
 * On each update HandleRemoteUpdate clears and refills the dictionaries, sets IsSynced, then
 * raises UpdateRemoteVariables. The static getters read only those dictionaries and fall back to
 * the caller's default for any key that is absent, so before the first update every lookup returns
 * its default.
 */
using System.Collections.Generic;
using UnityEngine;

public class RemoteSettingsHandler : MonoBehaviour
{
    /// <summary>
    /// Filled once in Awake; the array a key sits in decides which RemoteSettings getter reads it
    /// in PopulateDictionaries.
    /// </summary>
    private string[] keys_Ints;
    private string[] keys_Floats;
    private string[] keys_Strings;
    private string[] keys_Bools;

	/// <summary>
	/// Raised after every refresh; listeners must subscribe before the first RemoteSettings update,
	/// since HandleRemoteUpdate invokes it directly.
	/// </summary>
	public static System.Action UpdateRemoteVariables;

	/// <summary>
	/// Set to true after the first completed refresh; nothing in this class sets it back to false.
	/// </summary>
	public static bool IsSynced
	{
		get;
		private set;
	}

	#region Config Variables
	/// <summary>
	/// Keys in this group are all read as floats through keys_Floats.
	/// </summary>
	public static string
		ChestFrequencyMin				= "Chest_Minimum",
		ChestFrequencyMax				= "Chest_Maximum",

		PowerupFrequencyMin				= "Powerup_Minimum",
		PowerupFrequencyMax				= "Powerup_Maximum",

		BoostLength						= "Boost_Length",
		AdCooldown						= "Ad_Cooldown",
		FPPDuration						= "FPP_Duration",

		ControllerSensitivity			= "Controller_Multiplier",

		MinigameBossWavePercentage		= "Boss_Minigame_Percentage",

        FirstPrizeMultiplier            = "Events_FirstPrize_CoinMultiplier",
        SecondPrizeMultiplier           = "Events_SecondPrize_CoinMultiplier",
        ThirdPrizeMultiplier            = "Events_ThirdPrize_CoinMultiplier",

        RentCooldown                    = "RentCooldown";

    /// <summary>
    /// Keys in this group are all read as ints through keys_Ints.
    /// </summary>
    public static string    FPPLevel                = "FPP_Level",
                            RateMeLater             = "Rate_Me_Later",

                            FirstPrizeMinimum       = "Events_FirstPrize_Minimum",
                            SecondPrizeMinimum      = "Events_SecondPrize_Minimum",
                            ThirdPrizeMinimum       = "Events_ThirdPrize_Minimum",

                            EventsSwitch            = "Events_Switch",
                            EventsVersion           = "Events_Version",
                            day1game                = "day1game",
                            day1video               = "day1video",
                            
                            FreeCoinHintInterval    = "FreeCoinHintInterval",
                            IntersitialLimit        = "IntersitialLimit";

    /// <summary>
    /// Awake copies these strings into the key arrays, so reassigning one of these fields after
    /// Awake does not change which key is fetched.
    /// </summary>
    public static string    EnableIAP            = "EnableIAP",
                            Halloween            = "Halloween",
                            SubscriptionAnalytic = "Subscription_Analytic",

                            Focus_Intersitial   = "Focus_Intersitial",
                            Event_Interstitial  = "Event_Interstitial",

                            // 2019-03-27
                            FreeCoinHintSwitch   =  "FreeCoinHintSwitch",

                            // 2019-03-08
                            RedeemcodeSwitch    = "RedeemcodeSwitch";

    #endregion

    /// <summary>
    /// Shared caches; a key is present only if the latest refresh found it in the remote config.
    /// </summary>
    public static Dictionary<string, int>       intRemoteData       = new Dictionary<string, int>();
    public static Dictionary<string, float>     floatRemoteData     = new Dictionary<string, float>();
    public static Dictionary<string, string>    stringRemoteData    = new Dictionary<string, string>();
    public static Dictionary<string, bool>      boolRemoteData      = new Dictionary<string, bool>();

    private void Awake()
    {
        // initialise remote data config
        {
            keys_Ints = new string[]
            {
				// Game Play 
				FPPLevel,
                RateMeLater,

                FirstPrizeMinimum,
                SecondPrizeMinimum,
                ThirdPrizeMinimum,

                EventsSwitch,
                EventsVersion,
                day1game,
                day1video,

                FreeCoinHintInterval,
                IntersitialLimit
            };

            keys_Floats = new string[]
            {
                // Game Play
                ChestFrequencyMin,
                ChestFrequencyMax,

                BoostLength,
                AdCooldown,
                FPPDuration,

                PowerupFrequencyMin,
                PowerupFrequencyMax,

                ControllerSensitivity,

                MinigameBossWavePercentage,

                FirstPrizeMultiplier,
                SecondPrizeMultiplier,
                ThirdPrizeMultiplier,

                RentCooldown
            };

            // No string keys are configured, so stringRemoteData stays empty and GetString always
            // returns its default.
            keys_Strings = new string[0];

            keys_Bools = new string[]
            {
                EnableIAP,
                Halloween,

                Focus_Intersitial,

                FreeCoinHintSwitch,

                RedeemcodeSwitch,

                Event_Interstitial
            };
        }

		// Until Unity raises this event the dictionaries stay empty and IsSynced stays false.
		RemoteSettings.Updated += HandleRemoteUpdate;
	}

	private void HandleRemoteUpdate()
	{
        // Refilling before setting IsSynced and notifying means listeners read the new values.
        PopulateDictionaries();

        IsSynced = true;

		UpdateRemoteVariables.Invoke();
	}

	/// <summary>
	/// Rebuilds all four caches from scratch: clearing first means a key removed remotely falls
	/// back to the caller's default instead of keeping its old value, and keeps Add from meeting a
	/// key left over from the last refresh.
	/// </summary>
	private void PopulateDictionaries()
	{
        // Clear out all dictionaries
		intRemoteData.Clear();
		floatRemoteData.Clear();
		stringRemoteData.Clear();
        boolRemoteData.Clear();

        // read and add ints to the dictionary
        {
            int array_length = keys_Ints.Length;

            for (int i = 0; i < array_length; i++)
            {
                string key = keys_Ints[i];

                // Keys the remote config lacks are skipped rather than stored as zero, so GetInt
                // later returns the caller's default for them.
                if (RemoteSettings.HasKey(key))
                {
                    int val = RemoteSettings.GetInt(key);

                    // Add throws on a repeated key; here each key appears once in keys_Ints and
                    // the dictionary was just cleared.
                    intRemoteData.Add(key, val);
                }
            }
        }

        // read and add floats to the dictionary
        {
            int array_length = keys_Floats.Length;

            for (int i = 0; i < array_length; i++)
            {
                string key = keys_Floats[i];

                if (RemoteSettings.HasKey(key))
                {
                    float val = RemoteSettings.GetFloat(key);

                    floatRemoteData.Add(key, val);
                }
            }
        }

        // read and add strings to the dictionary
        {
            int array_length = keys_Strings.Length;

            for (int i = 0; i < array_length; i++)
            {
                string key = keys_Strings[i];

                if (RemoteSettings.HasKey(key))
                {
                    string val = RemoteSettings.GetString(key);

                    stringRemoteData.Add(key, val);
                }
            }
        }

        // read and add bools to the dictionary
        {
            int array_length = keys_Bools.Length;

            for (int i = 0; i < array_length; i++)
            {
                string key = keys_Bools[i];

                if (RemoteSettings.HasKey(key))
                {
                    bool val = RemoteSettings.GetBool(key);

                    boolRemoteData.Add(key, val);
                }
            }
        }
    }

    /// <summary>
    /// Returns the cached value, or logs and returns _defaultValue when the key is absent; for
    /// example GetInt(FPPLevel, 3) gives 3 before the first sync.
    /// </summary>
    static public int GetInt(string _key, int _defaultValue)
    {
        if (!intRemoteData.ContainsKey(_key))
        {
            Debug.Log("This key does not exist in your data: " + _key);
            return _defaultValue;
        }

        return intRemoteData[_key];
    }

    /// <summary>
    /// Same lookup as GetInt over the float cache, so an int or bool key passed here also returns
    /// the default.
    /// </summary>
    static public float GetFloat(string _key, float _defaultValue)
    {
        if (!floatRemoteData.ContainsKey(_key))
        {
            Debug.Log("This key does not exist in your data: " + _key);
            return _defaultValue;
        }

        return floatRemoteData[_key];
    }

    static public string GetString(string _key, string _defaultValue)
    {
        if (!stringRemoteData.ContainsKey(_key))
        {
            Debug.Log("This key does not exist in your data: " + _key);
            return _defaultValue;
        }

        return stringRemoteData[_key];
    }

    /// <summary>
    /// Same rule for bools; any lookup made before IsSynced is true yields _defaultValue.
    /// </summary>
    static public bool GetBool(string _key, bool _defaultValue)
    {
        if (!boolRemoteData.ContainsKey(_key))
        {
            Debug.Log("This key does not exist in your data: " + _key);
            return _defaultValue;
        }

        return boolRemoteData[_key];
    }
}

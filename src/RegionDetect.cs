using System;
using UnityEngine;

public class RegionDetect
{
    public enum Regions
    {
        Unknown = 0,
        US, // 1
        CA, // 2 Canada
        AU, // 3
        GB, // 4
        BE, // 5
  		NZ, // 6
        ES, // 7
        MX, // 8
        HK, // 9
        CN, // 10
        TW, // 11
        TH, // 12
        JP, // 13
        BR, // 14
        FR, // 15
        DE, // 16
        NL, // 17
        IT, // 18
        RU, // 19
        CH, // 20
        AR, // 21
		BO, // 22
		CL, // 23
		CO, // 24
		PA, // 25
		PR, // 26
		UY, // 27
		VE, // 28
		PE, // 29
        Count
    }

    private const string playerPrefsKey_Region = "Region";
    
    private static Regions currentRegion = Regions.Unknown;

    public static Regions GetRegion()
    {
        // If it's unknown, get the value from system
        if (currentRegion == Regions.Unknown)
        {
#if !UNITY_EDITOR
            GetAndroidRegion();
#endif
            // Get the value that the plugin stored
            var region = PlayerPrefs.GetString(playerPrefsKey_Region).ToUpper();
            // Check for valid regions, in it's there, we'll use it from now on
            for (Regions crrRegion = Regions.US; crrRegion < Regions.Count; crrRegion++)
            {
                if (crrRegion.ToString() == region)
                {
                    currentRegion = crrRegion;
                    break;
                }
            }
            // Store the official from now on! We don't want to keep asking the system, and getting the other regions
            // Will store till the user clicks on Clear Data
            PlayerPrefs.SetString("Reg", region);

        }
        return currentRegion;
    }

    private static void GetAndroidRegion()
    {
            // For Android
            AndroidJavaClass localeClass = new AndroidJavaClass("java.util.Locale");
            AndroidJavaObject defaultLocale = localeClass.CallStatic<AndroidJavaObject>("getDefault");
            string countryCode = defaultLocale.Call<string>("getCountry");
            PlayerPrefs.SetString(playerPrefsKey_Region, countryCode);
    }
}

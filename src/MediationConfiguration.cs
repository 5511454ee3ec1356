/*
 * Asset, created from the "Create Config/MediationConfig" menu, that holds the IDs Mediation and
 * Payment load through Resources.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Create Config/MediationConfig")]
public class MediationConfiguration : ScriptableObject
{
   /// <summary>
   /// Mediation.Init passes KA_ID and KA_CHANNEL to KATracking.init.
   /// </summary>
   public string KA_ID=string.Empty;

   public string KA_CHANNEL = string.Empty;

    /// <summary>
    /// Slot_ID values name slots in KATracking calls. Slot_ID_Interstitial_1 is the fallback when
    /// an empty slot ID is given.
    /// </summary>
    public string Slot_ID_Interstitial_1 = "Interstitial1";

    public string Slot_ID_Interstitial_2 = "Interstitial2";

    public string Slot_ID_Interstitial_3 = "Interstitial3";

    public string Slot_ID_Splash = "Splash1";

    public string Slot_ID_RewardVideo = "RewardVideo1";

    public string Slot_ID_Banner = "Banner1";

    public string Mediation_App_Id= string.Empty;

    public string Mediation_Session_Id = string.Empty;

    public string Pay_App_Id= string.Empty;

    public string Pay_Session_Id= string.Empty;

    public string Ads_App_Id= string.Empty;

    /// <summary>
    /// Position_ID values go to the Java ad wrapper's init and load calls.
    /// </summary>
    public string Position_ID_Interstitial = string.Empty;
   
    public string Position_ID_Video_Interstitial = string.Empty;

    public string Position_ID_Splash = string.Empty;

    public string Position_ID_RewardVideo = string.Empty;

    public string Position_ID_Banner = string.Empty;

    public string Position_ID_Native = string.Empty;

    public string TD_AppID= string.Empty;

    public string TD_Channel= string.Empty;
}

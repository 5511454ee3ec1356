using UnityEngine;

/// <summary>
/// One character of the store. DataManager keeps it by store_id and refreshes lockState from the
/// save data; cost is the number of ads that unlock it.
/// </summary>
public class CharacterLoaderScriptable : ScriptableObject
{
    [Header("Store Info")]
    public string store_id = string.Empty;
    public string characterName = string.Empty;
    public LocIDs locID;
    public CharacterRarity characterRarity = CharacterRarity.Common;

    [Header("Purchase")]
    public PurchaseType purchaseType = PurchaseType.Default;
    public CharacterLockState lockState = CharacterLockState.Locked;
    public int cost = 0;
}

using UnityEngine;

/// <summary>
/// One torch of the store. DataManager keeps it by store_id and refreshes lockState from the save
/// data; cost is the number of ads that unlock it, beamColour tints the beam of the torch model.
/// </summary>
public class TorchLoadScriptable : ScriptableObject
{
    [Header("Store Info")]
    public string store_id = string.Empty;
    public string torchDisplayName = string.Empty;
    public LocIDs locID;
    public CharacterRarity torchRarity = CharacterRarity.Common;

    [Header("Purchase")]
    public PurchaseType purchaseType = PurchaseType.Default;
    public CharacterLockState lockState = CharacterLockState.Locked;
    public int cost = 0;

    [Header("Visuals")]
    public Color beamColour = Color.white;
    public Mesh meshOverride = null;
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The content of the free-character popup: after a round it offers, one popup each, the characters
/// and torches the round's checkpoints unlocked. Equipping takes currentCharacterString.
/// </summary>
public class FreeCharacterPopup : MonoBehaviour
{
    public static FreeCharacterPopup Instance = null;

    [Header("Name of the offered item")]
    [SerializeField] private Text nameText;

    [HideInInspector] public string currentCharacterString = string.Empty;

    // True while an unlock has been taken from the round's list and is on offer.
    private bool offerPending = false;

    private void Awake()
    {
        if (Instance == null) Instance = this;
    }

    private void OnEnable()
    {
        // The first popup of a round takes its own unlock; later ones were prepared by InitCharacter
        // when the one before was answered.
        if (!offerPending)
            InitCharacter();
    }

    private void OnDisable()
    {
        if (GameManager.charactersUnlockedThisRun.Count == 0)
            offerPending = false;
    }

    /// <summary>
    /// Takes the next unlock of this round and shows it.
    /// </summary>
    public void InitCharacter()
    {
        if (GameManager.charactersUnlockedThisRun.Count == 0)
            return;

        currentCharacterString = GameManager.charactersUnlockedThisRun[0];
        GameManager.charactersUnlockedThisRun.RemoveAt(0);
        offerPending = true;

        if (currentCharacterString.Contains("char"))
            nameText.text = LocManager.instance.Get(DataManager.characterData[currentCharacterString].locID);
        else
            nameText.text = LocManager.instance.Get(DataManager.torchData[currentCharacterString].locID);
    }
}

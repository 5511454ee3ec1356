using UnityEngine;

/// <summary>
/// The equipped character standing in the menu and the store, respawned whenever another character
/// is selected.
/// </summary>
public class UICharacterSpawner : MonoBehaviour
{
    public static UICharacterSpawner Instance = null;

    [Header("Character Prefab")]
    [SerializeField] private GameObject characterObject;

    [Header("Spawn Point")]
    [SerializeField] private Transform spawnPoint;

    [System.NonSerialized] public GameObject currentCharacter = null;

    private void Awake()
    {
        if (Instance == null) Instance = this;
    }

    private void Start()
    {
        PopulateCharacter();
    }

    /// <summary>
    /// Replaces the model with one of the saved current character, named after its id.
    /// </summary>
    public void PopulateCharacter()
    {
        if (currentCharacter != null)
        {
            Destroy(currentCharacter);
        }

        currentCharacter = Instantiate(characterObject);
        currentCharacter.name = SaveData.GetCurrentCharacterString();
        currentCharacter.transform.SetParent(spawnPoint, false);

        // Layer 12 is the 3D UI camera's layer, as for the store items.
        IcyUtils.ChangeLayersRecursively(currentCharacter, 12);
    }

    public void ToggleCharacterState(bool _visible)
    {
        currentCharacter.SetActive(_visible);
    }
}

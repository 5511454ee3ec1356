using UnityEngine;

public class CharacterStoreItem : MonoBehaviour
{
    [Header("Character Art Transform")]
    [SerializeField] private Transform artParent        = null;

    [Header("Character Prefab")]
    [SerializeField] private GameObject characterObject = null;

    public int  storeIndex  = 0;

    /// <summary>
    /// The index picks a name from DataManager.characterStrings, and that name is looked up in
    /// characterData. The index must therefore be in range.
    /// </summary>
    public void InitCharacter(int _index)
    {
        storeIndex = _index;
        CharacterLoaderScriptable _character = DataManager.characterData[DataManager.characterStrings[_index]];

        ///// SPAWN THE CHARACTER OBJECT, NAMED AFTER THE CHARACTER /////
        GameObject currentCharacter = Instantiate(characterObject);
        currentCharacter.name = _character.store_id;
        currentCharacter.transform.SetParent(artParent, false);
        // Reversing forward turns the model 180 degrees so it faces the store camera.
        currentCharacter.transform.forward = -currentCharacter.transform.forward;

        // Layer 12 is the store camera's layer, as for the torch items.
        IcyUtils.ChangeLayersRecursively(currentCharacter, 12);
    }
}

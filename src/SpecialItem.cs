/*
 * Serializable pairing of a special item type with the prefab used for it.
 */
using UnityEngine;

[System.Serializable]
public class SpecialItem
{
    [Header("Special Item Type")]
    public SpecialType type;

    [Header("Item Prefab")]
    public GameObject itemPrefab;
}

/*
 * Serializable pairing of an enemy type with the id of its popup text.
 */
using UnityEngine;

[System.Serializable]
public class EnemyPopupData
{
    public EnemyType type;
    public int popupTextId;
}

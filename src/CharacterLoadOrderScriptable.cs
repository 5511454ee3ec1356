using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store's characters in store order. The first one is the starting character, and
/// subscription items go last so the spawned store items keep the same indices.
/// </summary>
public class CharacterLoadOrderScriptable : ScriptableObject
{
    public List<CharacterLoaderScriptable> charList = new List<CharacterLoaderScriptable>();
}

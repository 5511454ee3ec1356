using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store's torches in store order. The first one is the starting torch, and subscription
/// items go last so the spawned store items keep the same indices.
/// </summary>
public class TorchLoadOrderScriptable : ScriptableObject
{
    public List<TorchLoadScriptable> torchList = new List<TorchLoadScriptable>();
}

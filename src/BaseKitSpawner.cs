using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnvKitData
{
    public EnvironmentType envType;
    public GameObject[] kits;
}
[System.Serializable]
public class TransitionKit
{
    public EnvironmentType envType;
    public GameObject kit;
}

/// <summary>
/// Kits are recycled through per-name stacks. Kit names must match a stack key, or PopKit throws.
/// </summary>
public abstract class BaseKitSpawner : MonoBehaviour
{
    [Header("Kit Parent")]
    [SerializeField] protected Transform kitParent;

    protected Dictionary<string, RecycleStack> recycleStacks = new Dictionary<string, RecycleStack>();
    protected List<GameObject> activeKits = new List<GameObject>();
    public List<GameObject> ActiveKits { get { return activeKits; } private set { activeKits = value; } }
    public abstract void SpawnInitialKits();
    protected abstract void CheckForNewKit();

    /// <summary>
    /// ClearAllKits destroys kits rather than recycling them, so the recycle stacks are not
    /// refilled.
    /// </summary>
    public void ClearAllKits()
    {
        for (int i = activeKits.Count - 1; i > -1; i--)
        {
            Destroy(activeKits[i]);
        }
        activeKits.Clear();
    }

    protected abstract GameObject SpawnKit(GameObject _kitToSpawn, bool _overridePosition = false);

    /// <summary>
    /// Index 0 is the oldest active kit by default. An empty list throws.
    /// </summary>
    protected virtual void PopKit(int _index = 0)
    {
        GameObject kitToPop = activeKits[_index];

        recycleStacks[kitToPop.name].Recycle(kitToPop);

        activeKits.Remove(kitToPop);
    }

    protected void Update()
    {
        if (!GameManager.IsCurrentGameState(GameState.InGame))
            return;

        CheckForNewKit();
    }
}

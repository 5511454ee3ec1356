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

    // Each spawner sets its own kit placement defaults in its constructor
    [Header("Kit Placement")]
    [SerializeField] protected float kitLength;
    [SerializeField] protected int kitsAhead;
    [SerializeField] protected float startOffset;

    protected float nextKitPosition;

    protected Dictionary<string, RecycleStack> recycleStacks = new Dictionary<string, RecycleStack>();
    protected List<GameObject> activeKits = new List<GameObject>();
    public List<GameObject> ActiveKits { get { return activeKits; } private set { activeKits = value; } }
    public abstract void SpawnInitialKits();
    protected abstract void CheckForNewKit();

    protected abstract GameObject ChooseKit();
    protected virtual void SetUpKit(GameObject _kit) { }

    /// <summary>
    /// Every active kit goes back to its stack, and the run's kits start again at startOffset.
    /// </summary>
    public virtual void EORReset()
    {
        for (int i = activeKits.Count - 1; i > -1; i--)
        {
            PopKit(i);
        }

        nextKitPosition = startOffset;
    }

    /// <summary>
    /// Lays kits until they reach kitsAhead kit lengths ahead of the player.
    /// </summary>
    protected void FillKitsAhead()
    {
        float playerPosition = Player.Instance.GetNodePositon().z;
        while (nextKitPosition < playerPosition + kitLength * kitsAhead)
        {
            SetUpKit(SpawnKit(ChooseKit()));
        }
    }

    /// <summary>
    /// FillKitsAhead, then the kits a whole kit length behind the player go back to their stacks.
    /// </summary>
    protected void FillAndPopKits()
    {
        FillKitsAhead();

        float playerPosition = Player.Instance.GetNodePositon().z;
        while (activeKits.Count > 0 && activeKits[0].transform.position.z + kitLength < playerPosition - kitLength)
        {
            PopKit();
        }
    }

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
    /// Takes the kit from its stack, making the stack on first use, and lays it at the end of the
    /// run's kits, or at _position without moving the end of the run.
    /// </summary>
    protected GameObject LayKit(GameObject _kitToSpawn, float? _position = null)
    {
        if (!recycleStacks.ContainsKey(_kitToSpawn.name))
        {
            recycleStacks.Add(_kitToSpawn.name, new RecycleStack());
        }

        GameObject kit = recycleStacks[_kitToSpawn.name].RetrieveOrCreate(_kitToSpawn, true);
        kit.transform.SetParent(kitParent);
        kit.transform.position = new Vector3(0, 0, _position ?? nextKitPosition);
        if (_position == null)
            nextKitPosition += kitLength;

        activeKits.Add(kit);
        return kit;
    }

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

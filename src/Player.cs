using UnityEngine;

/// <summary>
/// The running player: the node the run follows, the character body on it and the upgrade levels.
/// </summary>
public class Player : MonoBehaviour
{
    public static Player Instance = null;

    #region variables
    [Header("Node the run moves forward")]
    [SerializeField] private Transform playerNode;

    [Header("Body prefabs, each named with its character id")]
    [SerializeField] private GameObject[] bodyPrefabs;

    [HideInInspector] public UpgradeSystem upgradeSystem;
    [HideInInspector] public bool godMode = false;
    [HideInInspector] public bool calledForMiniboss = false;

    private GameObject currentBody;
    private Vector3 startPosition;
    #endregion

    #region unity functions
    private void Awake()
    {
        if (Instance == null) Instance = this;

        startPosition = playerNode.position;
        upgradeSystem = new UpgradeSystem();
    }
    #endregion

    #region main functions
    public Vector3 GetNodePositon()
    {
        return playerNode.position;
    }

    /// <summary>
    /// Puts the body of the given character on the node, replacing any body already there.
    /// </summary>
    public void LoadBody(string _characterID)
    {
        RemoveBody();

        for (int i = 0; i < bodyPrefabs.Length; i++)
        {
            if (bodyPrefabs[i].name == _characterID)
            {
                currentBody = Instantiate(bodyPrefabs[i], playerNode);
                return;
            }
        }

        Debug.Log("No body prefab for character: " + _characterID);
    }

    /// <summary>
    /// Back to the start of the run. A normal run plays with the saved upgrades; a minigame keeps the
    /// system as it is, since its overrides are set right after.
    /// </summary>
    public void ResetPlayer(bool _minigame = false)
    {
        playerNode.position = startPosition;
        calledForMiniboss = false;

        if (!_minigame)
        {
            upgradeSystem = new UpgradeSystem();
        }
    }

    public void RemoveBody()
    {
        if (currentBody != null)
        {
            Destroy(currentBody);
            currentBody = null;
        }
    }
    #endregion
}

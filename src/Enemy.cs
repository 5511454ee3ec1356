using UnityEngine;

/// <summary>
/// A ghost in the run. Spawned by an EnemySpawner through EnemyManager's pools; it rises from the
/// ground, chases the player or roams straight ahead, and stands still while the torch stuns it.
/// </summary>
public class Enemy : MonoBehaviour
{
    [System.Serializable]
    public class EnemyStats
    {
        public float movementSpeed = 3.0f;
        public float spawnTime = 1.0f;
    }

    [Header("Enemy Type")]
    public EnemyType type;

    [Header("Stats")]
    public EnemyStats enemyStats;

    [Header("Animator")]
    public Animator animator;

    [Header("PFX")]
    public GameObject minibossSpawnedPFX;

    [System.NonSerialized] public OBSKit kitSpawnedIn;

    [HideInInspector] public Vector3 position;
    [HideInInspector] public Quaternion rotation;

    private EnemyState currentState;
    private bool isStunned = false;
    private float spawnTimer;

    /// <summary>
    /// Clears what a pooled enemy kept from its last spawn.
    /// </summary>
    public void Init()
    {
        kitSpawnedIn = null;
        isStunned = false;
        currentState = EnemyState.Spawning;
        spawnTimer = enemyStats.spawnTime;
    }

    public void ChangeState(EnemyState _state)
    {
        currentState = _state;

        if (_state == EnemyState.Spawning)
        {
            spawnTimer = enemyStats.spawnTime;
            PlayAnimation("Spawn");
        }
    }

    public void PlayAnimation(string _anim)
    {
        animator.Play(_anim, 0, 0);
    }

    /// <summary>
    /// _silent skips the hit sound, for the reset on spawn.
    /// </summary>
    public void ToggleStunnedState(bool _stunned, bool _silent)
    {
        isStunned = _stunned;
        animator.SetBool("Stunned", _stunned);

        if (_stunned && !_silent)
        {
            AudioController.Play("Enemy_Hit");
        }
    }

    private void Update()
    {
        if (isStunned || !GameManager.IsCurrentGameState(GameState.InGame, GameState.MiniBoss))
            return;

        // Speed follows the global multiplier and the difficulty of the kit it came from.
        float speed = enemyStats.movementSpeed * EnemyManager.currentMulitpler;
        if (kitSpawnedIn)
        {
            speed *= EnemyManager.speedMultipliers[kitSpawnedIn.difficulty];
        }

        switch (currentState)
        {
            case EnemyState.Spawning:
                {
                    // Rises out of the ground, then gives chase.
                    spawnTimer -= Time.deltaTime;
                    if (spawnTimer <= 0)
                    {
                        ChangeState(EnemyState.Chasing);
                        PlayAnimation("Movement");
                    }
                }
                break;
            case EnemyState.Chasing:
                {
                    Vector3 target = Player.Instance.GetNodePositon();
                    if (target != position)
                    {
                        transform.forward = target - position;
                    }
                    position = Vector3.MoveTowards(position, target, speed * Time.deltaTime);
                }
                break;
            case EnemyState.Roaming:
                {
                    position += transform.forward * speed * Time.deltaTime;
                }
                break;
        }

        transform.position = position;
        rotation = transform.rotation;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("FlashLight"))
        {
            ToggleStunnedState(true, false);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("FlashLight"))
        {
            ToggleStunnedState(false, true);
        }
    }
}

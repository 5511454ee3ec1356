/*
 * Places one enemy or special item into a level kit when the player comes near. A spawner does
 * nothing until SelectForSpawn or SelectForSpecial selects it. Each LateUpdate it then either
 * counts down timeUntilSpawn (boss kit in MiniBoss state) or, as a ground spawner, slides along
 * the kit and compares its distance to the player against spawnRadius. hasSpawned and
 * isSelectedForSpawn stop repeat spawns until ResetSpawner clears them for the kit's next use.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [Header("Enemy To Spawn")]
    public EnemyType enemyToSpawn;

    [Header("Start the Enemy in Chase Mode")]
    public bool isChasing = false;

    [Header("Spawn Enemy From the ground")]
    public bool spawnFromGround = false;

    [Header("Adjust Spawn Distance")]
    public bool adjustSpawnDistance = false;

    public float currentMoveSpeed;
    /// <summary>
    /// These drive the ground-spawner slide. ResetSpawner sets both to 0, so each use starts its
    /// slide from rest.
    /// </summary>
    public float moveSpeedScalar;

    float timer;

    OBSKit parentKit;

    bool isSelectedForSpawn = false;
    bool hasSpawned = false;
    public bool spawningSpecial = false;
    SpecialType typeToSpawn;

    /// <summary>
    /// Read from the parent kit in Start and in ResetSpawner. Boss kits use the timed spawn and the
    /// miniboss spawn effect.
    /// </summary>
    bool isBossBattle = false;

    [Header("My Kit")]
    public OBSKit myKit;

    [Header("Spawn Distance")]
    public float spawnRadius = 20.0f;

    [Header("Boss Battle Info")]
    public float timeUntilSpawn = 1;

    private Vector3 startPosition = new Vector3();

    // Use this for initialization
    void Start()
    {
        startPosition = this.transform.localPosition;
        myKit = GetComponentInParent<OBSKit>();

        isBossBattle = myKit.isBossBattle;

        // The radius depends on the kind of spawner: 100 on boss kits and 1000 for ordinary
        // spawners. Ground spawners get 10 plus their local z, so one at local z 5 triggers within
        // 15 units.
        if (!isBossBattle)
        {
            if (spawnFromGround)
            {
                spawnRadius = 10.0f;
                SetAdjustedSpawnDistance();
            }
            else
            {
                spawnRadius = 1000.0f;
            }
        }
        else
        {
            spawnRadius = 100.0f;
        }

        timer = timeUntilSpawn;
        parentKit = GetComponentInParent<OBSKit>();
    }

    private void LateUpdate()
    {
        // A kit locked for a boss keeps all its spawners idle. All three guards run before any
        // movement or countdown.
        if (parentKit.lockKitForBoss)
        {
            return;
        }

        if (!isSelectedForSpawn)
        {
            return;
        }

        if (hasSpawned)
        {
            return;
        }

        // On a boss kit in the MiniBoss state the spawn is timed instead of distance-based. With
        // timeUntilSpawn 1, the enemy appears after one second of frames in that state while
        // selected.
        if (GameManager.IsCurrentGameState(GameState.MiniBoss) && isBossBattle)
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                SpawnRequestedEnemy();
                hasSpawned = true;
            }

            return;
        }

        //Move if we're spawning from the ground
        if (spawnFromGround && !hasSpawned && !spawningSpecial)
        {
            // Each frame the scalar closes 4·deltaTime of its gap to 1, about 6.7% at 60 fps, so
            // the slide starts slowly. The spawner moves toward negative world z.
            moveSpeedScalar = Mathf.Lerp(moveSpeedScalar, 1, 4.0f * Time.deltaTime);
            Vector3 currentPosition = transform.position;

            currentMoveSpeed = EnemyManager.Instance.distanceSpeed * EnemyManager.currentMulitpler * moveSpeedScalar;
            currentPosition.z -= Time.deltaTime * currentMoveSpeed;

            transform.position = currentPosition;
        }

        //Logic to spawn the enemy
        CheckForSpawn();
    }

    void CheckForSpawn()
    {
        // Spawns only in the InGame state. The distance is measured in 3D from the player's node.
        if (!GameManager.IsCurrentGameState(GameState.InGame)) return;

        Vector3 currentPosition = Player.Instance.GetNodePositon();
        float distance = Vector3.Distance(currentPosition, transform.position);

        //Spawn in the enemy with our selected type if it's not a special and we're close enough to the player
        if (distance <= spawnRadius && !spawningSpecial)
        {
            SpawnRequestedEnemy();
        }
        //Spawn in the special if it's not an enemy and we're close enough to the player
        else if (distance <= spawnRadius && spawningSpecial && isSelectedForSpawn)
        {
            // The item path needs spawningSpecial to be true. Otherwise a selected spawner always
            // takes the enemy branch above.
            SpawnRequestedItem(typeToSpawn);
        }


    }

    void SetAdjustedSpawnDistance()
    {
        spawnRadius += this.transform.localPosition.z;
    }

    public void SelectForSpawn(EnemyType _type)
    {
        isSelectedForSpawn = true;
        enemyToSpawn = _type;
    }

    public void SelectForSpawn()
    {
        isSelectedForSpawn = true;
    }

    /// <summary>
    /// Stores the item type and selects the spawner but leaves spawningSpecial unchanged. Unless a
    /// caller sets that public flag to true, CheckForSpawn spawns enemyToSpawn instead.
    /// </summary>
    public void SelectForSpecial(SpecialType _type)
    {
        typeToSpawn = _type;
        SelectForSpawn();
    }

    public bool IsAlreadySelected()
    {
        return isSelectedForSpawn;
    }

    /// <summary>
    /// Gets its enemy from EnemyManager.GetEnemyToSpawn, places it at this spawner facing the same
    /// way, and registers it in EnemyManager.activeEnemies. When the starting state is chosen,
    /// spawnFromGround takes priority over isChasing.
    /// </summary>
    void SpawnRequestedEnemy(bool _overrideAllowed = false)
    {
        //Undesired behaviour, stop if we've already spawned
        if (hasSpawned)
        {
            return;
        }
        //Get the enemy to spawn
        GameObject enemyWeSpawned = EnemyManager.Instance.GetEnemyToSpawn(enemyToSpawn);

        //Set them as child of the Enemy Manager
        enemyWeSpawned.transform.SetParent(EnemyManager.Instance.transform);

        //Set their position and forward
        Vector3 spawnerPosition = this.transform.position;
        Vector3 spawnerForward = this.transform.forward;

        enemyWeSpawned.transform.position = spawnerPosition;
        enemyWeSpawned.transform.forward = spawnerForward;

        //Get their component and call init function
        Enemy enemyComponent = enemyWeSpawned.GetComponent<Enemy>();
        enemyComponent.Init();

        enemyComponent.position = spawnerPosition;
        enemyComponent.rotation = enemyWeSpawned.transform.rotation;

        if (isBossBattle)
        {
            PFXManager.PlayPFX(enemyComponent.minibossSpawnedPFX, enemyComponent.transform.position, enemyComponent.transform);
        }

        EnemyManager.Instance.activeEnemies.Add(enemyComponent);

        //Check to see if it spawns straight into Chase mode, so that it spawns into that state naturally
        if (spawnFromGround)
        {
            enemyComponent.ChangeState(EnemyState.Spawning);
        }
        else if (isChasing)
        {
            enemyComponent.ChangeState(EnemyState.Chasing);
            enemyComponent.PlayAnimation("Movement");
        }
        else
        {
            enemyComponent.ChangeState(EnemyState.Roaming);
            enemyComponent.PlayAnimation("Movement");
        }

		enemyComponent.kitSpawnedIn = parentKit;
        enemyComponent.ToggleStunnedState(false, true);


        if (enemyToSpawn == EnemyType.Fairy)
            AudioController.Play("Fairy_Jingle");

        hasSpawned = true;

        // On a boss kit, the first enemy spawned clears MinibossManager.spawningKit.
        if (myKit.isBossBattle && MinibossManager.spawningKit)
        {
            MinibossManager.spawningKit = false;
        }
    }

    void SpawnRequestedItem(SpecialType _itemToSpawn)
    {

        //Get the item to spawn
        GameObject itemWeSpawned = Instantiate(DesignManager.specialItemPrefabs[_itemToSpawn]) as GameObject;

        //Set our spawners item position/forwards
        itemWeSpawned.transform.position = this.transform.position;
        itemWeSpawned.transform.forward = this.transform.forward;

        // Clearing the selection ends LateUpdate's work here. hasSpawned stays false, so the
        // spawner makes another item only if it is selected again.
        isSelectedForSpawn = false;

        //let powerup manager know that you are now an accessible item 
        PowerupManager.Instance.activeSpecialItems.Add(itemWeSpawned);
        myKit.specialItemHasSpawned = true;
    }

    /// <summary>
    /// Returns the spawner to its Start position. isBossBattle is taken from the kit again, as
    /// Start does.
    /// </summary>
    public void ResetSpawner()
    {
        moveSpeedScalar = 0;
        currentMoveSpeed = 0;
        hasSpawned = false;
        isSelectedForSpawn = false;
        spawningSpecial = false;
        isBossBattle = GetComponentInParent<OBSKit>().isBossBattle;
        timer = timeUntilSpawn;
        this.transform.localPosition = startPosition;
    }

    /// <summary>
    /// Draws an arrow 1.5 units along forward with two 0.5-unit barbs. For an enemy type with
    /// prefabs, it adds a red line showing how far the first prefab moves in 2 seconds:
    /// movementSpeed 3 with a difficulty multiplier of 1.5 gives 4.5 per second, reaching 9 units
    /// ahead.
    /// </summary>
    public void OnDrawGizmos()
    {
        if (!GetComponentInParent<OBSKit>()) return;

        Vector3 start = transform.position;
        Vector3 end = transform.position + transform.forward * 1.5f;
        Gizmos.DrawLine(start, end);
        Vector3 diag = end + -transform.forward * 0.5f;
        diag = diag + transform.right * 0.5f;
        Gizmos.DrawLine(end, diag);
        diag = end + -transform.forward * 0.5f;
        diag = diag - transform.right * 0.5f;
        Gizmos.DrawLine(end, diag);

        if (EnemyManager.enemyPrefabs.ContainsKey(enemyToSpawn))
        {
            var prefab = EnemyManager.enemyPrefabs[enemyToSpawn][0].GetComponent<Enemy>();
            ObsKitDifficulty difficulty = GetComponentInParent<OBSKit>().difficulty;
            float speed = prefab.enemyStats.movementSpeed * EnemyManager.speedMultipliers[difficulty];
            float lenth = speed * 2;
            Vector3 end2 = transform.position + transform.forward * lenth;
            Gizmos.color = Color.red;
            Gizmos.DrawLine(end, end2);
        }
    }

}

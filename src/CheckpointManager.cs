/*
 * Spawns checkpoint objects at milestone targets and, when CheckForDifficultyIncrease is called,
 * raises difficulty, grants the current milestone's unlocks and schedules the next checkpoint.
 * CheckForDifficultyIncrease ends by calling UpdateCheckpoint, which advances the saved milestone
 * index, places the next checkpoint and refreshes the UI. Spawned objects are tracked in a list so
 * ClearCheckpoints can destroy them together. Progress is kept in SaveData and PlayerPrefs rather
 * than in this component.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckpointManager : MonoBehaviour
{
    //
    //This class has some basic code to handle the checkpoints
    //
    public static CheckpointManager Instance = null;

    [Header("Checkpoint Prefab")]
    [SerializeField] private GameObject checkpointPrefab;

    /// <summary>
    /// Reset to 0 whenever UpdateCheckpoint moves on to the next milestone.
    /// </summary>
    [HideInInspector] public int bossesFoughtThisCheckpoint = 0;
    private List<GameObject> activeCheckpoints = new List<GameObject>();

    private void Awake()
    {
        // Only the first instance becomes Instance; later ones are not destroyed.
        if (Instance == null) Instance = this;
    }

    public void AddCheckpoint(int _position)
    {
        GameObject checkpobj = Instantiate(checkpointPrefab);
        Checkpoint checkpoint = checkpobj.GetComponent<Checkpoint>();

        // Init receives the target at which this checkpoint is placed.
        checkpoint.Init(_position);

        activeCheckpoints.Add(checkpobj);
    }

    public void ClearCheckpoints()
    {
        if (activeCheckpoints.Count <= 0) return;

        // Destroys from the end back to index 0, then empties the list so it keeps no destroyed
        // references.
        for (int i = activeCheckpoints.Count - 1 ; i > -1 ; i--)
        {
            Destroy(activeCheckpoints[i].gameObject);
        }

        activeCheckpoints.Clear();
    }

    public void CheckForDifficultyIncrease()
    {
        // Required distance is the difficulty index times 1000 with a floor of 1000: index 0 or 1
        // gives 1000, index 3 gives 3000.
        int distanceNeeded = SaveData.GetCurrentDifficultyIndex() * 1000;

        if (distanceNeeded <= 1000) distanceNeeded = 1000;

        // Ratio of the required distance to the player's z position: 3000 / 2800 is about 1.07 and
        // passes the 1.1 test, while 3000 / 2000 = 1.5 does not.
        float gap = distanceNeeded / Player.Instance.GetNodePositon().z;

        // Within about 10% of the target, the difficulty index goes up and kit difficulty is set
        // to 2; otherwise kit difficulty steps up by one.
        if (gap <= 1.1f)
        {
            int diff = SaveData.GetCurrentDifficultyIndex() + 1;
            SaveData.SetCurrentDifficultyIndex(diff);
            DesignManager.Instance.SetKitDifficulty(2);
            SaveData.SetCurrentKitDifficulty(2);
        }
        else
        {
            SetCurrentKitDifficulty();
        }

        int currentMilestone = SaveData.GetCurrentMilestone();

        // Unlocks are granted only when the current milestone index exists in the loaded milestone
        // table.
        if (DataManager.MilestoneAvailable(currentMilestone))
        {
            MilestoneData milestoneData = DataManager.GetMilestoneData(currentMilestone);

            for (int i = 0; i < milestoneData.unlockIDs.Length; i++)
            {
                string id = milestoneData.unlockIDs[i];
                MilestoneUnlockType type = MilestoneUnlockType.Character;

                // The type is chosen by substring, with "char" checked before "torch".
                if (id.Contains("char"))
                {
                    type = MilestoneUnlockType.Character;
                }
                else if (id.Contains("torch"))
                {
                    type = MilestoneUnlockType.Torch;
                }
                else
                {
                    // An id matching neither returns from the whole method, so later ids are
                    // skipped and UpdateCheckpoint is not called.
                    Debug.Log("Didnt get a correct milesteon type");
                    return;
                }

                bool rented = false;

                if (type == MilestoneUnlockType.Character)
                {
                    // With no saved rental time, an item that is already unlocked sets rented to
                    // true, so it is not granted again.
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("rentCharacter" + id)))
                    {
                        if (DataManager.characterData[id].lockState == CharacterLockState.Unlocked)
                        {
                            rented = true;
                        }
                        else
                        {
                            rented = false;
                        }
                    }
                    else
                    {
                        // A saved rental is expired by setting its time one second in the past and
                        // refreshing the store; the item is then unlocked for good below.
                        PlayerPrefs.SetString("rentCharacter" + id, System.DateTime.Now.AddSeconds(-1).ToString());
                        UIManager.UI_Store.RemoveRentedItems();

                        rented =  false;
                    }

                    if(!rented)
                    {
                        SaveData.UnlockCharacter(id);
                        GameManager.AddCharacterThisRun(id);
                        AchievementManager.RegisterAchievement(AchievementType.UnlockCharacter, 0, 1);
                    }
                }
                else
                {
                    // Same rental handling as for characters, using the rentTorch key and the
                    // torch table.
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString("rentTorch" + id)))
                    {
                        if (DataManager.torchData[id].lockState == CharacterLockState.Unlocked)
                        {
                            rented = true;
                        }
                        else
                        {
                            rented = false;
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetString("rentTorch" + id, System.DateTime.Now.AddSeconds(-1).ToString());
                        UIManager.UI_Store.RemoveRentedItems();

                        rented = false;
                    }

                    if(!rented)
                    {
                        SaveData.UnlockTorch(id);
                        // Torches are also recorded through AddCharacterThisRun.
                        GameManager.AddCharacterThisRun(id);
                        AchievementManager.RegisterAchievement(AchievementType.UnlockTorch, 0, 1);
                    }
                    
                }

                // Runs for each id, whether or not it was granted; only the first call changes
                // anything.
                if (!SaveData.IsFirstCharacterUnlocked())
                {
                    SaveData.SetFirstCharacterUnlocked();
                }
            }
        }
        UpdateCheckpoint(currentMilestone);
    }

    private void UpdateCheckpoint(int _currentMilestone)
    {
        // Moves to the next milestone index and saves it before its target is looked up.
        _currentMilestone++;
        SaveData.SetCurrentMilestone(_currentMilestone);
        EnemyManager.Instance.CalculateGlobalDifficultyIncrease();

        // Past the end of the milestone table, each new checkpoint is placed 200 past the last
        // saved target, e.g. 5000, then 5200, then 5400.
        if (DataManager.MilestoneAvailable(_currentMilestone))
        {
            AddCheckpoint(DataManager.GetMilestoneData(_currentMilestone).milestoneTarget);
            SaveData.SetCurrentMilestoneValue(DataManager.GetMilestoneData(_currentMilestone).milestoneTarget);
        }
        else
        {
            int milestoneTarg = SaveData.GetCurrentMilestoneValue() + 200;
            SaveData.SetCurrentMilestoneValue(milestoneTarg);
            AddCheckpoint(milestoneTarg);
        }

        bossesFoughtThisCheckpoint = 0;

        UIManager.UI_Distance.UpdateMilestones();
        GameManager.Instance.UpdateMilestone();
    }
    
    /// <summary>
    /// Steps kit difficulty up by one, capped at 4: 3 becomes 4, and 4 stays 4.
    /// </summary>
    public void SetCurrentKitDifficulty()
    {
        int diff = SaveData.GetCurrentKitDifficulty();
        diff++;

        if(diff >= 5)
        {
            diff = 4;
        }

        DesignManager.Instance.SetKitDifficulty(diff);
        SaveData.SetCurrentKitDifficulty(diff);
    }
  
}

using System.Collections.Generic;
using UnityEngine;

public class DataManager : MonoBehaviour
{
    public static DataManager Instance = null;

    public static Dictionary<string, CharacterLoaderScriptable> characterData = new Dictionary<string, CharacterLoaderScriptable>();
    public static Dictionary<int, string> characterStrings = new Dictionary<int, string>();
    public static Dictionary<string, int> characterIDs = new Dictionary<string, int>();
    CharacterLoadOrderScriptable allCharacterData;

    public static Dictionary<string, TorchLoadScriptable> torchData = new Dictionary<string, TorchLoadScriptable>();
    public static Dictionary<int, string> torchStrings = new Dictionary<int, string>();
    public static Dictionary<string, int> torchIDs = new Dictionary<string, int>();
    TorchLoadOrderScriptable allTorchData;

    public static Dictionary<int, MilestoneData> allMilestoneData = new Dictionary<int, MilestoneData>();
    public static Dictionary<string, int> charMilestones = new Dictionary<string, int>();

    private void Awake()
    {
        if (Instance == null) Instance = this;

        // These loads must run before LoadSaveData, which reads the first character, the first
        // torch and milestone 0.
        LoadCharacterData();
        LoadTorchData();
        LoadMilestoneData();
        LoadSaveData();
    }

    private void LoadCharacterData()
    {
        //Load our characters list
        allCharacterData = Resources.Load("CharacterList") as CharacterLoadOrderScriptable;

        // The list position is the index. characterStrings and characterIDs are inverse maps, and
        // a duplicate store_id makes Add throw. The dictionaries are static and never cleared
        // here, so a second load also hits duplicate keys.
        for (int i = 0; i < allCharacterData.charList.Count; i++)
        {
            characterData.Add(allCharacterData.charList[i].store_id, allCharacterData.charList[i]);
            characterStrings.Add(i, allCharacterData.charList[i].store_id);
            characterIDs.Add(allCharacterData.charList[i].store_id, i);
        }
    }

    private void LoadTorchData()
    {
        //Load our torches list
        allTorchData = Resources.Load("TorchList") as TorchLoadOrderScriptable;

        // Torches follow the same rules as characters: list position is the index, and store_id
        // must be unique.
        for (int i = 0; i < allTorchData.torchList.Count; i++)
        {
            torchData.Add(allTorchData.torchList[i].store_id, allTorchData.torchList[i]);
            torchStrings.Add(i, allTorchData.torchList[i].store_id);
            torchIDs.Add(allTorchData.torchList[i].store_id, i);
        }
    }

    private void LoadMilestoneData()
    {
        //Load milestone csv
        TextAsset asset = Resources.Load("CSV/Milestones") as TextAsset;
        // The header row is skipped, so data row i becomes milestone index i. The keys run 0 to
        // Count-1.
        System.Collections.Generic.List<string[]> lines = PSUtils.CSV.PopulateFromCSV((TextAsset)asset, csvHasHeader: true);

        //Calculate at runtime
        for (int i = 0, n = lines.Count; i < n; i++)
        {
            MilestoneData milestone = new MilestoneData(lines[i]);
            allMilestoneData.Add(i, milestone);

            for (int x = 0; x < milestone.unlockIDs.Length; x++)
            {
                // This maps each unlock id to its milestone target. An id listed in two milestones
                // makes Add throw.
                charMilestones.Add(milestone.unlockIDs[x], milestone.milestoneTarget);
            }
        }
    }

    public void LoadSaveData()
    {
        //If we don't have a current character it is likely that this is the first time this user has opened 
        //the game, so we need to initialise some values here.

        //Current Character
        if (PlayerPrefs.HasKey("CurrentCharacter") == false)
        {
            //It is important that the inspector list is setup correctly.
            //This will break the sorting system if it hasn't.
            SaveData.SetCurrentCharacterString(allCharacterData.charList[0].store_id);
            // On first run, element 0 of each list becomes the selected character and torch, so
            // the order of the inspector lists matters.
            SaveData.SetCurrentCharacterIndex(0);

            SaveData.SetCurrentTorchString(allTorchData.torchList[0].store_id);
            SaveData.SetCurrentTorchIndex(0);
        }

        //Unlocked Characters
        if (PlayerPrefs.HasKey("UnlockedCharacters") == false)
        {
            SaveData.UnlockCharacter(allCharacterData.charList[0].store_id);
        }

        //Unlocked Torches
        if (PlayerPrefs.HasKey("UnlockedTorches") == false)
        {
            SaveData.UnlockTorch(allTorchData.torchList[0].store_id);
        }
        //Distance Required Index
        if (PlayerPrefs.HasKey("DifficultyIndex") == false)
        {
            // The difficulty index starts at 1. CheckForDifficultyIncrease still floors the target
            // distance at 1000.
            SaveData.SetCurrentDifficultyIndex(1);
        }
        //Previous Kit Type
        if (PlayerPrefs.HasKey("DifficultyKit") == false)
        {
            SaveData.SetCurrentKitDifficulty(0);
        }
        //Checkpoint number
        if (PlayerPrefs.HasKey("CurrentMilstone") == false)
        {
            SaveData.SetCurrentMilestone(0);
            // This needs at least one milestone row, or allMilestoneData[0] throws.
            SaveData.SetCurrentMilestoneValue(allMilestoneData[0].milestoneTarget);
        }

        //Saves whether the game is muted or not - switch through all types.
        if (PlayerPrefs.HasKey("GameMuted") == false)
        {
            //The index order is
            //Sound
            //Music
            //Ambience
            //Sound off
            //Haptics off
            SaveData.SetMutedState(0);
            SaveData.SetHapticState(1);
        }

        //Load our unlocked characters if they have any
        SaveData.LoadUnlockedCharacters();
        // Both unlock lists must be loaded before the lockState loops below query them.
        SaveData.LoadUnlockedTorches();

        //Set the loaded characters to reflect the their unlocked state
        for (int i = 0; i < allCharacterData.charList.Count; i++)
        {
            if (SaveData.IsCharacterUnlocked(allCharacterData.charList[i].store_id) == CharacterLockState.Unlocked)
            {
                // lockState is rebuilt from save data on every load, so the save decides it, not
                // the asset.
                allCharacterData.charList[i].lockState = CharacterLockState.Unlocked;
            }
            else
            {
                allCharacterData.charList[i].lockState = CharacterLockState.Locked;
            }
        }

        for (int i = 0; i < allTorchData.torchList.Count; i++)
        {
            if (SaveData.IsTorchUnlocked(allTorchData.torchList[i].store_id) == CharacterLockState.Unlocked)
            {
                allTorchData.torchList[i].lockState = CharacterLockState.Unlocked;
            }
            else
            {
                allTorchData.torchList[i].lockState = CharacterLockState.Locked;
            }
        }
    }
    
    public static bool MilestoneAvailable(int _index)
    {
        if (_index < 0) return false;

        // This is valid because the keys are the consecutive row indexes 0 to Count-1.
        if (_index < allMilestoneData.Count) return true;

        return false;
    }
    public static MilestoneData GetMilestoneData(int _index)
    {
        // There is no bounds check. A missing index throws KeyNotFoundException, so check
        // MilestoneAvailable first.
        return allMilestoneData[_index];
    }
}

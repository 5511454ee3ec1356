/*
 * Rebuilds the achievements screen each time it is enabled: every tracked item is destroyed, then
 * one prefab instance per achievement is created under the parent that matches its state. Items
 * awaiting a claim go under readyToClaimParent, achieved ones under completedParent and unachieved
 * ones under progressParent. All of them are tracked in activeAchievements so that the next
 * rebuild can remove them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Achievements : MonoBehaviour
{
    [Header("Parents Transofrms")]
    [SerializeField] private Transform              readyToClaimParent      = null;
    [SerializeField] private Transform              completedParent         = null;
    [SerializeField] private Transform              progressParent          = null;
    [SerializeField] private ContentSizeFitter      sizeFitter              = null;

    [Header("Achievement Prefab")]
    [SerializeField] private GameObject             achievementPrefab       = null;

    [Header("Achievement Claim PFX")]
    public           GameObject                     claimPFX                = null;

    /// <summary>
    /// Items moved by SetAchievementToComplete stay in this list, so they are still destroyed on
    /// the next rebuild.
    /// </summary>
    private         List<GameObject>                activeAchievements      = new List<GameObject>();

    private void OnEnable()
    {
        // The owl is switched off while the screen is open; OnDisable restores only the 3D
        // background, and only when it exists.
        OwlLogic.Instance.ToggleOwlState(false);
        Init();        
    }

    private void OnDisable()
    {
        if (UI3DBackground.Instance)
            UI3DBackground.Instance.ToggleVisibility(true);
    }

    public void Init()
    {
        ClearActiveUI();
        SpawnAchievementObjects();
    }

    private void SpawnAchievementObjects()
    {
        List<Achievement>       achieved        = new List<Achievement>();
        List<Achievement>       notAchieved     = new List<Achievement>();
        List<Achievement>       complete        = new List<Achievement>();

        // Achievements in any state other than the three tested below are not shown.
        Achievement[]           achievements    = AchievementManager.AchievementsIterator;

        int achievementCount = achievements.Length;
        for (int i = 0; i < achievementCount; i++)
        {
            // AchievedButNotSeen goes into the list named complete, which is spawned under
            // readyToClaimParent, not under completedParent.
            if (achievements[i].AchievementState == AchievementState.AchievedButNotSeen)
                complete.Add(achievements[i]);
            else if (achievements[i].AchievementState == AchievementState.Achieved)
                achieved.Add(achievements[i]);
            else if (achievements[i].AchievementState == AchievementState.NotAchieved)
                notAchieved.Add(achievements[i]);
        }

        achievementCount = achieved.Count;
        for (int i = 0; i < achievementCount; i++)
        {
            GameObject achievementGO = Instantiate(achievementPrefab, completedParent, false);
            achievementGO.GetComponent<AchievementItem>().Init(achieved[i]);
            activeAchievements.Add(achievementGO);
        }

        achievementCount = notAchieved.Count;
        for (int i = 0; i < achievementCount; i++)
        {
            GameObject achievementGO = Instantiate(achievementPrefab, progressParent, false);
            achievementGO.GetComponent<AchievementItem>().Init(notAchieved[i]);
            activeAchievements.Add(achievementGO);
        }

        // Ready-to-claim items are spawned last, after the achieved and in-progress groups.
        achievementCount = complete.Count;      
        for (int i = 0; i < achievementCount; i++)
        {
            GameObject achievementGO = Instantiate(achievementPrefab, readyToClaimParent, false);
            achievementGO.GetComponent<AchievementItem>().Init(complete[i]);
            activeAchievements.Add(achievementGO);
        }
    }

    private void ClearActiveUI()
    {
        if (activeAchievements.Count <= 0)
            return;

        // Destroy takes effect at the end of the frame, so the old items can still sit in the
        // layout during the frame in which the new ones are spawned.
        for (int i = activeAchievements.Count - 1; i > -1; i--)
        {
            Destroy(activeAchievements[i]);
        }

        activeAchievements.Clear();
    }

    /// <summary>
    /// Moves a claimed item into the completed group without respawning it.
    /// </summary>
    public void SetAchievementToComplete(AchievementItem _item)
    {
        _item.transform.SetParent(completedParent, false);
    }
}

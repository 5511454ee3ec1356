/*
 * Detail panel for one tournament, filled by Init and then kept current by Update. Init localizes
 * the known titles and subtitles, shows the start and end dates, loads the header image, rebuilds
 * the prize list from the tournament's bundles and toggles the manager's featured and non-featured
 * object groups. Prize rows use the manager's featured prefab for real-world prizes and the local
 * prefab otherwise, and are then reordered by their starting rank. Update refreshes the time-left
 * label about once a second, and the buttons pass the play and leaderboard actions back to the
 * manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentDetails : MonoBehaviour
{
    [SerializeField]
    private Text titleLabel;

    [SerializeField]
    private Text subTitleLabel;

    [SerializeField]
    private RawImage tournamentImage;

    [SerializeField]
    private Text startDateLabel;

    [SerializeField]
    private Text endDateLabel;

    [SerializeField]
    private Text timeLeftLabel;

    [SerializeField]
    private Transform prizesParent;

    [SerializeField]
    private GameObject prizeItemPrefab;

    [SerializeField]
    private Button leaderboardButton;

    private DuelsManager duelsManager;
    /// <summary>
    /// Read only in OnEnable, so a value set while the panel is already enabled takes effect on the
    /// next enable.
    /// </summary>
    internal bool enableLeaderboardButton;


    private DateTime endDate;
    /// <summary>
    /// Time.time after which the countdown is redrawn next; it starts at 0, so the first Update
    /// redraws at once.
    /// </summary>
    private float refreshTime;


    public void Init(DuelsManager _duelsManager, DuelsManager.GetTournamentListResponse_Tournament _tournament)
    {
        duelsManager = _duelsManager;

        bool featuredEvent = duelsManager.IsFeaturedTournament(_tournament.title);

        if (titleLabel != null)
        {
            if ("BOSS BATTLE" == _tournament.title)
            {
                titleLabel.text = LocManager.instance.Get(LocIDs.Tournament_BossBattle_Title);
            } else if ("HORDE CHALLENGE" == _tournament.title)
            {
                titleLabel.text = LocManager.instance.Get(LocIDs.Tournament_Horde_Title);
            } else if ("NORMAL MODE" == _tournament.title)
            {
                titleLabel.text = LocManager.instance.Get(LocIDs.Tournament_Normal_Title);
            }
        }
        if (subTitleLabel != null)
        {
            
            if ("BOSS BATTLE" == _tournament.subtitle)
            {
                subTitleLabel.text = LocManager.instance.Get(LocIDs.Tournament_BossBattle_Subtitle);
            }
            else if ("HORDE CHALLENGE" == _tournament.subtitle)
            {
                subTitleLabel.text = LocManager.instance.Get(LocIDs.Tournament_Horde_Subtitle);
            }
            else if ("NORMAL MODE" == _tournament.subtitle)
            {
                subTitleLabel.text = LocManager.instance.Get(LocIDs.Tournament_Normal_Subtitle);
            }
        }
        if (startDateLabel != null)
        {
            DateTime dateTime = _tournament.GetStartDate();
            startDateLabel.text = "" + dateTime.ToShortDateString() + " / " + dateTime.ToShortTimeString();
        }
        endDate = _tournament.GetEndDate();
        if (endDateLabel != null)
        {
            endDateLabel.text = "" + endDate.ToShortDateString() + " / " + endDate.ToShortTimeString();
        }

        // The featured image is requested first; a tournament imageUrl, when present, is then
        // requested for the same RawImage.
        if (featuredEvent)
        {
            duelsManager.GetImageByName(tournamentImage, duelsManager.featuredTournamentImageName);
        }

        if (!string.IsNullOrEmpty(_tournament.imageUrl))
        {
            duelsManager.GetImageByName(tournamentImage, _tournament.imageUrl);
        }

        // DestroyImmediate removes the child at once, so childCount drops on each pass and the
        // loop ends; Destroy would leave the count unchanged within this frame.
        while (prizesParent.childCount > 0)
        {
            DestroyImmediate(prizesParent.GetChild(prizesParent.childCount - 1).gameObject);
        }

        List<TournamentPrizeItem> instantiatedItems = new List<TournamentPrizeItem>();

        for (int i = 0; i < _tournament.prizeBundles.Length; i++)
        {
            DuelsManager.GetTournamentListResponse_PrizeBundle prizeBundle = _tournament.prizeBundles[i];

            if (duelsManager.IsRealWorldPrize(prizeBundle))
            {
                GameObject prizeItemObj = GameObject.Instantiate(duelsManager.featuredPrizePrefab, prizesParent);
                TournamentPrizeItemFeatured prizeItem = prizeItemObj.GetComponent<TournamentPrizeItemFeatured>();
                prizeItem.Init(duelsManager, prizeBundle, duelsManager.GetFeaturedPrizeInfo(prizeBundle));
                instantiatedItems.Add(prizeItem);
            }
            else
            {
                GameObject prizeItemObj = GameObject.Instantiate(prizeItemPrefab, prizesParent);
                TournamentPrizeItem prizeItem = prizeItemObj.GetComponent<TournamentPrizeItem>();
                prizeItem.Init(duelsManager, prizeBundle);
                instantiatedItems.Add(prizeItem);
            }
        }

        // Example: bundles arriving with rankFrom 4, 1, 2 are sorted to 1, 2, 4 and then placed in
        // that order in the hierarchy.
        instantiatedItems.Sort(delegate (TournamentPrizeItem prizeA, TournamentPrizeItem prizeB)
        {
            // Featured rows derive from TournamentPrizeItem, so both kinds are compared through
            // the same prizeBundle field and sorted together.
            return prizeA.prizeBundle.rankFrom.CompareTo(prizeB.prizeBundle.rankFrom);
        }
        );

        for (int i = 0; i < instantiatedItems.Count; i++)
        {
            // The sibling index sets the on-screen order under prizesParent to match the sorted
            // list.
            instantiatedItems[i].transform.SetSiblingIndex(i);
        }

        for (int i = 0; i < duelsManager.enableWhenFeaturedEvent.Length; i++)
        {
            duelsManager.enableWhenFeaturedEvent[i].SetActive(featuredEvent);
        }

        for (int i = 0; i < duelsManager.enableWhenNotFeaturedEvent.Length; i++)
        {
            duelsManager.enableWhenNotFeaturedEvent[i].SetActive(!featuredEvent);
        }
    }

    private void OnEnable()
    {
        DuelsManager.SetAnimatedButtonState(leaderboardButton, enableLeaderboardButton);
    }

    private void Update()
    {
        // With no label there is nothing to refresh, so the component disables itself and the
        // per-frame checks stop.
        if (timeLeftLabel == null)
        {
            enabled = false;
            return;
        }

        if (Time.time > refreshTime)
        {
            // Limits the countdown text to about one rebuild per second.
            refreshTime = Time.time + 1;
            timeLeftLabel.text = DuelsManager.FormatTimeLeft(endDate);
        }

    }

    public void TournamentSelected()
    {
        duelsManager.PlayTournamentMatch();
    }

    public void ViewLeaderboard()
    {
        duelsManager.ViewLeaderboard();
    }

    public void DoSomething(float a, string b){

    }
}

/*
 * One tournament row in a list. Init stores the tournament and manager, localizes the three known
 * titles and subtitles, requests the featured image and then any tournament image, and records the
 * end date. Update redraws the time-left label at most about once a second, and selecting the row
 * passes the stored tournament back to the manager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TournamentListItem : MonoBehaviour
{
    /// <summary>
    /// Set only by Init; TournamentSelected forwards it, so Init has to run before the row is
    /// clicked.
    /// </summary>
    public DuelsManager.GetTournamentListResponse_Tournament tournament
    {
        get;
        private set;
    }

    [SerializeField]
    private Text titleLabel;

    [SerializeField]
    private Text subTitleLabel;

    [SerializeField]
    private RawImage tournamentImage;

    [SerializeField]
    private Text timeLeftLabel;

    private DuelsManager duelsManager;

    private DateTime endDate;
    /// <summary>
    /// Zero until the first refresh, so the countdown text is written on the first Update.
    /// </summary>
    private float refreshTime;


    public void Init(DuelsManager _duelsManager, DuelsManager.GetTournamentListResponse_Tournament _tournament)
    {
        duelsManager = _duelsManager;
        tournament = _tournament;

        if (titleLabel != null)
        {
            if ("BOSS BATTLE" == _tournament.title)
            {
                titleLabel.text = LocManager.instance.Get(LocIDs.Tournament_BossBattle_Title);
            }
            else if ("HORDE CHALLENGE" == _tournament.title)
            {
                titleLabel.text = LocManager.instance.Get(LocIDs.Tournament_Horde_Title);
            }
            else if ("NORMAL MODE" == _tournament.title)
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

        // The featured image is requested first; a non-empty imageUrl then makes a second request
        // for the same image.
        if (duelsManager.IsFeaturedTournament(_tournament.title))
        {
            duelsManager.GetImageByName(tournamentImage, duelsManager.featuredTournamentImageName);
        }

        if (!string.IsNullOrEmpty(_tournament.imageUrl))
        {
            duelsManager.GetImageByName(tournamentImage, _tournament.imageUrl);
        }

        endDate = _tournament.GetEndDate();
    }

    public void TournamentSelected()
    {
        duelsManager.TournamentSelected(tournament);
    }

    /// <summary>
    /// timeLeftLabel is used here without a null check, so it has to be assigned on the prefab.
    /// </summary>
    private void Update()
    {
        if (Time.time > refreshTime)
        {
            refreshTime = Time.time + 1;
            timeLeftLabel.text = DuelsManager.FormatTimeLeft(endDate);
        }
    }
}

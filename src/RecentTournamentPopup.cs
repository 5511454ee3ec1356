/*
 * Popup for a finished tournament match that shows the player's rank and any prize. Init has to
 * run before the dismiss button is used, because it stores the manager, ids and prize bundle that
 * the dismiss handler passes back. A null prize bundle means nothing was won: both prize views are
 * hidden, the not-won objects are shown and the button gets the close text. A non-null bundle goes
 * to the featured view when the tournament is featured or the prize is real-world, and otherwise
 * to the standard view with coins shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecentTournamentPopup : MonoBehaviour
{
    [Header("Hierarchy - Tournament Details")]

    [SerializeField]
    private Text titleLabel;

    [SerializeField]
    private Text subTitleLabel;

    [SerializeField]
    private RawImage tournamentImage;

    [SerializeField]
    private Text rankingValueLabel;

    [Header("Hierarchy - General")]

    [SerializeField]
    private TournamentPrizeItem prizeItem;

    [SerializeField]
    private TournamentPrizeItemFeatured featuredPrizeItem;

    [SerializeField]
    private Text closeButtonText;

    [SerializeField]
    private GameObject[] showWhenWonPrize;

    [SerializeField]
    private GameObject[] showWhenNotWonPrize;


    // Private Variables

    private DuelsManager duelsManager;

    private DuelsManager.GetCommonResponse_PrizeBundle prizeBundle;
    private string awardedPrizeId;

    private string tournamentId;
    private string matchId;


    // Public Methods

    public void Init(DuelsManager _duelsManager, DuelsManager.GetMatchDetailsResponse_TournamentDetails _tournament, 
        string _matchId, int _playerRank, DuelsManager.GetCommonResponse_PrizeBundle _prizeBundle, string _awardedPrizeId)
    {
        duelsManager = _duelsManager;
        tournamentId = _tournament.tournamentId;
        awardedPrizeId = _awardedPrizeId;

        matchId = _matchId;

        if (titleLabel != null)
        {
            // Only the three known server titles are localized; any other title leaves the label's
            // existing text as it is.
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
            subTitleLabel.text = _tournament.subtitle;
        }
        if (!string.IsNullOrEmpty(_tournament.imageUrl))
        {
            // The image is requested only when a url is given; otherwise the image already in the
            // prefab stays.
            duelsManager.GetImageByName(tournamentImage, _tournament.imageUrl);
        }
        
        rankingValueLabel.text = _playerRank.ToString();

        prizeBundle = _prizeBundle;

        bool providedAnyPrize = prizeBundle != null;
        // Example: a non-featured tournament with a real-world prize still uses the featured view.
        bool featuredEvent = duelsManager.IsFeaturedTournament(_tournament.title) || duelsManager.IsRealWorldPrize(prizeBundle);

        prizeItem.gameObject.SetActive(providedAnyPrize && !featuredEvent);
        featuredPrizeItem.gameObject.SetActive(providedAnyPrize && featuredEvent);

        for (int i = 0; i < showWhenWonPrize.Length; i++)
        {
            showWhenWonPrize[i].SetActive(prizeBundle != null);
        }
        
        for (int i = 0; i < showWhenNotWonPrize.Length; i++)
        {
            showWhenNotWonPrize[i].SetActive(prizeBundle == null);
        }

        if (prizeBundle != null)
        {
            if (featuredEvent)
            {
                featuredPrizeItem.Init(duelsManager, prizeBundle, duelsManager.GetFeaturedPrizeInfo(prizeBundle));
            }
            else
            {
                // true asks the standard item to show the coin amount in place of the localized
                // prize description.
                prizeItem.Init(duelsManager, prizeBundle, true);
            }

        }

        closeButtonText.text = duelsManager.GetClaimOrCloseText(prizeBundle != null);
    }

    /// <summary>
    /// Claims the stored prize if one was won and otherwise just closes; either way the manager
    /// gets the tournament and match ids saved by Init.
    /// </summary>
    public void DismissAndClaimPrizeIfAny()
    {
        if (prizeBundle != null)
        {
            duelsManager.AwardPrize(tournamentId, matchId, prizeBundle, awardedPrizeId);
        }
        else
        {
            duelsManager.CloseRecentTournamentDetails(tournamentId, matchId);
        }
    }
}

/*
 * Runs the Duels panel as three views (list, details and leaderboard), which ShowView shows one at
 * a time. It talks to the tournament server through coroutines that send GET requests or JSON POST
 * requests. Opening the panel loads the list and then the first finished match still waiting for a
 * claim or close. Playing a tournament pins it in playingTournament and sets startState, and
 * GameHasFinished stores the score so that the next OnEnable posts it before reloading. Prize
 * coins are worked out on the device, and the player's id and name are kept in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Keiwando.BigInteger;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The Duels panel and the client of the tournament server (address in DUELS_URL): lists the running
/// tournaments, shows one's details and leaderboard, starts its minigame, submits the score when the
/// round ends, and shows the result of a finished tournament so its prize can be claimed.
/// </summary>
public class DuelsManager : MonoBehaviour
{
    #region response classes

    /// <summary>
    /// JsonUtility fills these classes by field name, so each field must match the server's JSON
    /// key exactly; keys that are missing leave the field at its default.
    /// </summary>
    [Serializable]
    public class GetCommonResponse_PrizeBundle
    {
        public string title;
        public string description;
        public int rankFrom;
        public int rankTo;
        /// <summary>
        /// IsRealWorldPrize checks only the first id, while GetFeaturedPrizeInfo searches all of
        /// them.
        /// </summary>
        public string[] prizeIds;
        public string imageUrl;
    }

    [Serializable]
    public class GetTournamentListResponse_PrizeBundle : GetCommonResponse_PrizeBundle
    {
    }

    [Serializable]
    public class GetTournamentListResponse_Tournament
    {
        public string tournamentId;
        // The title is the tournament's mode: "BOSS BATTLE", "HORDE CHALLENGE" or "NORMAL MODE"
        public string title;
        public string subtitle;
        public string imageUrl;
        public bool featured;
        /// <summary>
        /// Date text that ParseDate turns into local time.
        /// </summary>
        public string startDate;
        public string endDate;
        // The player's own match in this tournament, empty until a score was submitted
        public string matchId;
        /// <summary>
        /// GetMinigameData copies the four overrides into MinigameData unchanged.
        /// </summary>
        public int damageOverride;
        public int lengthOverride;
        public int lifeOverride;
        public int criticalOverride;
        /// <summary>
        /// Cast to ObsKitDifficulty with no range check.
        /// </summary>
        public int difficulty;
        public GetTournamentListResponse_PrizeBundle[] prizeBundles;

        public DateTime GetStartDate()
        {
            return ParseDate(startDate);
        }

        public DateTime GetEndDate()
        {
            return ParseDate(endDate);
        }

        public MinigameData GetMinigameData()
        {
            MinigameData data = new MinigameData();
            // Titles are compared exactly and case-sensitively; any other title, including null,
            // falls back to Normal.
            if ("BOSS BATTLE" == title)
            {
                data.minigameType = MinigameType.BossBattle;
            }
            else if ("HORDE CHALLENGE" == title)
            {
                data.minigameType = MinigameType.Horde;
            }
            else
            {
                data.minigameType = MinigameType.Normal;
            }
            data.damageOverride = damageOverride;
            data.lengthOverride = lengthOverride;
            data.lifeOverride = lifeOverride;
            data.criticalOverride = criticalOverride;
            data.minigameDifficulty = (ObsKitDifficulty)difficulty;
            return data;
        }
    }

    [Serializable]
    public class GetTournamentListResponse
    {
        public GetTournamentListResponse_Tournament[] tournaments;
    }

    [Serializable]
    public class GetMatchDetailsResponse_TournamentDetails
    {
        public string tournamentId;
        public string title;
        public string subtitle;
        public string imageUrl;
        public bool featured;
    }

    // The player's match in a finished tournament: the rank reached and the prize won, if any
    [Serializable]
    public class GetMatchDetailsResponse
    {
        public string matchId;
        public int playerRank;
        /// <summary>
        /// Empty when the rank won nothing; LoadFinishedMatch then passes no prize bundle to the
        /// popup.
        /// </summary>
        public string awardedPrizeId;
        public GetCommonResponse_PrizeBundle prizeBundle;
        public GetMatchDetailsResponse_TournamentDetails tournament;
    }

    [Serializable]
    public class GetFinishedMatchesResponse
    {
        public GetMatchDetailsResponse[] matches;
    }

    [Serializable]
    public class GetMatchLeaderboardResponse_LeaderboardItem
    {
        public string playerName;
        public int rank;
        public int score;
    }

    [Serializable]
    public class GetMatchLeaderboardResponse
    {
        /// <summary>
        /// The leaderboard row whose rank equals this value is drawn as the player's own.
        /// </summary>
        public int playerRank;
        public GetMatchLeaderboardResponse_LeaderboardItem[] leaderboard;
    }

    /// <summary>
    /// One body type serves every POST, and the fields a call does not set keep their defaults.
    /// </summary>
    [Serializable]
    public class DuelsRequest
    {
        public string playerId;
        public string playerName;
        public int score;
        public string prizeId;
    }

    // Set in the inspector for real-world prizes that have a store page
    [Serializable]
    public class FeaturedPrizeInfo
    {
        public string prizeId;
        public string storePageUrl;
    }

    #endregion

    // What the panel does when it opens next: SubmitScore while a tournament round is played
    public enum StartStates
    {
        TournamentList,
        SubmitScore
    }

    public static DuelsManager instance;
    /// <summary>
    /// Static, so it keeps its value while the panel is disabled during the round; OnEnable sets it
    /// back to TournamentList.
    /// </summary>
    public static StartStates startState = StartStates.TournamentList;

    private const string PlayerIdKey = "DuelsPlayerId";
    private const string PlayerNameKey = "DuelsPlayerName";
    /// <summary>
    /// Prize ids that start with this text are paid in coins; any other first id counts as a
    /// real-world prize.
    /// </summary>
    private const string CoinsPrizePrefix = "coins";

    [Header("Tournament List")]
    [SerializeField] private GameObject tournamentListHierarchy;
    [SerializeField] private Transform tournamentListParent;
    [SerializeField] private GameObject tournamentListItemPrefab;
    [SerializeField] private GameObject listErrorHierarchy;

    [Header("Tournament Details")]
    [SerializeField] private TournamentDetails tournamentDetails;
    public GameObject featuredPrizePrefab;
    public GameObject[] enableWhenFeaturedEvent;
    public GameObject[] enableWhenNotFeaturedEvent;
    public string featuredTournamentImageName = "DuelsFeaturedTournament";
    /// <summary>
    /// The inspector list that GetFeaturedPrizeInfo searches.
    /// </summary>
    [SerializeField] private FeaturedPrizeInfo[] featuredPrizes;

    [Header("Leaderboard")]
    [SerializeField] private GameObject leaderboardHierarchy;
    [SerializeField] private Transform leaderboardParent;
    [SerializeField] private GameObject leaderboardListItemPrefab;

    [Header("Recent Tournament")]
    [SerializeField] private RecentTournamentPopup recentTournamentPopup;
    [SerializeField] private string claimText = "Claim";
    [SerializeField] private string closeText = "Close";

    [Header("Player Name")]
    [SerializeField] private GameObject nameEntryHierarchy;
    [SerializeField] private InputField playerNameInput;
    [SerializeField] private TextInputFilter playerNameFilter;

    [Header("Images")]
    [SerializeField] private Texture2D[] images;

    private GetTournamentListResponse_Tournament selectedTournament;
    private GetTournamentListResponse_Tournament playingTournament;
    /// <summary>
    /// Kept between GameHasFinished and the next OnEnable. SubmitPendingScore clears it before
    /// sending, so each score is sent at most once.
    /// </summary>
    private bool hasPendingScore;
    private int pendingScore;
    /// <summary>
    /// Filled from list and match responses and never cleared, so a title stays featured for as
    /// long as this component exists.
    /// </summary>
    private HashSet<string> featuredTitles = new HashSet<string>();
    /// <summary>
    /// Caches each name's texture, including the placeholders made for names that have no art.
    /// </summary>
    private Dictionary<string, Texture2D> namedImages = new Dictionary<string, Texture2D>();

    #region unity

    private void Awake()
    {
        // Each Awake overwrites this, so scores go to the panel that woke most recently.
        instance = this;
    }

    private void OnEnable()
    {
        // Back from a round (or from quitting it), the panel is a tournament list again; a finished
        // round's score goes to the server first.
        startState = StartStates.TournamentList;
        // Only one coroutine starts here; the submission then runs LoadTournaments itself.
        StartCoroutine(hasPendingScore ? SubmitPendingScore() : LoadTournaments());
    }

    #endregion

    #region static

    public static void GameHasFinished(int _score)
    {
        // The panel is still closed here and cannot run the request, so the score waits for it to open.
        if (instance == null)
        {
            Debug.Log("Duels: no tournament to submit the score to");
            return;
        }
        // Only stored here; the request is made when the panel is next enabled.
        instance.pendingScore = _score;
        instance.hasPendingScore = true;
    }

    public static void SetAnimatedButtonState(Button _button, bool _state)
    {
        _button.interactable = _state;
        Animator anim = _button.GetComponent<Animator>();
        if (anim != null)
        {
            // A button with no Animator changes only its interactable flag.
            anim.SetBool("Inactive", !_state);
        }
    }

    // "2d 04:05:06", or "04:05:06" in the last day; an ended tournament shows "00:00:00"
    public static string FormatTimeLeft(DateTime _endDate)
    {
        // Compared with local DateTime.Now because ParseDate has already turned the server's time
        // into local time.
        TimeSpan timeLeft = _endDate - DateTime.Now;
        if (timeLeft < TimeSpan.Zero)
        {
            timeLeft = TimeSpan.Zero;
        }
        string clock = string.Format("{0:00}:{1:00}:{2:00}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
        // TimeSpan.Hours leaves out whole days, which is why the days are shown separately.
        return timeLeft.Days > 0 ? timeLeft.Days + "d " + clock : clock;
    }

    private static DateTime ParseDate(string _date)
    {
        // RoundtripKind keeps a UTC or offset marker from the text, so ToLocalTime converts
        // correctly; text with no marker is treated as UTC by ToLocalTime. Text that cannot be
        // parsed throws FormatException.
        return DateTime.Parse(_date, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind).ToLocalTime();
    }

    #endregion

    #region tournaments

    public void TournamentSelected(GetTournamentListResponse_Tournament _tournament)
    {
        selectedTournament = _tournament;
        // The leaderboard is the one of the player's match, so it opens once a score was submitted.
        tournamentDetails.enableLeaderboardButton = !string.IsNullOrEmpty(_tournament.matchId);
        tournamentDetails.Init(this, _tournament);
        ShowView(tournamentDetails.gameObject);
    }

    public void PlayTournamentMatch()
    {
        // The name goes with the score, so it is asked for before the first match.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerNameKey, string.Empty)))
        {
            nameEntryHierarchy.SetActive(true);
            return;
        }

        // The tournament is pinned here because selectedTournament can change before the score is
        // posted.
        playingTournament = selectedTournament;
        startState = StartStates.SubmitScore;
        // The panel is disabled while the round runs, so its OnEnable fires on the return and
        // sends the score.
        PanelManager.Instance.DisableScreen(PanelID.Duels);
        MinigameManager.Instance.StartMinigame(playingTournament.GetMinigameData());
    }

    public void ConfirmPlayerName()
    {
        // The filter runs before the empty check, so a name the filter empties is refused.
        playerNameFilter.FilterTextNow();
        if (string.IsNullOrEmpty(playerNameInput.text))
        {
            return;
        }
        PlayerPrefs.SetString(PlayerNameKey, playerNameInput.text);
        PlayerPrefs.Save();
        nameEntryHierarchy.SetActive(false);
        // Starts the play flow again, which now gets past the name check.
        PlayTournamentMatch();
    }

    public void ViewLeaderboard()
    {
        // Uses the matchId held in selectedTournament from the last list load.
        StartCoroutine(LoadLeaderboard(selectedTournament));
    }

    // Back buttons of the details and the leaderboard
    public void ShowTournamentList()
    {
        StartCoroutine(LoadTournaments());
    }

    public void CloseTournaments()
    {
        PanelManager.Instance.SwitchToScreen(PanelID.Duels, PanelID.MainMenu);
    }

    private IEnumerator LoadTournaments()
    {
        // The list view shows at once, still holding the old rows until the response arrives.
        ShowView(tournamentListHierarchy);
        listErrorHierarchy.SetActive(false);
        recentTournamentPopup.gameObject.SetActive(false);

        if (string.IsNullOrEmpty(ServerUrl))
        {
            Debug.Log("Duels: DUELS_URL is not set");
            listErrorHierarchy.SetActive(true);
            yield break;
        }

        UnityWebRequest request = CreateRequest("/tournaments?playerId=" + PlayerId, null);
        yield return request.SendWebRequest();
        // Cleared when the answer comes, so loads that overlap don't both add their rows.
        ClearChildren(tournamentListParent);
        // On failure the list stays empty, the error view shows, and finished matches are not
        // loaded.
        if (!Succeeded(request, "tournament list"))
        {
            listErrorHierarchy.SetActive(true);
            yield break;
        }

        GetTournamentListResponse response = JsonUtility.FromJson<GetTournamentListResponse>(request.downloadHandler.text);
        for (int i = 0; i < response.tournaments.Length; i++)
        {
            GetTournamentListResponse_Tournament tournament = response.tournaments[i];
            RememberFeatured(tournament.title, tournament.featured);
            GameObject row = Instantiate(tournamentListItemPrefab, tournamentListParent);
            // Each row receives this manager and its tournament, so its own buttons can call back
            // into it.
            row.GetComponent<TournamentListItem>().Init(this, tournament);
        }

        // Runs after the list is built, so the result popup appears over a filled list.
        yield return LoadFinishedMatch();
    }

    private IEnumerator SubmitPendingScore()
    {
        hasPendingScore = false;
        DuelsRequest body = NewRequest();
        body.score = pendingScore;
        UnityWebRequest request = CreateRequest("/tournaments/" + playingTournament.tournamentId + "/scores", body);
        yield return request.SendWebRequest();
        // The result is only logged; the list reloads either way.
        Succeeded(request, "score submission");

        yield return LoadTournaments();
    }

    private IEnumerator LoadLeaderboard(GetTournamentListResponse_Tournament _tournament)
    {
        // The path is built from the tournament's own matchId, so it is the leaderboard of the
        // player's match.
        UnityWebRequest request = CreateRequest(MatchPath(_tournament.tournamentId, _tournament.matchId) + "/leaderboard", null);
        yield return request.SendWebRequest();
        if (!Succeeded(request, "leaderboard"))
        {
            yield break;
        }

        GetMatchLeaderboardResponse response = JsonUtility.FromJson<GetMatchLeaderboardResponse>(request.downloadHandler.text);
        // Cleared only after a successful response, so a failure keeps the previous rows and the
        // current view.
        ClearChildren(leaderboardParent);
        for (int i = 0; i < response.leaderboard.Length; i++)
        {
            GameObject row = Instantiate(leaderboardListItemPrefab, leaderboardParent);
            row.GetComponent<LeaderboardListItem>().Init(response.leaderboard[i], response.leaderboard[i].rank == response.playerRank);
        }
        ShowView(leaderboardHierarchy);
    }

    private void ShowView(GameObject _view)
    {
        // Only the view that was passed in stays active, and the name entry is always hidden.
        tournamentListHierarchy.SetActive(_view == tournamentListHierarchy);
        tournamentDetails.gameObject.SetActive(_view == tournamentDetails.gameObject);
        leaderboardHierarchy.SetActive(_view == leaderboardHierarchy);
        nameEntryHierarchy.SetActive(false);
    }

    private void ClearChildren(Transform _parent)
    {
        while (_parent.childCount > 0)
        {
            // DestroyImmediate removes the child at once, so childCount falls and the loop ends;
            // Destroy waits until the end of the frame and would leave childCount unchanged.
            DestroyImmediate(_parent.GetChild(_parent.childCount - 1).gameObject);
        }
    }

    #endregion

    #region results and prizes

    // Shows the first finished tournament whose result the player has not claimed or closed yet
    private IEnumerator LoadFinishedMatch()
    {
        UnityWebRequest request = CreateRequest("/players/" + PlayerId + "/finished", null);
        yield return request.SendWebRequest();
        if (!Succeeded(request, "finished tournaments"))
        {
            yield break;
        }

        GetFinishedMatchesResponse response = JsonUtility.FromJson<GetFinishedMatchesResponse>(request.downloadHandler.text);
        if (response.matches.Length == 0)
        {
            yield break;
        }

        // Only the first match is shown. Each claim or close loads the list again and shows
        // whichever match is first then.
        GetMatchDetailsResponse match = response.matches[0];
        RememberFeatured(match.tournament.title, match.tournament.featured);
        // No awarded prize id: the rank was outside every prize bundle's range.
        GetCommonResponse_PrizeBundle prizeBundle = string.IsNullOrEmpty(match.awardedPrizeId) ? null : match.prizeBundle;
        recentTournamentPopup.Init(this, match.tournament, match.matchId, match.playerRank, prizeBundle, match.awardedPrizeId);
        recentTournamentPopup.gameObject.SetActive(true);
    }

    public void AwardPrize(string _tournamentId, string _matchId, GetCommonResponse_PrizeBundle _prizeBundle, string _awardedPrizeId)
    {
        // Hidden before the request, so the popup cannot be used again while the claim is in
        // flight.
        recentTournamentPopup.gameObject.SetActive(false);
        StartCoroutine(ClaimPrize(_tournamentId, _matchId, _prizeBundle, _awardedPrizeId));
    }

    public void CloseRecentTournamentDetails(string _tournamentId, string _matchId)
    {
        recentTournamentPopup.gameObject.SetActive(false);
        StartCoroutine(CloseFinishedMatch(_tournamentId, _matchId));
    }

    private IEnumerator ClaimPrize(string _tournamentId, string _matchId, GetCommonResponse_PrizeBundle _prizeBundle, string _awardedPrizeId)
    {
        DuelsRequest body = NewRequest();
        body.prizeId = _awardedPrizeId;
        UnityWebRequest request = CreateRequest(MatchPath(_tournamentId, _matchId) + "/claim", body);
        yield return request.SendWebRequest();

        // The server hands each prize out once, so a refused claim pays nothing. A real-world prize
        // is delivered outside the game.
        if (Succeeded(request, "prize claim") && !IsRealWorldPrize(_prizeBundle))
        {
            // The coins are worked out on this device at claim time, from the bundle's description
            // and the current owl reward.
            CurrencyManager.AddCurrency(GetPrizeCoins(_prizeBundle));
        }

        // Reloads whether or not the claim succeeded.
        yield return LoadFinishedMatch();
    }

    private IEnumerator CloseFinishedMatch(string _tournamentId, string _matchId)
    {
        UnityWebRequest request = CreateRequest(MatchPath(_tournamentId, _matchId) + "/close", NewRequest());
        yield return request.SendWebRequest();
        Succeeded(request, "closing the result");

        yield return LoadFinishedMatch();
    }

    // The amount TournamentPrizeItem shows for the bundle: the owl reward scaled by the prize's multiplier
    private BigInteger GetPrizeCoins(GetCommonResponse_PrizeBundle _prizeBundle)
    {
        // Any description other than the three prize texts keeps 1, which pays the plain owl
        // reward.
        float multiplier = 1;
        switch (_prizeBundle.description)
        {
            case "First Prize":
                multiplier = DesignManager.Instance.firstPrizeOwlMultiplier;
                break;
            case "Second Prize":
                multiplier = DesignManager.Instance.secondPrizeOwlMultiplier;
                break;
            case "Third Prize":
                multiplier = DesignManager.Instance.thirdPrizeOwlMultiplier;
                break;
        }
        // Example: with the default first-prize multiplier of 3 and an owl reward of 200, a First
        // Prize pays 600.
        return GameManager.MultiplierBigIntByFloat(Player.Instance.upgradeSystem.CalculateRewardForOwl(), multiplier);
    }

    public bool IsFeaturedTournament(string _title)
    {
        return featuredTitles.Contains(_title);
    }

    // Anything but in-game coins is a real-world prize
    public bool IsRealWorldPrize(GetCommonResponse_PrizeBundle _prizeBundle)
    {
        // A null bundle, or one with no prize ids, counts as coins.
        return _prizeBundle != null && _prizeBundle.prizeIds != null && _prizeBundle.prizeIds.Length > 0
            && !_prizeBundle.prizeIds[0].StartsWith(CoinsPrizePrefix, StringComparison.Ordinal);
    }

    public FeaturedPrizeInfo GetFeaturedPrizeInfo(GetCommonResponse_PrizeBundle _prizeBundle)
    {
        // Returns null when prizeIds is null, and also when no configured prize matches.
        if (_prizeBundle.prizeIds == null)
        {
            return null;
        }
        // Returns the first configured prize whose id appears anywhere in the bundle's ids.
        return Array.Find(featuredPrizes, info => Array.IndexOf(_prizeBundle.prizeIds, info.prizeId) >= 0);
    }

    public string GetClaimOrCloseText(bool _claim)
    {
        return _claim ? claimText : closeText;
    }

    private void RememberFeatured(string _title, bool _featured)
    {
        if (_featured)
        {
            featuredTitles.Add(_title);
        }
    }

    #endregion

    #region images

    /// <summary>
    /// A name is resolved in this order: a URL, then the cache, then the images array, then a
    /// placeholder.
    /// </summary>
    public void GetImageByName(RawImage _image, string _name)
    {
        // The server's image fields may hold an address instead of a name.
        if (_name.StartsWith("http", StringComparison.Ordinal))
        {
            GetImageFromURL(_image, _name);
            return;
        }

        Texture2D texture;
        // Because of the cache, a name with no art builds its placeholder only once.
        if (!namedImages.TryGetValue(_name, out texture))
        {
            texture = Array.Find(images, image => image != null && image.name == _name);
            if (texture == null)
            {
                // No art for this name: a blank placeholder that carries the name.
                texture = new Texture2D(1, 1);
                texture.name = _name;
            }
            namedImages[_name] = texture;
        }
        _image.texture = texture;
    }

    public void GetImageFromURL(RawImage _image, string _url)
    {
        StartCoroutine(DownloadImage(_image, _url));
    }

    private IEnumerator DownloadImage(RawImage _image, string _url)
    {
        UnityWebRequest request = UnityWebRequestTexture.GetTexture(_url);
        yield return request.SendWebRequest();
        // The RawImage may have been destroyed during the download; Unity's null check catches
        // that.
        if (Succeeded(request, "image " + _url) && _image != null)
        {
            _image.texture = DownloadHandlerTexture.GetContent(request);
        }
    }

    #endregion

    #region server

    private static string ServerUrl
    {
        // Read from the process environment on every use. Trailing slashes are dropped so that
        // paths starting with a slash join cleanly, and an unset variable gives the empty string
        // that LoadTournaments checks for.
        get { return (Environment.GetEnvironmentVariable("DUELS_URL") ?? string.Empty).TrimEnd('/'); }
    }

    // Made once per install; the server knows the player's matches by it
    private static string PlayerId
    {
        get
        {
            if (!PlayerPrefs.HasKey(PlayerIdKey))
            {
                // A GUID in N format, which is 32 hex digits with no dashes.
                PlayerPrefs.SetString(PlayerIdKey, Guid.NewGuid().ToString("N"));
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetString(PlayerIdKey, string.Empty);
        }
    }

    private static DuelsRequest NewRequest()
    {
        DuelsRequest request = new DuelsRequest();
        request.playerId = PlayerId;
        // Empty until the player confirms a name.
        request.playerName = PlayerPrefs.GetString(PlayerNameKey, string.Empty);
        return request;
    }

    private static string MatchPath(string _tournamentId, string _matchId)
    {
        return "/tournaments/" + _tournamentId + "/matches/" + _matchId;
    }

    // A body makes it a JSON POST, no body a GET
    private static UnityWebRequest CreateRequest(string _path, DuelsRequest _body)
    {
        if (_body == null)
        {
            // UnityWebRequest.Get comes with its own download buffer.
            return UnityWebRequest.Get(ServerUrl + _path);
        }
        UnityWebRequest request = new UnityWebRequest(ServerUrl + _path, "POST");
        request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonUtility.ToJson(_body)));
        // A request built by hand needs this handler so that the response text can be read.
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        return request;
    }

    private static bool Succeeded(UnityWebRequest _request, string _what)
    {
        // Network errors and HTTP errors both count as failure, and the callers then skip the
        // response body.
        if (_request.isNetworkError || _request.isHttpError)
        {
            Debug.Log("Duels: " + _what + " failed: " + _request.error);
            return false;
        }
        return true;
    }

    #endregion
}

// Tournaments against the server stand-in, which the tests project builds beside the tests and each test
// starts on a free loopback port.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Runs the game's tournaments panel end to end against a separate server process. The constructor
/// picks a free loopback port, starts DuelsServer.dll on it, waits for the server's readiness line,
/// and then points the game at it through two environment variables. Dispose stops the process and
/// clears those variables. Each test seeds server state over HTTP where it needs to, builds a
/// scene, and steps frames with Until until the asynchronous answers have arrived. xUnit creates a
/// new instance for each test, so each test also gets a fresh server.
/// </summary>
public class TournamentTests : IDisposable
{
    // A player whose id and name are known, so the tests can put other players' scores beside theirs.
    const string Prefs = "{\"ints\":{\"ftueComplete\":1,\"upgradesFTUEComplete\":1},\"strings\":{\"DuelsPlayerId\":\"me\",\"DuelsPlayerName\":\"Alice\"}}";
    /// <summary>
    /// One static client serves every seeding and reading request in all instances.
    /// </summary>
    static readonly HttpClient http = new HttpClient();
    readonly Process server;
    readonly string url;

    public TournamentTests()
    {
        // Binding port 0 makes the OS pick an unused port. The listener is stopped at once so the
        // server process can bind the same number.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port + "/";
        string dll = Path.Combine(AppContext.BaseDirectory, "DuelsServer.dll");
        // Standard output is redirected so the loop below can watch for the readiness line.
        server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --port " + port) { RedirectStandardOutput = true });
        string line;
        // Reads lines until the exact message for this url arrives. If the process exits first,
        // ReadLine returns null and the assertion below fails the test during setup.
        while ((line = server.StandardOutput.ReadLine()) != null && line != "listening on " + url) { }
        Assert.NotNull(line);
        // Once the server is ready, the rest of its output is drained in the background so a full
        // output pipe never blocks it.
        server.StandardOutput.BaseStream.CopyToAsync(Stream.Null);

        // The settings file is written before any scene starts, and the game finds it through
        // REMOTE_SETTINGS_FILE.
        string remote = Path.Combine(Path.GetTempPath(), "tournament-remote-settings.json");
        File.WriteAllText(remote, "{\"Events_Switch\": 1}");
        Environment.SetEnvironmentVariable("REMOTE_SETTINGS_FILE", remote);
        // The url ends in a slash, so the helpers below append paths such as "tournaments/..."
        // directly.
        Environment.SetEnvironmentVariable("DUELS_URL", url);
    }

    public void Dispose()
    {
        // One test has already killed the server, so Kill only runs on a live process. The true
        // argument ends the whole process tree.
        if (!server.HasExited)
        {
            server.Kill(true);
        }
        server.WaitForExit();
        // Clearing the variables keeps them from reaching later tests in the same process.
        Environment.SetEnvironmentVariable("REMOTE_SETTINGS_FILE", null);
        Environment.SetEnvironmentVariable("DUELS_URL", null);
    }

    #region helpers

    /// <summary>
    /// The panel is looked up on every access, so it follows the scene that each Scene.Start
    /// builds.
    /// </summary>
    static GameObject Panel => SceneBuilder.panels[(int)PanelID.Duels];
    /// <summary>
    /// Passing true includes inactive objects, so Details and Popup are found even while hidden.
    /// Rows uses the default, which counts only active rows.
    /// </summary>
    static TournamentDetails Details => Panel.GetComponentInChildren<TournamentDetails>(true);
    static RecentTournamentPopup Popup => Panel.GetComponentInChildren<RecentTournamentPopup>(true);
    static TournamentListItem[] Rows() => Panel.GetComponentsInChildren<TournamentListItem>();

    /// <summary>
    /// Returns, in hierarchy order, the text of each active Text below _under whose object has the
    /// given name. For example, "titleLabel" under the panel gives one entry per row.
    /// </summary>
    static string[] Texts(Component _under, string _name)
    {
        return _under.GetComponentsInChildren<Text>().Where(t => t.name == _name).Select(t => t.text).ToArray();
    }

    // Frames until the server's answers are in: real time, a few seconds at most.
    static void Until(Func<bool> _done)
    {
        // The 5 ms sleep lets network callbacks land between frames. The condition is checked once
        // more after the loop, so a condition that turns true on the last frame still passes.
        Stopwatch clock = Stopwatch.StartNew();
        while (!_done() && clock.ElapsedMilliseconds < 3000)
        {
            FrameLoop.RunFrame(0.02f);
            Thread.Sleep(5);
        }
        Assert.True(_done());
    }

    // The menu, then the events button: its click opens the tournaments panel over the menu.
    static void OpenEvents(string _prefs = Prefs)
    {
        // The splash must be left before the Duels screen is enabled. One extra frame runs after
        // the rows appear, before callers read their labels.
        Scene.Start(_prefs);
        Scene.Run("UI_Splash.ProceedToGame");
        Scene.Run("PanelManager.EnableScreen Duels");
        Until(() => Rows().Length > 0);
        FrameLoop.RunFrame(0.02f);
    }

    static Button LeaderboardButton => Details.transform.Find("leaderboardButton").GetComponent<Button>();

    /// <summary>
    /// Formats the coin total the way the UI does and adds the localized suffix, so it can be
    /// compared with the popup's prize text.
    /// </summary>
    static string Coins => GameManager.Instance.GetCurrencyForUI(CurrencyManager.CurrentCoins) + LocManager.instance.Get(LocIDs.Generic_Coins);

    static void Select(string _title)
    {
        // First throws if no row has that title. The selection is called directly, then one frame
        // runs.
        Rows().First(row => row.tournament.title == _title).TournamentSelected();
        FrameLoop.RunFrame(0.02f);
    }

    static void EndRound(int _score)
    {
        // Frames run between game over and the collect call, and again after it, before the caller
        // checks for the tournament list.
        Scene.Run("GameManager.SetScore " + _score);
        Scene.Run("GameManager.GameOver Enemy");
        Scene.Frames(1.2f);
        Scene.Run("UI_EOR.CollectCoins 0");
        Scene.Frames(0.6f);
    }

    void Post(string _path, string _json)
    {
        // Result blocks until the reply arrives, and EnsureSuccessStatusCode throws on a
        // non-success status, so a failed seed fails the test at once.
        http.PostAsync(url + _path, new StringContent(_json, Encoding.UTF8, "application/json")).Result.EnsureSuccessStatusCode();
    }

    string Get(string _path)
    {
        return http.GetStringAsync(url + _path).Result;
    }

    void Score(string _tournament, string _player, int _score)
    {
        // The id is also sent as playerName, which is why the leaderboard test expects the name
        // "me" for the local player's own score.
        Post("tournaments/" + _tournament + "/scores", "{\"playerId\":\"" + _player + "\",\"playerName\":\"" + _player + "\",\"score\":" + _score + "}");
    }

    #endregion

    [Fact]
    public void EventsButtonOpensTheSeededTournaments()
    {
        OpenEvents();

        Assert.True(SceneBuilder.panels[(int)PanelID.MainMenu].transform.Find("eventsButton").gameObject.activeSelf);
        Assert.Equal(new[] { "NORMAL MODE", "BOSS BATTLE", "HORDE CHALLENGE" }, Rows().Select(row => row.tournament.title));
        Assert.Equal(new[] { "Normal Mode", "Boss Battle", "Horde Challenge" }, Texts(Panel.transform, "titleLabel"));

        // Two loads that overlap list the rows once.
        TournamentListItem first = Rows()[0];
        // Two loads are issued back to back. Waiting until the old first row is destroyed, then
        // sleeping and running frames, lets the later response land before the rows are counted.
        Scene.Run("DuelsManager.ShowTournamentList");
        Scene.Run("DuelsManager.ShowTournamentList");
        Until(() => !first);
        Thread.Sleep(300);
        Scene.Frames(0.1f);
        Assert.Equal(3, Rows().Length);

        // Typed input reaches the Nth shown row, and nothing that isn't shown (the chest prefab, say).
        Scene.Run("TournamentListItem#2.TournamentSelected");
        Assert.Equal("Boss Battle", Texts(Details, "titleLabel")[0]);
        // The back key: the details back to the list, the list back to the menu.
        Scene.Run("key Escape");
        // Waits for the list to return and the details to be hidden before the second Escape.
        Until(() => Rows().Length == 3 && !Details.gameObject.activeSelf);
        Scene.Run("key Escape");
        Assert.False(Panel.activeSelf);
        Assert.Contains("[MainMenu]", Scene.Screen());
        // Scene.Log captures the messages logged while the action runs.
        Assert.Contains("No ChestLogic is shown; nothing called", Scene.Log(() => Scene.Run("ChestLogic.OnTriggerEnter BoxCollider")));
    }

    [Fact]
    public void SelectingOneShowsItsDatesCountdownAndPrizesInRankOrder()
    {
        OpenEvents();
        Select("NORMAL MODE");

        Assert.True(Details.gameObject.activeInHierarchy);
        Assert.Matches(@"^\d+/\d+/\d{4} / \d\d:\d\d$", Texts(Details, "startDateLabel").Single());
        // An end date 71 hours ahead is 2 days and 23 hours away, so the countdown reads like "2d
        // 22:59:..", which starts with "2d 2".
        Assert.StartsWith(DateTime.Now.AddHours(71).ToShortDateString() + " / ", Texts(Details, "endDateLabel").Single());
        Assert.StartsWith("2d 2", Texts(Details, "timeLeftLabel").Single());
        // The server lists the second prize first; the details list them by rank.
        Assert.Equal(new[] { "1", "2 - 3", "4 - 10" }, Texts(Details, "rankLabel"));
        Assert.Equal(new[] { "First Prize", "Second Prize", "Third Prize" }, Texts(Details, "titleLabel").Skip(1));
        // No scores have been posted in this test, whereas the leaderboard test posts three and
        // expects the button to be interactable.
        Assert.False(LeaderboardButton.interactable);
    }

    [Fact]
    public void PlayingAsksTheNameOnceThenStartsTheTournamentsMinigame()
    {
        // These prefs carry no player id or name, so starting a tournament opens the name entry.
        OpenEvents("{\"ints\":{\"ftueComplete\":1,\"upgradesFTUEComplete\":1}}");
        Select("NORMAL MODE");
        Scene.Run("TournamentDetails.TournamentSelected");
        Button confirm = Panel.transform.Find("nameEntryHierarchy/ConfirmButton").GetComponentInChildren<Button>();
        // The confirm button stays disabled while the input is empty.
        Assert.False(confirm.interactable);

        // A listed word wipes the name, which keeps the entry open; a long one is cut to 16 letters.
        Scene.Run("type DuelsManager.playerNameInput shitlord");
        Scene.Run("DuelsManager.ConfirmPlayerName");
        Assert.Equal(GameState.Menu, GameManager.currentGameState);
        Scene.Run("type DuelsManager.playerNameInput AliceInWonderland");
        Assert.True(confirm.interactable);
        Scene.Run("DuelsManager.ConfirmPlayerName");

        // "AliceInWonderland" has 17 letters, so the final "d" is dropped.
        Assert.Equal("AliceInWonderlan", PlayerPrefs.GetString("DuelsPlayerName"));
        Assert.Equal(GameState.InGame, GameManager.currentGameState);
        Assert.True(MinigameManager.minigameActive);
        Assert.Equal(MinigameType.Normal, MinigameManager.currentMinigame);
        Assert.Equal(5, Player.Instance.upgradeSystem.DamageCounter);
        Assert.Equal(ObsKitDifficulty.Easy, DesignManager.Instance.globalKitDifficulty);
        Assert.False(Panel.activeSelf);
        Assert.Contains("[HUD]", Scene.Screen());
        // The frames give the spawner time to place kits after the round starts.
        Scene.Frames(0.2f);
        Assert.NotEmpty(ObsKitSpawner.Instance.ActiveKits);
    }

    [Fact]
    public void EndingTheRoundSubmitsTheScoreAndReturnsToTheTournaments()
    {
        OpenEvents();
        Select("NORMAL MODE");
        Scene.Run("TournamentDetails.TournamentSelected");
        EndRound(123);
        // The rows of before stay until the score is in and the list is loaded again.
        Until(() => Rows().Length > 0 && Rows()[0].tournament.matchId != "");

        Assert.True(Panel.activeSelf);
        Assert.False(SceneBuilder.panels[(int)PanelID.MainMenu].activeSelf);
        Assert.False(MinigameManager.minigameActive);
        Assert.Equal(DuelsManager.StartStates.TournamentList, DuelsManager.startState);
        // "normal-1" is the server's id for NORMAL MODE. The match id comes from the reloaded row,
        // and the board is read straight from the server.
        string board = Get("tournaments/normal-1/matches/" + Rows()[0].tournament.matchId + "/leaderboard");
        // The name is Alice because the name stored in Prefs is the one that gets submitted.
        Assert.Contains("{\"playerName\":\"Alice\",\"rank\":1,\"score\":123}", board);

        Scene.Run("DuelsManager.CloseTournaments");
        Assert.True(SceneBuilder.panels[(int)PanelID.MainMenu].activeSelf);
    }

    [Fact]
    public void TheLeaderboardListsTheSubmittedScoresRanked()
    {
        // Scores are posted before the scene starts, so the first load already sees them.
        Score("normal-1", "Bob", 500);
        Score("normal-1", "me", 123);
        Score("normal-1", "Carol", 50);
        OpenEvents();
        Select("NORMAL MODE");
        Assert.True(LeaderboardButton.interactable);
        Scene.Run("TournamentDetails.ViewLeaderboard");
        Until(() => Panel.GetComponentsInChildren<LeaderboardListItem>().Length == 3);

        LeaderboardListItem[] rows = Panel.GetComponentsInChildren<LeaderboardListItem>();
        Assert.Equal(new[] { "Bob", "me", "Carol" }, rows.Select(row => row.player.playerName));
        Assert.Equal(new[] { "1", "2", "3" }, Texts(Panel.transform, "rankLabel"));
        Assert.Equal(new[] { "500", "123", "50" }, Texts(Panel.transform, "scoreLabel"));
        // Only the row whose player is "me", the id in Prefs, shows its own-player marker.
        Assert.Equal(new[] { false, true, false }, rows.Select(row => row.transform.Find("ownHierarchy").gameObject.activeSelf));
        Assert.False(Details.gameObject.activeInHierarchy);
    }

    [Fact]
    public void AfterTheServerEndsItTheResultPopupPaysThePrizeOnce()
    {
        Score("normal-1", "Bob", 50);
        Score("normal-1", "me", 123);
        // The tournament is ended before the game loads, so the list omits it and the popup
        // reports the result. Rank 1 follows from 123 beating 50.
        Post("admin/end/normal-1", "{}");
        OpenEvents();
        Until(() => Popup.gameObject.activeSelf);

        Assert.DoesNotContain(Rows(), row => row.tournament.title == "NORMAL MODE");
        Assert.Equal("1", Texts(Popup, "rankingValueLabel").Single());
        Assert.Equal("Claim", Texts(Popup, "closeButtonText").Single());
        string prize = Texts(Popup, "descriptionLabel").Single();
        // Tapped twice: the server hands the prize out once, so the second claim pays nothing.
        Popup.DismissAndClaimPrizeIfAny();
        Popup.DismissAndClaimPrizeIfAny();
        // After the first payout, the sleep and frames give any second payout time to arrive
        // before the total is checked.
        Until(() => CurrencyManager.CurrentCoins > 0);
        Thread.Sleep(300);
        Scene.Frames(0.2f);

        Assert.False(Popup.gameObject.activeSelf);
        Assert.Equal(prize, Coins);
        // Reopening the screen checks that the popup does not come back and that the coins stay
        // the same.
        Scene.Run("PanelManager.DisableScreen Duels");
        Scene.Run("PanelManager.EnableScreen Duels");
        Until(() => Rows().Length > 0);
        Thread.Sleep(300);
        Scene.Frames(0.2f);
        Assert.False(Popup.gameObject.activeSelf);
        Assert.Equal(prize, Coins);
    }

    [Fact]
    public void WithTheServerStoppedTheListFailsAndTheMenuStillWorks()
    {
        // The server is killed before the scene starts, so Dispose later finds it exited and only
        // waits.
        server.Kill(true);
        server.WaitForExit();
        Scene.Start(Prefs);
        Scene.Run("UI_Splash.ProceedToGame");
        Scene.Run("PanelManager.EnableScreen Duels");
        Until(() => Panel.transform.Find("listErrorHierarchy").gameObject.activeSelf);

        Assert.Empty(Rows());
        Assert.Contains("The tournaments could not be loaded", Scene.Screen());
        Scene.Run("DuelsManager.CloseTournaments");
        // Starting a game from the menu must still work after the failed load.
        Scene.Run("UI_MainMenu.StartGame");
        Assert.Equal(GameState.InGame, GameManager.currentGameState);
    }

    [Fact]
    public void AFeaturedTournamentShowsTheFeaturedLayoutAndItsRealWorldPrize()
    {
        OpenEvents();
        // Row 1 is BOSS BATTLE, the featured tournament.
        Assert.Equal("DuelsFeaturedTournament", Rows()[1].GetComponentInChildren<RawImage>().texture.name);
        Select("BOSS BATTLE");
        Assert.True(Details.transform.Find("FeaturedLayout").gameObject.activeSelf);
        Assert.False(Details.transform.Find("NormalLayout").gameObject.activeSelf);
        TournamentPrizeItem[] prizes = Details.GetComponentsInChildren<TournamentPrizeItem>();
        // Only the first prize uses the featured item type. The remaining prizes use the plain
        // type.
        Assert.IsType<TournamentPrizeItemFeatured>(prizes[0]);
        Assert.Equal("1", Texts(prizes[0], "rankLabel").Single());
        Assert.Equal("DuelsPrize_Headphones", prizes[0].GetComponentInChildren<RawImage>().texture.name);
        Assert.All(prizes.Skip(1), prize => Assert.IsType<TournamentPrizeItem>(prize));

        // Going back and choosing a normal tournament shows that the layout is reset for each
        // selection.
        Scene.Run("DuelsManager.ShowTournamentList");
        Until(() => Rows().Length > 0);
        Select("NORMAL MODE");
        Assert.False(Details.transform.Find("FeaturedLayout").gameObject.activeSelf);
        Assert.True(Details.transform.Find("NormalLayout").gameObject.activeSelf);
    }

    [Fact]
    public void TimeLeftShowsDaysBeforeTheLastDayAndStopsAtZero()
    {
        OpenEvents();
        string[] left = Texts(Panel.transform, "timeLeftLabel");

        // Row 0 is about 71 hours from its end and shows days. Row 2 is under a day away, at 18 or
        // 19 hours, and shows no day part.
        Assert.Matches(new Regex(@"^2d 2\d:\d\d:\d\d$"), left[0]);
        Assert.Matches(new Regex(@"^1[89]:\d\d:\d\d$"), left[2]);
        // An end time already past gives zeros, never a negative count.
        Assert.Equal("00:00:00", DuelsManager.FormatTimeLeft(DateTime.Now.AddMinutes(-1)));
    }
}

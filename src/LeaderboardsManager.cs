/*
 * Posts scores to the platform leaderboard named by leaderboardName through PlatformFunction, and
 * opens that same leaderboard.
 */
using UnityEngine;

/// <summary>
/// Sends highscores to the platform's leaderboard and opens it.
/// </summary>
public class LeaderboardsManager : MonoBehaviour
{
    public static LeaderboardsManager instance = null;

    [Header("Platform leaderboard name")]
    [SerializeField] private string leaderboardName = "highscore";

    private void Awake()
    {
        // A later copy keeps running but does not replace instance.
        if (instance == null) instance = this;
    }

    public void PostScore(int _score)
    {
        PlatformFunction.SendScore(_score, leaderboardName);
    }

    public void ShowLeaderboards()
    {
        PlatformFunction.ShowRank(leaderboardName);
    }
}

/*
 * One row of a match leaderboard. Init stores the entry, shows the own-player highlight only when
 * flagged, and writes the name, rank and score as text; the entry can be read afterwards through
 * the player property, which only Init sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardListItem : MonoBehaviour
{
    public DuelsManager.GetMatchLeaderboardResponse_LeaderboardItem player
    {
        get;
        private set;
    }

    [SerializeField]
    private GameObject ownHierarchy;

    [SerializeField]
    private Text titleLabel;

    [SerializeField]
    private Text rankLabel;

    [SerializeField]
    private Text scoreLabel;

    public void Init(DuelsManager.GetMatchLeaderboardResponse_LeaderboardItem _player, bool _ownPlayer = false)
    {
        player = _player;

        ownHierarchy.SetActive(_ownPlayer);
        titleLabel.text = player.playerName;
        rankLabel.text = player.rank.ToString();
        scoreLabel.text = player.score.ToString();
    }
}

// Stands in for the game's tournament server: its tournaments, matches, scores, ranks and prizes, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DuelsServer
{
    public class PrizeBundle
    {
        public string title;
        public string description;
        public int rankFrom;
        public int rankTo;
        public string[] prizeIds;
        public string imageUrl;
    }

    // One tournament as seeded from tournaments.json; its dates are relative to the server's start
    public class Tournament
    {
        public string tournamentId;
        public string title;
        public string subtitle;
        public string imageUrl;
        public bool featured;
        public double startHoursFromNow;
        public double durationHours;
        public int damageOverride;
        public int lengthOverride;
        public int lifeOverride;
        public int criticalOverride;
        public int difficulty;
        public PrizeBundle[] prizeBundles;

        public DateTime startDate;
        public DateTime endDate;
        public bool endedByAdmin;
        public List<Match> matches = new List<Match>();

        public bool Ended(DateTime _now)
        {
            return endedByAdmin || _now >= endDate;
        }
    }

    public class TournamentSeed
    {
        public Tournament[] tournaments;
    }

    // A player's entry in a tournament: the best score submitted and what became of the result
    public class Match
    {
        public string matchId;
        public string playerId;
        public string playerName;
        public int score;
        public long scoreOrder;
        public bool claimed;
        public bool closed;
    }

    public class BoardError : Exception
    {
        public readonly int status;

        public BoardError(int _status, string _message) : base(_message)
        {
            status = _status;
        }
    }

    public class TournamentBoard
    {
        private readonly List<Tournament> tournaments;
        private long submissions;

        public TournamentBoard(TournamentSeed _seed, DateTime _now)
        {
            tournaments = _seed.tournaments.ToList();
            foreach (Tournament tournament in tournaments)
            {
                tournament.startDate = _now.AddHours(tournament.startHoursFromNow);
                tournament.endDate = tournament.startDate.AddHours(tournament.durationHours);
            }
        }

        public object ListRunning(string _playerId, DateTime _now)
        {
            return new
            {
                tournaments = tournaments.Where(t => t.startDate <= _now && !t.Ended(_now)).Select(t => new
                {
                    t.tournamentId, t.title, t.subtitle, t.imageUrl, t.featured,
                    startDate = FormatDate(t.startDate), endDate = FormatDate(t.endDate),
                    matchId = t.matches.FirstOrDefault(m => m.playerId == _playerId)?.matchId ?? "",
                    t.damageOverride, t.lengthOverride, t.lifeOverride, t.criticalOverride, t.difficulty,
                    t.prizeBundles
                }).ToArray()
            };
        }

        // Keeps the player's best score; an equal score keeps its earlier place
        public object SubmitScore(string _tournamentId, string _playerId, string _playerName, int _score, DateTime _now)
        {
            Tournament tournament = Find(_tournamentId);
            if (string.IsNullOrEmpty(_playerId))
            {
                throw new BoardError(400, "playerId missing");
            }
            if (tournament.startDate > _now || tournament.Ended(_now))
            {
                throw new BoardError(409, "tournament not running");
            }

            Match match = tournament.matches.FirstOrDefault(m => m.playerId == _playerId);
            if (match == null)
            {
                match = new Match { matchId = Guid.NewGuid().ToString("N"), playerId = _playerId, score = int.MinValue };
                tournament.matches.Add(match);
            }
            match.playerName = string.IsNullOrEmpty(_playerName) ? "Player" : _playerName;
            if (_score > match.score)
            {
                match.score = _score;
                match.scoreOrder = ++submissions;
            }
            return new { match.matchId, rank = Rank(tournament, match) };
        }

        public object Leaderboard(string _tournamentId, string _matchId)
        {
            Tournament tournament = Find(_tournamentId);
            Match own = FindMatch(tournament, _matchId);
            List<Match> ranked = Ranked(tournament);
            return new
            {
                playerRank = ranked.IndexOf(own) + 1,
                leaderboard = ranked.Select((m, i) => new { m.playerName, rank = i + 1, m.score }).ToArray()
            };
        }

        // The player's results in ended tournaments that are not yet claimed or closed
        public object Finished(string _playerId, DateTime _now)
        {
            return new
            {
                matches = tournaments.Where(t => t.Ended(_now))
                    .SelectMany(t => t.matches.Where(m => m.playerId == _playerId && !m.claimed && !m.closed).Select(m => Result(t, m)))
                    .ToArray()
            };
        }

        public object Claim(string _tournamentId, string _matchId, string _playerId, string _prizeId, DateTime _now)
        {
            Tournament tournament = Find(_tournamentId);
            Match match = OwnEndedMatch(tournament, _matchId, _playerId, _now);
            PrizeBundle prize = PrizeFor(tournament, Rank(tournament, match));
            if (prize == null || match.claimed || match.closed)
            {
                throw new BoardError(409, "no prize to claim");
            }
            if (!string.IsNullOrEmpty(_prizeId) && _prizeId != prize.prizeIds[0])
            {
                throw new BoardError(409, "prize does not match the rank");
            }
            match.claimed = true;
            return new { prizeId = prize.prizeIds[0] };
        }

        public object Close(string _tournamentId, string _matchId, string _playerId, DateTime _now)
        {
            Tournament tournament = Find(_tournamentId);
            Match match = OwnEndedMatch(tournament, _matchId, _playerId, _now);
            match.closed = true;
            return new { closed = true };
        }

        public object End(string _tournamentId)
        {
            Tournament tournament = Find(_tournamentId);
            tournament.endedByAdmin = true;
            return new { tournament.tournamentId, ended = true, results = Ranked(tournament).Select(m => Result(tournament, m)).ToArray() };
        }

        private object Result(Tournament _tournament, Match _match)
        {
            int rank = Rank(_tournament, _match);
            PrizeBundle prize = PrizeFor(_tournament, rank);
            return new
            {
                _match.matchId,
                playerRank = rank,
                awardedPrizeId = prize == null ? "" : prize.prizeIds[0],
                prizeBundle = prize,
                tournament = new { _tournament.tournamentId, _tournament.title, _tournament.subtitle, _tournament.imageUrl, _tournament.featured }
            };
        }

        private Match OwnEndedMatch(Tournament _tournament, string _matchId, string _playerId, DateTime _now)
        {
            Match match = FindMatch(_tournament, _matchId);
            if (match.playerId != _playerId)
            {
                throw new BoardError(403, "not the player's match");
            }
            if (!_tournament.Ended(_now))
            {
                throw new BoardError(409, "tournament still running");
            }
            return match;
        }

        private static List<Match> Ranked(Tournament _tournament)
        {
            return _tournament.matches.OrderByDescending(m => m.score).ThenBy(m => m.scoreOrder).ToList();
        }

        private static int Rank(Tournament _tournament, Match _match)
        {
            return Ranked(_tournament).IndexOf(_match) + 1;
        }

        private static PrizeBundle PrizeFor(Tournament _tournament, int _rank)
        {
            return _tournament.prizeBundles.FirstOrDefault(p => p.rankFrom <= _rank && _rank <= p.rankTo && p.prizeIds.Length > 0);
        }

        private Tournament Find(string _tournamentId)
        {
            Tournament tournament = tournaments.FirstOrDefault(t => t.tournamentId == _tournamentId);
            if (tournament == null)
            {
                throw new BoardError(404, "no tournament " + _tournamentId);
            }
            return tournament;
        }

        private static Match FindMatch(Tournament _tournament, string _matchId)
        {
            Match match = _tournament.matches.FirstOrDefault(m => m.matchId == _matchId);
            if (match == null)
            {
                throw new BoardError(404, "no match " + _matchId);
            }
            return match;
        }

        private static string FormatDate(DateTime _date)
        {
            return _date.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
        }
    }
}

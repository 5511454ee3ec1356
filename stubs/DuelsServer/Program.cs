// Stands in for the game's tournament server: the HTTP front on 127.0.0.1, JSON in and out.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

namespace DuelsServer
{
    public static class Program
    {
        public class PlayerRequest
        {
            public string playerId;
            public string playerName;
            public int score;
            public string prizeId;
        }

        private static readonly JsonSerializerOptions json = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
        };

        // dotnet run --project stubs/DuelsServer -- --port N   (or DUELS_PORT)
        public static int Main(string[] _args)
        {
            string port = Environment.GetEnvironmentVariable("DUELS_PORT") ?? "8787";
            string seedFile = Path.Combine(AppContext.BaseDirectory, "tournaments.json");
            for (int i = 0; i + 1 < _args.Length; i++)
            {
                if (_args[i] == "--port") port = _args[i + 1];
            }

            TournamentSeed seed = JsonSerializer.Deserialize<TournamentSeed>(File.ReadAllText(seedFile), json);
            TournamentBoard board = new TournamentBoard(seed, DateTime.UtcNow);

            string prefix = "http://127.0.0.1:" + int.Parse(port) + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("listening on " + prefix);

            // One request at a time, so the board needs no locking.
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                int status = 200;
                object body;
                try
                {
                    body = Route(board, context.Request);
                }
                catch (BoardError error)
                {
                    status = error.status;
                    body = new { error = error.Message };
                }
                catch (JsonException error)
                {
                    status = 400;
                    body = new { error = error.Message };
                }
                Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + status);

                try
                {
                    byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(body, json);
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception error)
                {
                    // A request the listener already answered itself (such as a POST without a length)
                    Console.WriteLine("response not sent: " + error.Message);
                }
            }
        }

        private static object Route(TournamentBoard _board, HttpListenerRequest _request)
        {
            string[] path = _request.Url.AbsolutePath.Trim('/').Split('/');
            bool post = _request.HttpMethod == "POST";
            DateTime now = DateTime.UtcNow;

            // GET /tournaments?playerId=P
            if (!post && path.Length == 1 && path[0] == "tournaments")
            {
                return _board.ListRunning(_request.QueryString["playerId"], now);
            }
            // POST /tournaments/{id}/scores {playerId, playerName, score}
            if (post && path.Length == 3 && path[0] == "tournaments" && path[2] == "scores")
            {
                PlayerRequest body = ReadBody(_request);
                return _board.SubmitScore(path[1], body.playerId, body.playerName, body.score, now);
            }
            // /tournaments/{id}/matches/{matchId}/leaderboard|claim|close
            if (path.Length == 5 && path[0] == "tournaments" && path[2] == "matches")
            {
                if (!post && path[4] == "leaderboard")
                {
                    return _board.Leaderboard(path[1], path[3]);
                }
                if (post && path[4] == "claim")
                {
                    PlayerRequest body = ReadBody(_request);
                    return _board.Claim(path[1], path[3], body.playerId, body.prizeId, now);
                }
                if (post && path[4] == "close")
                {
                    return _board.Close(path[1], path[3], ReadBody(_request).playerId, now);
                }
            }
            // GET /players/{playerId}/finished
            if (!post && path.Length == 3 && path[0] == "players" && path[2] == "finished")
            {
                return _board.Finished(path[1], now);
            }
            // POST /admin/end/{id}
            if (post && path.Length == 3 && path[0] == "admin" && path[1] == "end")
            {
                return _board.End(path[2]);
            }
            throw new BoardError(404, "no such endpoint");
        }

        private static PlayerRequest ReadBody(HttpListenerRequest _request)
        {
            using (StreamReader reader = new StreamReader(_request.InputStream, Encoding.UTF8))
            {
                string text = reader.ReadToEnd();
                return string.IsNullOrWhiteSpace(text) ? new PlayerRequest() : JsonSerializer.Deserialize<PlayerRequest>(text, json);
            }
        }
    }
}

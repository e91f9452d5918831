// Stand-in for the Google Play Games service (sign-in and leaderboards; the plugin and the service
// are not available here). Sign-in succeeds as the player named by the environment variable
// GAME_PLAYER_ID and is refused when it is unset or empty. Each board keeps every player's best
// score (posted while signed in); the leaderboard "UI" prints the boards. All is kept in memory
// and cleared by Engine.Reset.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        // board id -> player id -> best score
        static readonly Dictionary<string, Dictionary<string, long>> Boards = new Dictionary<string, Dictionary<string, long>>();

        static PlayGamesPlatform()
        {
            Engine.Resetting += () =>
            {
                UserId = string.Empty;
                Boards.Clear();
            };
        }

        public static bool IsAuthenticated { get { return UserId.Length > 0; } }

        // The signed-in player's id; empty while not signed in.
        public static string UserId { get; private set; } = string.Empty;

        // Answers at once: true when signed in as GAME_PLAYER_ID.
        public static void Authenticate(Action<bool> onComplete)
        {
            UserId = Environment.GetEnvironmentVariable("GAME_PLAYER_ID") ?? string.Empty;
            onComplete(IsAuthenticated);
        }

        // Keeps the score if it beats the player's best on that board; ignored while not signed in.
        public static void ReportScore(string boardId, long score)
        {
            if (!IsAuthenticated) return;
            Dictionary<string, long> board;
            if (!Boards.TryGetValue(boardId, out board))
            {
                board = new Dictionary<string, long>();
                Boards[boardId] = board;
            }
            long best;
            if (!board.TryGetValue(UserId, out best) || score > best)
                board[UserId] = score;
        }

        // Prints each board: its id, then its players from the best score down.
        public static void ShowLeaderboardUI()
        {
            if (Boards.Count == 0)
            {
                Engine.Log.WriteLine("Leaderboards: no scores yet");
                return;
            }
            foreach (KeyValuePair<string, Dictionary<string, long>> board in Boards)
            {
                Engine.Log.WriteLine("Leaderboard " + board.Key);
                int rank = 1;
                foreach (KeyValuePair<string, long> entry in board.Value.OrderByDescending(e => e.Value))
                    Engine.Log.WriteLine("  " + rank++ + ". " + entry.Key + " " + entry.Value);
            }
        }
    }
}

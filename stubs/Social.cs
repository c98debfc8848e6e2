// Stand-in for Unity's Social API as the Play Games plugin serves it (a sign-in and leaderboard
// service): sign-in succeeds, a reported score is kept when it is the board's best, and the
// leaderboard UI prints the boards.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Social
{
    static readonly Dictionary<string, long> boards = new Dictionary<string, long>();
    public static LocalUser localUser = new LocalUser();

    public static void ReportScore(long score, string board, Action<bool> callback)
    {
        boards[board] = Math.Max(score, boards.GetValueOrDefault(board));
        callback(true);
    }

    public static void ShowLeaderboardUI()
    {
        Debug.Log("Leaderboard: " + string.Join(", ", boards.Select(board => board.Key + " best " + board.Value)));
    }
}

public class LocalUser
{
    public void Authenticate(Action<bool> callback) => callback(true);
}

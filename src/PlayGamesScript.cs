/*
 * Signs the local user in at Start and wraps the Social API's leaderboard calls; the result of a
 * score report is ignored.
 */
using UnityEngine;

public class PlayGamesScript : MonoBehaviour
{
    void Start()
    {
        Social.localUser.Authenticate(success => Debug.Log(success ? "Signed in" : "Sign-in failed"));
    }

    public static void AddScoreToLeaderboard(string leaderboardId, long score)
    {
        Social.ReportScore(score, leaderboardId, success => { });
    }

    public static void ShowLeaderboardsUI()
    {
        Social.ShowLeaderboardUI();
    }
}

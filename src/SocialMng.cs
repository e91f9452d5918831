/*
 * The game's handle on Google Play Games: sign-in, the player's id and the leaderboards. The first
 * SocialMng to wake survives scene loads; later copies destroy their GameObject. Callers post
 * scores under the keys "LEADERBOARD_ID_STAGES" and "LEADERBOARD_ID_TOWER_FLOORS", which name the
 * stage-clear and soul-tower boards of GPGSIds.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;

public class SocialMng : MonoBehaviour
{
    public static SocialMng instance { get; private set; }

    private static readonly Dictionary<string, string> s_LeaderboardIds = new Dictionary<string, string>
    {
        { "LEADERBOARD_ID_STAGES", GPGSIds.leaderboard_stage_clear },
        { "LEADERBOARD_ID_TOWER_FLOORS", GPGSIds.leaderboard_soul_tower },
    };

    public bool GoogleSignedIn
    {
        get { return PlayGamesPlatform.IsAuthenticated; }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void CallGooglePlayLogin(Action<bool> onComplete)
    {
        PlayGamesPlatform.Authenticate(onComplete);
    }

    /// <summary>
    /// Empty while not signed in.
    /// </summary>
    public string GetGooglePlayId()
    {
        return PlayGamesPlatform.UserId;
    }

    public void PostScore(string leaderboardKey, int score)
    {
        PlayGamesPlatform.ReportScore(s_LeaderboardIds[leaderboardKey], score);
    }

    /// <summary>
    /// The boards need a signed-in player, so a player not signed in is asked to sign in first.
    /// </summary>
    public void ShowLeaderboardUI()
    {
        if (GoogleSignedIn)
        {
            PlayGamesPlatform.ShowLeaderboardUI();
            return;
        }
        CallGooglePlayLogin((bool success) =>
        {
            if (success)
            {
                PlayGamesPlatform.ShowLeaderboardUI();
            }
        });
    }
}

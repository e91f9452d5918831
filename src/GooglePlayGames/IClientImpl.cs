/*
 * Internal contract for the platform-specific parts of the client: building a platform
 * configuration from client settings, creating a token client, fetching player stats through a
 * status-code callback, and setting popup gravity on a native client. ReportProgress is a delegate
 * that takes an id, a progress value and a success callback.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native;
using UnityEngine;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress,
        System.Action<bool> callback);

    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration
            CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(System.IntPtr apiClientPtr,
            Action<CommonStatusCodes, PlayerStats> callback);

        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
    }
}

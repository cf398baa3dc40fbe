/*
 * Internal platform contract for the Play Games client. It builds the platform configuration and
 * token clients, fetches player stats and sets popup placement. The stats and popup calls take a
 * native IntPtr api client handle. Stats arrive through a callback together with a status code.
 */
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi.Multiplayer;
    using GooglePlayGames.BasicApi.Nearby;
    using GooglePlayGames.BasicApi.SavedGame;
    using GooglePlayGames.Native;
    using GooglePlayGames.Native.PInvoke;
    using GooglePlayGames.OurUtils;
    using UnityEngine;
    using UnityEngine.SocialPlatforms;
    using System;

    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(System.IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);

        void SetGravityForPopups(System.IntPtr apiClient, Gravity gravity);
    }
}

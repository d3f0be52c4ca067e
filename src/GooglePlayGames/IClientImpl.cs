/*
 * Declares internal platform hooks: build a platform configuration, create a token client for a
 * player, and fetch player stats through a native client pointer, reporting them to a status
 * callback.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration
            CreatePlatformConfiguration();

        TokenClient CreateTokenClient(
            string playerId,
            bool reset);
        void GetPlayerStats(System.IntPtr apiClientPtr,
            Action<CommonStatusCodes, PlayerStats> callback);
    }
}

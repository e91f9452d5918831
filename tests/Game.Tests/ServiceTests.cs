/*
 * Checks that each NetworkMng server call fails through its error callback when nothing answers at
 * the server URL. A local player ID lets the social sign-in succeed first. Login, save, load and
 * take all add an ErrorType to one shared list, while purchase reports through a parameterless
 * callback tracked by a flag. Engine.Run(0.5f) advances the engine so the pending requests finish
 * before the assertions. Dispose clears both environment variables so later tests in the "Engine"
 * collection don't inherit them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // NetworkMng's error path for each server call: the server is down.
    [Collection("Engine")]
    public class ServiceTests : IDisposable
    {
        public ServiceTests()
        {
            GameFixture.Boot();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", null);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        }

        [Fact]
        public void EveryServerCallFailsWithNetworkErrorWhenTheServerIsDown()
        {
            int port = GameFixture.FreePort();
            // No server is started on this free port, so every request fails to connect.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "player1");
            // GAME_PLAYER_ID must be set before this call; the callback asserts that the social
            // sign-in itself succeeds.
            SocialMng.instance.CallGooglePlayLogin(success => Assert.True(success));

            var errors = new List<NetworkMng.ErrorType>();
            bool purchaseFailed = false;
            NetworkMng.CallLoginApi(false, () => Assert.Fail("login"), errors.Add);
            NetworkMng.CallSaveApi("{}", () => Assert.Fail("save"), errors.Add);
            NetworkMng.CallLoadApi((data, licenses) => Assert.Fail("load"), errors.Add);
            NetworkMng.CallTakeItemApi(1, dia => Assert.Fail("take"), errors.Add);
            NetworkMng.CallPurchaseItemApi(1, "{}", "", false, () => Assert.Fail("purchase"), () => purchaseFailed = true);
            Engine.Run(0.5f);

            // Exactly four NetworkError entries, one from each call that reports through
            // errors.Add. A second report or another error type breaks the match.
            Assert.Equal(new[] { NetworkMng.ErrorType.NetworkError, NetworkMng.ErrorType.NetworkError,
                NetworkMng.ErrorType.NetworkError, NetworkMng.ErrorType.NetworkError }, errors);
            Assert.True(purchaseFailed);
            // The login failed, so the logged-in flag stays false.
            Assert.False(NetworkMng.LoggedIn);
        }
    }
}

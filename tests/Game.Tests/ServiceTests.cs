using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // How the outside services say "no": the server is down, billing answers unpaid, sign-in
    // without a player is refused.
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
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "player1");
            SocialMng.instance.CallGooglePlayLogin(success => Assert.True(success));

            var errors = new List<NetworkMng.ErrorType>();
            bool purchaseFailed = false;
            NetworkMng.CallLoginApi(false, () => Assert.Fail("login"), errors.Add);
            NetworkMng.CallSaveApi("{}", () => Assert.Fail("save"), errors.Add);
            NetworkMng.CallLoadApi((data, licenses) => Assert.Fail("load"), errors.Add);
            NetworkMng.CallTakeItemApi(1, dia => Assert.Fail("take"), errors.Add);
            NetworkMng.CallPurchaseItemApi(1, "{}", "", false, () => Assert.Fail("purchase"), () => purchaseFailed = true);
            Engine.Run(0.5f);

            Assert.Equal(new[] { NetworkMng.ErrorType.NetworkError, NetworkMng.ErrorType.NetworkError,
                NetworkMng.ErrorType.NetworkError, NetworkMng.ErrorType.NetworkError }, errors);
            Assert.True(purchaseFailed);
            Assert.False(NetworkMng.LoggedIn);
        }

        [Fact]
        public void BillingAnswersUnpaidSoNothingIsBought()
        {
            bool called = false;
            IAPMng.instance.BuyProductID(IAPMng.BerserkProduct.berserk_dia_100.ToString(), (id, receipt, signature) => called = true);
            Engine.Run(0.5f);
            Assert.False(called);
        }

        [Fact]
        public void SignInWithoutAPlayerIsRefused()
        {
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", null);
            bool? result = null;
            SocialMng.instance.CallGooglePlayLogin(success => result = success);
            Engine.Run(0.1f);
            Assert.False(result);
            Assert.False(SocialMng.instance.GoogleSignedIn);
            Assert.Equal(string.Empty, SocialMng.instance.GetGooglePlayId());
        }
    }
}

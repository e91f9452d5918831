/*
 * Covers the pub, the shop and the hero's skin tab through Host.Run, checking messages in the show
 * dump and the wallet in Data. A new save holds 10 diamonds, so prices are traced from what is
 * left after a buy. Soulstone and gold amounts are set first through GameFixture.Call. The last
 * two tests cover money purchases: without sign-in a message blocks them, and once signed in they
 * go through Store and a local GameServer.Server, with Store.TestPayment deciding whether the
 * store payment succeeds.
 */
using System;
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    // The pub (scrolls, pets, artifacts), the shop and the hero's skins
    // through the host's commands. Each test starts Main, tutorial done, on a new data folder.
    [Collection("Engine")]
    public class PubShopTests : IDisposable
    {
        /// <summary>
        /// Read before the constructor's Boot swaps the folder, so Dispose restores the earlier
        /// one.
        /// </summary>
        private readonly string mOldDataDir = Engine.DataDir;

        public PubShopTests()
        {
            GameFixture.Boot();
            Data.SetTutorialComplete(true);
            Host.Start();
        }

        public void Dispose()
        {
            Engine.DataDir = mOldDataDir;
        }

        [Fact]
        public void ThePubSellsAScrollForDiamondsUpToNine()
        {
            Host.Run("click _pubBtn");
            // The first pub item is the Heal scroll: one buy takes 3 diamonds (10 to 7) and raises
            // the count from 1 to 2.
            Host.Run("click BuyButton");
            Assert.Contains("_text: text \"Purchase complete!\"", Host.Run("show"));
            Assert.Equal(2, Data.GetScrollCount(ScrollId.Heal));
            Assert.Equal(7, (int)Data.Diamond);

            // At 9 scrolls the buy is refused, and neither the count nor the diamonds change.
            GameFixture.Call("SetScrollCount", ScrollId.Heal, 9, true);
            Host.Run("click BuyButton");
            Assert.Contains("text \"You can't carry any more scrolls.\"", Host.Run("show"));
            Assert.Equal(9, Data.GetScrollCount(ScrollId.Heal));
            Assert.Equal(7, (int)Data.Diamond);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void APetIsUnlockedWithSoulstonesAndLevelledWithGold()
        {
            // 15 soulstones and 5,000 gold are exactly what the unlock and the first level-up
            // cost, since both end at 0.
            GameFixture.Call("SetSoulstone", 15, true);
            GameFixture.Call("SetGold", 5000, true);
            Host.Run("click _pubBtn");
            Host.Run("click PubTab#2");
            // On the pets tab, a pet not yet owned asks for confirmation through _buyBtn before it
            // is bought.
            Host.Run("click BuyButton");
            Assert.Contains("_message: text \"Buy this pet?\"", Host.Run("show"));
            Host.Run("click _buyBtn");
            Assert.Contains("_text: text \"You got a new pet!\"", Host.Run("show"));
            Assert.Equal(1, Data.GetPetLevel(PetId.Target1));
            Assert.Equal(0, (int)Data.Soulstone);

            // The same button on an owned pet levels it with gold and needs no confirmation.
            Host.Run("click BuyButton");
            Assert.Contains("text \"Pet upgraded!\"", Host.Run("show"));
            Assert.Equal(2, Data.GetPetLevel(PetId.Target1));
            Assert.Equal(0, (int)Data.Gold);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AnOwnedPetIsEquipped()
        {
            // 65 soulstones pay for the first pet's 15 and the second pet's price.
            GameFixture.Call("SetSoulstone", 65, true);
            Host.Run("click _pubBtn");
            Host.Run("click PubTab#2");
            Host.Run("click BuyButton");
            Host.Run("click _buyBtn");
            Host.Run("click BuyButton#2");
            Host.Run("click _buyBtn");
            // Buying the second pet equips it.
            Assert.Equal((int)PetId.Target2, Data.EquippedPetId);

            // _unEquippedObj equips the other owned pet, Target1, and its name then shows.
            Host.Run("click _unEquippedObj");
            Assert.Equal((int)PetId.Target1, Data.EquippedPetId);
            Assert.Contains("_itemName: text \"Fire Wisp\"", Host.Run("show"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AnArtifactIsLevelledUpWithSoulstones()
        {
            // With 3 soulstones, the artifact costs 2 and leaves 1, which is too few for the next
            // level.
            GameFixture.Call("SetSoulstone", 3, true);
            Host.Run("click _pubBtn");
            Host.Run("click PubTab#3");
            Host.Run("click BuyButton");
            Assert.Contains("_message: text \"Buy this artifact?\"", Host.Run("show"));
            Host.Run("click _buyBtn");
            Assert.Contains("_text: text \"You got a new artifact!\"", Host.Run("show"));
            Assert.Equal(1, Data.GetArtifactLevel(ArtifactId.BossHpDown));
            Assert.Equal(1, (int)Data.Soulstone);

            Host.Run("click BuyButton");
            Assert.Contains("text \"Not enough soul stones.\"", Host.Run("show"));
            Assert.Equal(1, Data.GetArtifactLevel(ArtifactId.BossHpDown));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheShopSellsGoldForDiamonds()
        {
            Host.Run("click _shopBtn");
            // The seventh buy button trades all 10 diamonds for gold, ending at 5,200.
            Host.Run("click BuyButton#7");
            Assert.Contains("_messageLabel: text \"Buy gold with diamonds?\"", Host.Run("show"));
            Host.Run("click _buyBtn");
            Assert.Equal(5200, (int)Data.Gold);
            Assert.Equal(0, (int)Data.Diamond);
            // The gold label is read after two seconds of engine time.
            Host.Run("wait 2");
            Assert.Contains("_goldLabel: text \"5,200\"", Host.Run("show"));

            Host.Run("click BuyButton#7");
            Assert.Contains("text \"Not enough diamonds.\"", Host.Run("show"));
            Assert.Equal(5200, (int)Data.Gold);

            // Past the gold cap, nothing is sold.
            GameFixture.Call("SetGold", 999999999, true);
            // Near the 1,000,000,000 cap, with diamonds to spare, the trade is refused and the
            // diamonds are kept.
            GameFixture.Call("SetDiamond", 10, true);
            Host.Run("click BuyButton#7");
            Assert.Contains("text \"You can't hold more than 1,000,000,000 gold.\"", Host.Run("show"));
            Assert.Equal(10, (int)Data.Diamond);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ASkinIsBoughtWithDiamondsAndAnOwnedSkinIsUsed()
        {
            Host.Run("click _heroBtn");
            Host.Run("click _mainTabs[2]");
            // The first skin costs all 10 diamonds, and once bought it is also put in use.
            Host.Run("click _wealthBuyButton");
            Assert.Contains("_message: text \"Buy this skin?\"", Host.Run("show"));
            Host.Run("click _buyBtn");
            Assert.True(Data.IsOwnSkin(1));
            Assert.Equal(1, Data.InUseSkinId);
            Assert.Equal(0, (int)Data.Diamond);
            Assert.Contains("_text: text \"Purchase complete!\"", Host.Run("show"));

            // _useBtn switches back to skin 0.
            Host.Run("click _useBtn");
            Assert.Equal(0, Data.InUseSkinId);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ASkinCostingTooMuchShowsTheLackMessage()
        {
            Host.Run("click _heroBtn");
            Host.Run("click _mainTabs[2]");
            // The fourth skin buy button is skin 5's, and its price is above 10 diamonds.
            Host.Run("click _wealthBuyButton#4");
            Assert.Contains("text \"Not enough diamonds.\"", Host.Run("show"));
            Assert.False(Data.IsOwnSkin(5));
            Assert.Equal(10, (int)Data.Diamond);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void MoneyPurchasesWithoutLoginAskToSignIn()
        {
            Host.Run("click _shopBtn");
            // Both shop money buttons show the sign-in message, and _btn1 closes it before the
            // next click.
            foreach (string button in new[] { "BuyButton", "_button#2" })
            {
                Host.Run("click " + button);
                Assert.Contains("_messgae: text \"Please sign in from the Settings before buying.\"", Host.Run("show"));
                Host.Run("click _btn1");
            }
            Host.Run("key escape");
            Host.Run("click _heroBtn");
            Host.Run("click _mainTabs[2]");
            // The skin tab's money button shows the same message, and nothing is granted.
            Host.Run("click _moneyBuyButton");
            Assert.Contains("_messgae: text \"Please sign in from the Settings before buying.\"", Host.Run("show"));
            Assert.Equal(10, (int)Data.Diamond);
            Assert.False(Data.AdSkip);
            Assert.False(Data.IsOwnSkin(5));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SignedInTheUnpaidStoreGrantsNothingAndTheServerRefusesAPaidOne()
        {
            int port = GameFixture.FreePort();
            var server = new GameServer.Server();
            // The server keeps its data in the test's data folder.
            server.Start(port, Path.Combine(Engine.DataDir, "gameserver.json"));
            try
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
                Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "player1");
                Host.Run("click _settingBtn");
                // The settings sign-in button logs in as player1 through the variables set above.
                Host.Run("click _googleBtn");
                Host.Run("key escape");
                Host.Run("click _heroBtn");
                Host.Run("click _mainTabs[2]");
                Host.Run("click _moneyBuyButton");
                // With the store not paying, the money buy ends with only the inventory popup open
                // and nothing granted.
                Assert.Contains("popups: _inventoryPopup" + Environment.NewLine, Host.Run("show"));
                Host.Run("key escape");
                Host.Run("click _shopBtn");
                // The shop's three money buttons behave the same way, leaving only the shop popup.
                foreach (string button in new[] { "BuyButton", "_button", "_button#2" })
                {
                    Host.Run("click " + button);
                    Assert.Contains("popups: _shopPopup" + Environment.NewLine, Host.Run("show"));
                }

                // Paid at the store, the purchase is refused by the server: the screenshot message.
                Store.TestPayment = product => true;
                // With payment succeeding, the server's refusal brings up a common popup over the
                // shop that names the player and the order.
                Host.Run("click _button");
                string show = Host.Run("show");
                Assert.Contains("popups: _shopPopup > CommonPopup", show);
                Assert.Contains(@"send it to support@studio.example.\nGoogle Play ID: player1\nOrder ID: order.", show);
                Assert.False(Data.InfiniteSpeedUp);
                Assert.False(Data.AdSkip);
                Assert.False(Data.IsOwnSkin(5));
                Assert.Equal(10, (int)Data.Diamond);
                Assert.Empty(Engine.Errors);
            }
            finally
            {
                // Stopping the server and clearing the variables in finally keeps them out of
                // later tests even when an assert fails.
                server.Stop();
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
                Environment.SetEnvironmentVariable("GAME_PLAYER_ID", null);
            }
        }
    }
}

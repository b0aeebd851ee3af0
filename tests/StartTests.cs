/*
 * Plays the game through ConsolePlayer commands. "screen" dumps the open panels and their labels
 * as text, "wait N" advances N seconds, "click" presses a named button (the tests expect an empty
 * reply), and "stick x y" sets the joystick. GameHarness.Start can take a data directory, and the
 * last test starts twice on the same one to check that progress is saved.
 */
using System.Linq;
using BlackHole;
using UnityEngine;
using UnityPlayer;
using Xunit;
using static Tests.GameHarness;

namespace Tests
{
    /// <summary>
    /// The start and a classic round, as a player does them through the console player.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void StartShowsTheSplashThenTheMenuOfANewProfile()
        {
            ConsolePlayer player = GameHarness.Start();
            // The splash panel shows first, and 3 s later the menu shows a fresh profile.
            Assert.Contains("[UiSplashPanel]", player.Do("screen"));

            player.Do("wait 3");
            string screen = player.Do("screen");
            Assert.DoesNotContain("[UiSplashPanel]", screen);
            // The trailing newline pins the whole value, so a coin count such as 05 or 0 followed
            // by more digits cannot match.
            Assert.Contains("Lab_Coin: 0\n", screen);
            Assert.Contains("Input_Name: Player\n", screen);
            Assert.Contains("Lab_maxScore: Best score", screen);
            Assert.Contains("Lab_Map: City\n", screen);
            Transform badge = (Transform)Menu.UIComponents["Tr_Bedge"];
            // Only badge "1" is active on a new profile.
            Assert.True(badge.Find("1").gameObject.activeSelf);
            Assert.False(badge.Find("2").gameObject.activeSelf);
            Assert.Equal("City", ActiveScene);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void EachMenuButtonOpensItsPanelAndClosingBringsTheMenuBack()
        {
            ConsolePlayer player = GameHarness.Start();
            player.Do("wait 3");
            HoleDataMgr.UserData.PlayGameCount = 3;
            var opens = new (string button, string panel, string close)[]
            {
                ("Btn_Skin", "UiSkinPanel", "Btn_Close"), ("Btn_Map", "UiMapsPanel", "Btn_Close"),
                ("Btn_Mode", "UiModelChoose", "Btn_Close"), ("Btn_Setting", "UISettingPanel", "Btn_Close"),
                ("Btn_Luckynd", "UiAwardPanel", "Btn_Close"), ("Btn_onlineAward", "UiOlineAwardPanel", "Btn_Close"),
                ("Btn_VipBuy", "UiVIPBuyPanel", "Btn_Close"),
            };
            foreach (var open in opens)
            {
                Assert.Equal("", player.Do("click " + open.button));
                player.Do("wait 1");
                // Putting the button name in front of the dump puts it in the failure message, and
                // it cannot supply the bracketed panel name by itself.
                Assert.Contains("[" + open.panel + "]", open.button + player.Do("screen"));
                Assert.Equal("", player.Do("click " + open.close));
                player.Do("wait 1");
                string screen = player.Do("screen");
                Assert.DoesNotContain("[" + open.panel + "]", screen);
                Assert.Contains("[UiMenuPanel]", screen);
            }
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void AClassicRoundEatsScoresAndPaysItsRewardsWhichAreSaved()
        {
            // Both starts share this directory, so the second start loads what the first one
            // saved.
            string save = GameHarness.NewDataDir();
            ConsolePlayer player = GameHarness.Start(save);
            player.Do("wait 3");
            player.Do("click Btn_Start");
            player.Do("wait 3");
            Assert.Contains("[UiPlayGameStartPanel]", player.Do("screen"));

            Vector3 start = PlayerPool.Player.transform.position;
            player.Do("wait 3");
            // After 20 s of steering right, the hero is more than 50 units further along x and has
            // scored, and at least one other player has scored too.
            player.Do("stick 1 0");
            player.Do("wait 20");
            Assert.True(PlayerPool.Player.transform.position.x > start.x + 50);
            Assert.True(PlayerPool.Player.Score > 0);
            Assert.True(PlayerPool.GetPlayers().Count(p => p.Score > 0) > 1);
            player.Do("stick 0 0");

            // 105 s more ends the round. The settlement shows the rank, and
            // ConfigMgr.ClassicReward for that rank gives the Lab_Xing amount at index 1 and the
            // Lab_Glod amount at index 2.
            player.Do("wait 105");
            string results = player.Do("screen");
            Assert.Contains("[UiSettlementPanel]", results);
            int rank = PlayerPool.GetPlayerRank();
            Assert.Contains("Lab_Title: " + rank, results);
            string[] reward = ConfigMgr.ClassicReward[rank.ToString()];
            Assert.Contains("Lab_Xing: +" + reward[1], results);
            Assert.Contains("Lab_Glod: +" + reward[2], results);

            Assert.Equal("", player.Do("click Btn_Continue"));
            player.Do("wait 12");
            Assert.Contains("[UiMenuPanel]", player.Do("screen"));
            // On a fresh profile, the coin and experience totals equal exactly that round's
            // reward.
            Assert.Equal(int.Parse(reward[2]), HoleDataMgr.UserData.CurCoin);
            Assert.Equal(int.Parse(reward[1]), HoleDataMgr.UserData.CurExp);
            Assert.Empty(EngineLoop.Exceptions);

            player = GameHarness.Start(save);
            player.Do("wait 3");
            // The added leading newline makes the match start at the beginning of a line in the
            // dump.
            Assert.Contains("Lab_Coin: " + reward[2] + "\n", "\n" + player.Do("screen"));
            Assert.Equal(int.Parse(reward[1]), HoleDataMgr.UserData.CurExp);
        }
    }
}

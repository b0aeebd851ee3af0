/*
 * Drives the menu's reward flows with ConsolePlayer script commands ("click", "wait", "input") and
 * checks saved U fields and panel objects. AfterRound plays a classic round to its results, runs
 * an optional callback there, then continues to the menu. MenuTime moves the menu clock through
 * its debug controls, Spin presses spin and waits for it to settle, and Prize reads the capsule's
 * private rolled skin by reflection. The fixed waits in these helpers (129.9 s to the results, 4.5
 * s per spin, 11 s back to the menu) are what every test relies on.
 */
using System;
using System.Linq;
using System.Reflection;
using BlackHole;
using SoulEngine;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using static Tests.GameHarness;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The account level-up on the menu, the lucky spin and the online reward.
    /// </summary>
    public class RewardJobTests
    {
        /// <summary>
        /// True when an active Transform with that name exists.
        /// </summary>
        private static bool On(string name) => ConsolePlayer.FindActive<Transform>(name) != null;

        /// <summary>
        /// Takes the last active button with that name among all loaded buttons; Last throws if
        /// none is active.
        /// </summary>
        private static Button Btn(string name) => Object.FindObjectsOfType<Button>().Last(b => b.name == name && b.gameObject.activeInHierarchy);

        /// <summary>A classic round to the results, then back to the menu, where the reward buttons now show.</summary>
        private static ConsolePlayer AfterRound(Action atResults = null)
        {
            ConsolePlayer p = Round(1);
            // 129.9 s of game time brings the round to its results before atResults runs.
            p.Do("wait 129.9");
            atResults?.Invoke();
            // Continue, then 11 s to reach the menu.
            p.Run("click Btn_Continue", "wait 11");
            return p;
        }

        /// <summary>The menu's debug controls: Input_Time then Btn_AddTime bring the menu time to seconds.</summary>
        private static void MenuTime(ConsolePlayer p, int seconds)
        {
            // The input is the difference from the current timer, so the menu time lands on
            // seconds: a TimerCount of 100 and a target of 420 types 320.
            p.Do("input Input_Time " + (seconds - U.TimerCount));
            p.Do("click Btn_AddTime");
        }

        private static void Spin(ConsolePlayer p)
        {
            p.Do("click Btn_click");
            p.Do("wait 4.5");
        }

        /// <summary>The prize the capsule holds: rolled before each spin.</summary>
        private static int Prize(UiAwardPanel award)
        {
            // The private field must be named skinId and hold an int: GetField returns null for
            // any other name, and the unboxing cast fails for any other type.
            return (int)typeof(UiAwardPanel).GetField("skinId", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(award);
        }

        [Fact]
        public void StarsRaiseSeveralLevelsOnTheMenuAndThePopupClosesBackToIt()
        {
            // 55 stars: 20 buy level 2 and 30 buy level 3, leaving 5.
            ConsolePlayer p = AfterRound(() => U.CurExp = 20 + 30 + 5);
            var menu = Menu;
            Assert.Equal(3, U.Level);
            Assert.Equal(5, U.CurExp);
            // The popup's screen dump must show the new level and badge.
            Assert.Contains("[UiUpLevelPanel]\n  Lab_Level: 3\n  Lab_Badge: Bronze3", ConsolePlayer.Screen());
            // The bottom anchor stays hidden while the popup is up and returns when it closes.
            Assert.False(menu.Obj_Anchor_Bottom.activeSelf);
            Assert.Equal(3, Enumerable.Range(0, 3).Count(i => menu.TrBedge.Find("1").GetChild(i).gameObject.activeSelf));
            // Level 3 needs 40, so 5 left fills 5/40 of the bar, checked to three decimals.
            Assert.Equal(5f / 40, menu.ExpSlider.fillAmount, 3);
            p.Do("click Btn_Close");
            Assert.Null(Panel<UiUpLevelPanel>());
            Assert.True(menu.Obj_Anchor_Bottom.activeSelf && menu.ObjAnchorRightUp.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void LevelUpWaitsForEnoughStarsStopsAt22AndGivesWayToAMapUnlock()
        {
            GameHarness.Start();
            var menu = Menu;
            // 19 is one short of the 20 needed, so no level-up and no popup; the bar fills to
            // 19/20.
            U.CurExp = 19;
            menu.Show();
            Assert.Equal(1, U.Level);
            Assert.Null(Panel<UiUpLevelPanel>());
            Assert.Equal(19f / 20, menu.ExpSlider.fillAmount, 3);

            // From 21 with 5000 stars, only one step of 220 is taken: the level stops at 22 and
            // 4780 are left.
            U.Level = 21;
            U.CurExp = 5000;
            menu.Show();
            Assert.Equal(22, U.Level);
            Assert.Equal(5000 - 220, U.CurExp);
            Panel<UiUpLevelPanel>().Hide();

            U.CurExp = 1000;
            U.Level = 1;
            // Two logins reach map 1's unlock. Map 1 is unlocked and the level still rises, but no
            // level-up popup appears.
            U.LoignCount = 2;
            menu.Show();
            Assert.True(U.IsBuyCity(1));
            Assert.True(U.Level > 1);
            Assert.Null(Panel<UiUpLevelPanel>());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void LuckySpinFreeStepOneThenAVideoSpinThenPaidSpinsAt80Plus10Each()
        {
            ConsolePlayer p = AfterRound();
            p.Do("click Btn_Luckynd");
            var award = Panel<UiAwardPanel>();
            // Before stage one the free icon is hidden.
            Assert.False(award.Obj_freeIcon.activeSelf);
            Spin(p);
            Assert.True(U.awardStep1);
            // Claiming the stage-one prize adds a second skin and counts one unlock.
            p.Do("click Btn_get");
            Assert.Equal(2, U.SkinList.Count);
            Assert.Equal(1, U.UnlockSkinCount);

            // Once stage one is done, the next spin is a video spin.
            Assert.True(award.Obj_freeIcon.activeSelf);
            Spin(p);
            p.Do("click Btn_get");
            p.Do("wait 3.5");
            // The video spin counts in freeAwardCount, not in the paid awardCount.
            Assert.Equal(1, U.freeAwardCount);
            Assert.Equal(0, U.awardCount);

            Assert.True(award.Obj_cost.activeSelf);
            // Paid spins start at 80 coins.
            Assert.Equal("80", award.Lab_cost.text);
            int coins = U.CurCoin;
            // With the coins left after one round, pressing spin only raises the coin tip: nothing
            // is charged, no spin is counted, and Close stays available.
            p.Do("click Btn_click");
            Assert.True(Panel<UiTipsCoinPanel>().obj_TipsCoin.activeSelf);
            Assert.Equal(coins, U.CurCoin);
            Assert.Equal(0, U.awardCount);
            Assert.True(On("Btn_Close"));

            // With 200 coins a paid spin goes through: 200 - 80 = 120, and the count becomes 1.
            U.CurCoin = 200;
            Spin(p);
            Assert.Equal(120, U.CurCoin);
            Assert.Equal(1, U.awardCount);
            p.Do("click Btn_get");
            p.Do("wait 3.5");
            // Each paid spin raises the price by 10, so the next one costs 90.
            Assert.Equal("90", award.Lab_cost.text);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ADuplicatePaysItsTierWithTheFlyAndRollAndVideoSpinsStopAtThree()
        {
            ConsolePlayer p = AfterRound();
            // Every skin in the config is owned, so any prize is a duplicate.
            U.SkinList = ConfigMgr.SkinConfig.Keys.Select(int.Parse).ToList();
            U.awardStep1 = true;
            CommonData.freeAward = false;
            // Stage one done, no free flag, and two video spins used: this spin is the third.
            U.freeAwardCount = 2;
            p.Do("click Btn_Luckynd");
            var award = Panel<UiAwardPanel>();
            Spin(p);
            int skin = Prize(award);
            int tier = int.Parse(ConfigMgr.SkinConfig[skin.ToString()][9]);
            // Coins per tier from column 9 of the skin row; index 0 is never expected. A tier of 3
            // pays 40.
            int pay = new[] { 0, 15, 20, 40, 100 }[tier];
            Assert.True(award.Obj_own.activeSelf);
            Assert.Equal("+" + pay, award.Lab_own.text);
            int coins = U.CurCoin;
            p.Do("click Btn_get");
            Assert.Equal(coins + pay, U.CurCoin);
            // The video spin raises the count to 3.
            Assert.Equal(3, U.freeAwardCount);
            Assert.Contains("Lab_Content: +" + pay, ConsolePlayer.Screen());
            p.Do("wait 1");
            // The flying coin icon is up after 1 s and gone after 2 s, when the coin label shows
            // the new total.
            Assert.True(award.Tr_FlyCoinIcon.gameObject.activeSelf);
            p.Do("wait 1");
            Assert.False(award.Tr_FlyCoinIcon.gameObject.activeSelf);
            Assert.Equal(U.CurCoin.ToString(), award.Lab_coin.text);
            p.Do("wait 1.5");
            // After a further 1.5 s, spin and Close are usable again.
            Assert.True(On("Btn_click") && On("Btn_Close"));

            p.Do("click Btn_Close");
            p.Do("click Btn_Luckynd");
            // With three video spins used, reopening shows the paid cost instead of the free
            // option.
            Assert.False(award.Obj_free.activeSelf);
            Assert.True(award.Obj_cost.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheFivePullGrantsFiveSkinsThenWaits12Hours_AndLeavesTheSingleSpinsPrizeToIt()
        {
            ConsolePlayer p = AfterRound();
            p.Do("click Btn_Luckynd");
            var award = Panel<UiAwardPanel>();
            // This draw brings skin 1 twice: one unlock.
            UnityEngine.Random.InitState(2);
            p.Do("click Btn_wuClick");
            p.Do("wait 4.5");
            Assert.True(award.Obj_wuSkin.activeSelf);
            // The five-pull saves a timestamp for its 12-hour wait.
            Assert.NotEqual("", U.timesNdwu);
            int coins = U.CurCoin;
            // Duplicates in the pull pay the amount shown in Lab_wuown; without it the pull pays
            // nothing.
            int pay = award.Obj_wuown.activeSelf ? int.Parse(award.Lab_wuown.text) : 0;
            p.Do("click Btn_wuGet");
            p.Do("wait 3.5");
            Assert.Equal(coins + pay, U.CurCoin);
            // One starting skin plus four unlocks gives five; the fifth draw is the repeated skin
            // 1.
            Assert.Equal(5, U.SkinList.Count);
            Assert.Equal(4, U.UnlockSkinCount);
            Assert.False(Btn("Btn_wuClick").enabled);
            Assert.Equal("Free in 12 hours", award.Lab_timerFree.text);

            p.Do("click Btn_Close");
            // A timestamp 13 hours back is past the 12-hour wait, so reopening enables the
            // five-pull again.
            U.timesNdwu = TimeTools.GetTimeStamp(DateTime.Now.AddHours(-13));
            U.SkinList = ConfigMgr.SkinConfig.Keys.Select(int.Parse).ToList();
            p.Do("click Btn_Luckynd");
            Assert.True(Btn("Btn_wuClick").enabled);

            // Every skin owned: the five-pull pays coins; the stage-one spin then shows the prize rolled before it,
            // and claiming that duplicate rolls the next.
            p.Run("click Btn_wuClick", "wait 4.5", "click Btn_wuGet", "wait 3.5");
            // Read after the five-pull and before the stage-one spin, to compare with the prize
            // after claiming.
            int prize = Prize(award);
            Spin(p);
            Assert.True(U.awardStep1);
            p.Run("click Btn_get", "wait 3.5");
            // Claiming the duplicate rolls a new prize, so the stored skin changes.
            Assert.NotEqual(prize, Prize(award));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TheResultCapsuleSpinsByVideo_ADuplicatePaysWithoutBeingEquipped_BackOnTheMenuWithMultiTouch()
        {
            ConsolePlayer p = Round(1);
            // 121 s brings the single round to its results.
            p.Do("wait 121");
            U.SkinList = ConfigMgr.SkinConfig.Keys.Select(int.Parse).ToList();
            p.Do("click Btn_GetSkin");
            // Multi-touch is off while the capsule panel is open and back on once the menu shows.
            Assert.False(Input.multiTouchEnabled);
            Spin(p);
            Assert.True(Panel<UiAwardPanel>().Obj_own.activeSelf);
            p.Run("click Btn_get", "wait 3.5");
            Assert.NotNull(Shown<UiMenuPanel>());
            // The duplicate pays coins but the current skin stays 0.
            Assert.Equal(0, U.CurSkin);
            // The result screen's video is not stage five's.
            Assert.False(U.awardStep5);
            Assert.True(Input.multiTouchEnabled);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void OnlineSlotsOpenAt0_7_15_30And45MinutesAndEachIsClaimedOnce()
        {
            ConsolePlayer p = AfterRound();
            p.Do("click Btn_onlineAward");
            var online = Panel<UiOlineAwardPanel>();
            // Encodes each slot button's enabled flag as a digit, slot 0 first: "10000" means only
            // slot 0 can be claimed.
            Func<string> open = () => string.Concat(online.buttons.Select(b => b.enabled ? "1" : "0"));
            Assert.Equal("10000", open());

            // Slot 0 opens the spin, and claiming it completes stage one; reopening shows every
            // slot closed.
            p.Do("click Btn_get0");
            Spin(p);
            p.Do("click Btn_get");
            Assert.True(U.awardStep1);
            p.Do("click Btn_Close");
            p.Do("click Btn_onlineAward");
            Assert.Equal("00000", open());

            int coins = U.CurCoin;
            int[] pays = { 50, 50, 80 };
            for (int slot = 1; slot <= 3; slot++)
            {
                // Slots open at 420, 900 and 1800 s (7, 15 and 30 minutes); index 0 of this table
                // is never used.
                MenuTime(p, new[] { 0, 420, 900, 1800 }[slot]);
                p.Do("wait 1");
                // Only the current slot is open: slot 2 gives "00100".
                Assert.Equal(new string('0', slot) + "1" + new string('0', 4 - slot), open());
                p.Do("click Btn_get" + slot);
                // A second press on the same slot pays nothing more.
                p.Do("click Btn_get" + slot);
                // Slots 1, 2 and 3 pay 50, 50 and 80.
                coins += pays[slot - 1];
                Assert.Equal(coins, U.CurCoin);
                Assert.Equal("Received", online.texts[slot].text);
            }
            Assert.True(U.awardStep2 && U.awardStep3 && U.awardStep4);

            // 2700 s (45 minutes) opens slot 4, whose spin completes stage five.
            MenuTime(p, 2700);
            p.Do("wait 1");
            Assert.Equal("00001", open());
            p.Do("click Btn_get4");
            Spin(p);
            Assert.True(U.awardStep5);
            p.Do("click Btn_get");
            p.Do("wait 3.5");
            p.Do("click Btn_Close");
            p.Do("click Btn_onlineAward");
            Assert.Equal("00000", open());
            // With every slot claimed, the menu's free icon is hidden.
            Assert.False(Menu.Obj_freeIcon.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}

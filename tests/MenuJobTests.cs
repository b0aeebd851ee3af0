/*
 * Drives the started game through ConsolePlayer commands, as a player would: click, input, wait,
 * key and screen. Each test then checks the profile U, the menu's labels and CommonData. Several
 * tests start a second game on the same save folder to show what a restart keeps. Purchases go
 * through Billing.Store, whose AnswerPaid flag the tests set to choose the answer, and ad events
 * are read from Umeng.Analytics.Events. Every test asserts that the engine loop recorded no
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// The menu's jobs as a player does them: rename, skin arrows, skin panel, maps, modes, settings and
    /// the test controls.
    /// </summary>
    public class MenuJobTests
    {
        /// <summary>
        /// Finds a map cell in the open maps panel's grid, using its id as the child name, then
        /// returns a named child under that cell.
        /// </summary>
        private static GameObject MapCell(int id, string child)
        {
            return PanelRoot.WinPanel.GetChildPanel<UiMapsPanel>().Tr_grid.Find(id.ToString()).gameObject.GetChildByName(child);
        }

        [Fact]
        public void Rename_IsSavedAtStartAndShownInRoundAndResults()
        {
            string dir = GameHarness.NewDataDir();
            ConsolePlayer p = GameHarness.Start(dir);
            // A fresh profile shows text 10011 in the name input.
            Assert.Equal(T(10011), Menu.InputName.text);

            // The typed name is stored once Btn_Start is pressed and appears in the round's screen
            // dump. After 130 more seconds it shows as LabName on the screen.
            string round = p.Run("input Input_Name Zed", "click Btn_Start", "wait 5", "screen");
            Assert.Equal("Zed", U.UserName);
            Assert.Contains("[UiPlayPanel]", round);
            Assert.Contains("Zed", round);
            Assert.Contains("LabName: Zed", p.Run("wait 130", "screen"));
            Assert.Empty(EngineLoop.Exceptions);

            // A new game on the same folder reads the saved name back into the input.
            GameHarness.Start(dir);
            Assert.Equal("Zed", Menu.InputName.text);
        }

        [Fact]
        public void SkinArrows_StepThroughOwnedSkinsOnly_WrappingAtTheEnds()
        {
            ConsolePlayer p = GameHarness.Start();
            // With skins 0, 3 and 7 owned and 0 current, left goes to 7, 3, then 0, and right
            // returns to 3. The arrows skip unowned ids and wrap at the ends, and the menu's shown
            // skin follows.
            U.SkinList = new List<int> { 0, 3, 7 };
            Func<string, int> step = dir => { p.Do("click Btn_skin" + dir); return U.CurSkin; };
            Assert.Equal(new[] { 7, 3, 0, 3 }, new[] { "left", "left", "left", "right" }.Select(step));
            Assert.Equal(3, Menu.Mediator.Skin.SkinId);

            // Owning the last id of the table: the arrows jump straight between the two ends.
            U.UpdateSkin(25, true);
            // From 3, right goes to 7 and then 25, then wraps to 0; left from 0 wraps back to 25.
            Assert.Equal(new[] { 7, 25, 0, 25 }, new[] { "right", "right", "right", "left" }.Select(step));
            Assert.Equal(25, Menu.Mediator.Skin.SkinId);
            // The arrows only equip owned skins, so no trial skin is set.
            Assert.False(CommonData.IsTryUsingSkin);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void SkinPanel_ListsByTier_EquipsOwned_TrialSkinIsUsedForTheNextRound()
        {
            ConsolePlayer p = GameHarness.Start();
            U.UpdateSkin(3, true);
            p.Do("click Btn_Skin");
            UiSkinItem[] items = Object.FindObjectsOfType<UiSkinItem>();
            // There is one item per SkinConfig row, each placed under the grid named Obj_Grid plus
            // its column 9 value.
            Assert.Equal(ConfigMgr.SkinConfig.Count, items.Length);
            Assert.All(items, i => Assert.Equal("Obj_Grid" + i.skinConfig[9], i.transform.parent.name));

            // Clicking the unowned skin 5 keeps skin 0, while the owned skin 3 is equipped and
            // shown on the menu after closing.
            Click(items.First(i => i.id == 5), "Btn_Bg");
            Assert.Equal(0, U.CurSkin);
            Click(items.First(i => i.id == 3), "Btn_Bg");
            Assert.Equal(3, U.CurSkin);
            p.Do("click Btn_Close");
            Assert.Equal(3, Menu.Mediator.Skin.SkinId);

            p.Do("click Btn_Skin");
            // The panel offers one unowned skin. Btn_tryUse marks it as the trial skin in
            // CommonData, and the menu then shows it.
            UiSkinItem offered = PanelRoot.WinPanel.GetChildPanel<UiSkinPanel>().trySkinItem;
            Assert.False(U.IsGetSkin(offered.id));
            Click(offered, "Btn_tryUse");
            Assert.True(CommonData.IsTryUsingSkin);
            Assert.Equal(offered.id, CommonData.tryUsingSkinId);
            p.Do("click Btn_Close");
            Assert.Equal(offered.id, Menu.Mediator.Skin.SkinId);

            // The round plays with the trial skin, while the saved current skin stays 3 and the
            // trial skin stays unowned.
            Round(1, p);
            Assert.Equal(offered.id, PlayerPool.Player.Skin.SkinId);
            Assert.Equal(3, U.CurSkin);
            Assert.False(U.IsGetSkin(offered.id));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Skin25AndVip_BuysAreAnsweredUnpaidByBilling_OnlyAPaidAnswerGrantsThem_VipEndsTheBanner()
        {
            ConsolePlayer p = GameHarness.Start();
            // With PlayGameCount at 3, a banner event is logged within three seconds.
            U.PlayGameCount = 3;
            p.Do("wait 3");
            Assert.Contains(ADType.Banner, Umeng.Analytics.Events);
            // By default Billing answers unpaid. VIP and skin 25 are therefore not granted, the
            // unlock count stays 0 and Btn_buyIt is still shown.
            p.Run("wait 1", "click Btn_VipBuy", "click Btn_Buy");
            Assert.False(U.buyVip);
            p.Do("click Btn_Close");
            p.Do("click Btn_Skin");
            Assert.Equal("", p.Do("click Btn_buyIt"));
            Assert.False(U.IsGetSkin(25));
            Assert.Equal(0, U.UnlockSkinCount);
            Assert.NotNull(ConsolePlayer.FindActive<Button>("Btn_buyIt"));

            // A paid answer grants skin 25, counts one unlock and hides the buy button.
            Billing.Store.AnswerPaid = true;
            p.Do("click Btn_buyIt");
            Assert.True(U.IsGetSkin(25));
            Assert.Equal(1, U.UnlockSkinCount);
            Assert.Null(ConsolePlayer.FindActive<Button>("Btn_buyIt"));
            // A paid VIP closes its panel. With the event log cleared, 21 seconds on the menu log
            // no banner.
            p.Run("click Btn_Close", "click Btn_VipBuy", "click Btn_Buy");
            Assert.True(U.buyVip);
            Assert.Null(Shown<UiVIPBuyPanel>());
            Umeng.Analytics.Events.Clear();
            p.Do("wait 21");
            Assert.DoesNotContain(ADType.Banner, Umeng.Analytics.Events);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Maps_OwnedMapLoadsOnClose_LockedShowsCounter_TrialVideoUnlocksTheOfferedMap()
        {
            ConsolePlayer p = GameHarness.Start();
            // City 3 is made owned by hand. Map 2 shows its lock and a "(0/need)" round counter,
            // where need is column 12 of its row.
            U.CityList.Add(3);
            p.Do("click Btn_Map");
            string need = ConfigMgr.ScenesConfig["2"][12];
            Assert.EndsWith("(0/" + need + ")", MapCell(2, "Lab_unlock").GetComponent<Text>().text);
            Assert.True(MapCell(2, "Obj_unlock").activeSelf);

            // Choosing owned map 3 and closing the panel loads the scene named in column 1, sets
            // CurMapId and CommonData.SceneName, and returns to the menu with map label 80004.
            p.Run("click Btn_bg3", "click Btn_Close", "wait 3");
            Assert.Equal(3, U.CurMapId);
            Assert.Equal(ConfigMgr.ScenesConfig["3"][1], ActiveScene);
            Assert.Equal(ActiveScene, CommonData.SceneName);
            Assert.True(Menu.gameObject.activeInHierarchy);
            Assert.Equal(T(80004), Menu.Lab_Map.text);

            p.Do("click Btn_Map");
            int[] locked = { 1, 2, 4, 5 };
            // Exactly one locked map carries the trial tip. Another locked map ignores the click,
            // while the trial one is added to CityList, selected and stored as tryMapId.
            int trial = locked.Single(i => MapCell(i, "Obj_Tips").activeSelf);
            int other = locked.First(i => i != trial);
            p.Do("click Btn_bg" + other);
            Assert.Equal(3, U.CurMapId);
            p.Do("click Btn_bg" + trial);
            Assert.Equal(new[] { 0, 3, trial }, U.CityList);
            Assert.Equal(trial, U.CurMapId);
            Assert.Equal(trial, U.tryMapId);
            p.Run("click Btn_Close", "wait 3");
            Assert.Equal(ConfigMgr.ScenesConfig[trial.ToString()][1], ActiveScene);

            // One trial only; a counter past its target shows the target.
            p.Run("click Btn_TestMap", "click Btn_Map");
            Assert.DoesNotContain(locked, i => MapCell(i, "Obj_Tips").activeSelf);
            int capped = locked.First(i => i != trial && i != 2);
            need = ConfigMgr.ScenesConfig[capped.ToString()][12];
            Assert.EndsWith("(" + need + "/" + need + ")", MapCell(capped, "Lab_unlock").GetComponent<Text>().text);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Modes_ClassicAlways_FreeTryOfSurvivalAndSingle_TagAndBestLineFollow()
        {
            ConsolePlayer p = GameHarness.Start();
            // Before three rounds are played, the mode button shows "Unlock Third" and no chooser
            // opens.
            Assert.Contains("Unlock Third", p.Run("click Btn_Mode", "screen"));
            Assert.Null(PanelRoot.WinPanel.GetChildPanel<UiModelChoose>());

            U.PlayGameCount = 3;
            // With three rounds played, choosing mode 2 sets GameModel and GameMode. It tints the
            // tag a85fd2, shows text 10502, and starts the best line with text 10007.
            p.Run("click Btn_Mode", "click Btn_Tr2", "wait 1");
            Assert.Equal(2, U.GameModel);
            Assert.Equal(2, CommonData.GameMode);
            Assert.Equal("a85fd2".ConvertToColor(), Menu.Img_ModeTag.color);
            Assert.Equal(T(10502), Menu.Lab_Mode.text);
            Assert.StartsWith(T(10007), Menu.Lab_maxScore.text);

            p.Run("click Btn_Mode", "click Btn_Tr3", "wait 1");
            Assert.Equal(3, CommonData.GameMode);
            Assert.Equal(T(10503), Menu.Lab_Mode.text);
            // Mode 3's best line starts with text 10008 and ends with a percent sign.
            Assert.StartsWith(T(10008), Menu.Lab_maxScore.text);
            Assert.EndsWith("%", Menu.Lab_maxScore.text);

            p.Run("click Btn_Mode", "click Btn_Tr1", "wait 1");
            Assert.Equal(1, U.GameModel);
            // Returning to mode 1 puts the tag back to colour eea228.
            Assert.Equal("eea228".ConvertToColor(), Menu.Img_ModeTag.color);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Modes_AfterTheFreeTryOneVideoOpensIt_ThreeAdPlaysStopIt()
        {
            ConsolePlayer p = GameHarness.Start();
            U.PlayGameCount = 3;
            // Both free tries are used up and personalAdsCount is set to 3.
            U.challengeFreeCount = 1;
            U.personalFreeCount = 1;
            U.personalAdsCount = 3;
            p.Run("click Btn_Mode", "click Btn_Tr2", "wait 1");
            // Choosing mode 2 then goes through, with watchChallengeAds set.
            Assert.True(U.watchChallengeAds);
            Assert.Equal(2, U.GameModel);

            string screen = p.Run("click Btn_Mode", "click Btn_Tr3", "wait 1", "screen");
            // Mode 3 is refused: the mode stays 2, and the chooser stays open showing 0 remaining.
            Assert.Equal(2, U.GameModel);
            Assert.Contains("[UiModelChoose]", screen);
            Assert.Contains("Lab_remainDes3: Remain Challenge：0", screen);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Settings_TogglesChangeSavedSettingsAndCheckMarks_KeptAfterRestart()
        {
            string dir = GameHarness.NewDataDir();
            ConsolePlayer p = GameHarness.Start(dir);
            // All four toggles start on, which shows four LabOn marks.
            Assert.Equal(4, p.Run("click Btn_Setting", "screen").Split("LabOn").Length - 1);
            // One click on each toggle clears every mark, sets music, sound and shake to 0 and
            // graphics to 1, and applies quality level 1. With sound off, PlaySound returns null.
            string screen = p.Run("click Btn_music", "click Btn_yinxiao", "click Btn_shake", "click Btn_huazhi", "screen");
            Assert.DoesNotContain("LabOn", screen);
            Setting s = U.setting;
            Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { s.Music, s.Sound, s.ShockOpen, s.GraphicLevel });
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.Null(SoundManager.PlaySound("tap_button"));
            p.Run("click Btn_Close", "wait 2");
            Assert.Empty(EngineLoop.Exceptions);

            // Quality is set to 5 by hand, so the restart must restore level 1 from the save.
            QualitySettings.SetQualityLevel(5);
            p = GameHarness.Start(dir);
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            screen = p.Run("click Btn_Setting", "screen");
            Assert.DoesNotContain("LabOn", screen);
            // Turning music and graphics back on gives Music 1 and GraphicLevel 5, with sound and
            // shake still 0.
            screen = p.Run("click Btn_music", "click Btn_huazhi", "screen");
            Assert.Contains("Music on", screen);
            Assert.Contains("High graphics", screen);
            Assert.Equal(new[] { 1, 0, 0, 5 }, new[] { U.setting.Music, U.setting.Sound, U.setting.ShockOpen, U.setting.GraphicLevel });
        }

        [Fact]
        public void TestControls_CoinsMapCountersTimeScreenOffsetAndKeys()
        {
            ConsolePlayer p = GameHarness.Start();
            // The test buttons add 100 coins, raise the map counters and set TimerCount from
            // Input_Time. A non-number leaves it at 500, and Btn_ResetND sets it to 0.
            p.Run("click Btn_TestCoin", "click Btn_TestMap", "input Input_Time 500", "click Btn_AddTime");
            Assert.Equal(100, U.CurCoin);
            Assert.Equal("100", Menu.Lab_Coin.text);
            Assert.Equal(500, U.TimerCount);
            p.Run("input Input_Time abc", "click Btn_AddTime");
            Assert.Equal(500, U.TimerCount);
            p.Do("click Btn_ResetND");
            Assert.Equal(0, U.TimerCount);

            // The raised counters unlock maps 1, 3, 4 and 5 when the menu shows again (map 2 counts rounds).
            p.Run("click Btn_Map", "click Btn_Close");
            Assert.Equal(new[] { 0, 1, 3, 4, 5 }, U.CityList);

            RectTransform anchor = Menu.Obj_Anchor_LeftUp.GetComponent<RectTransform>();
            // Btn_screen follows Tgl_screen: with it on, the left-up anchor's y becomes -50; with
            // it off, y goes back to 0.
            p.Do("click Btn_screen");
            Assert.Equal(-50f, anchor.anchoredPosition3D.y);
            Menu.Tgl_screen.isOn = false;
            p.Do("click Btn_screen");
            Assert.Equal(0f, anchor.anchoredPosition3D.y);

            List<int> unlocked = Listen<int>("Map_Unlock");
            // Key 6 opens the ads panel, and keys 7, 8 and 9 send Map_Unlock for maps 2, 3 and 4
            // in that order.
            Assert.Contains("[UiHoleAdsPanel]", p.Run("key Alpha6", "screen"));
            p.Run("key Alpha7", "key Alpha8", "key Alpha9");
            Assert.Equal(new[] { 2, 3, 4 }, unlocked);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}

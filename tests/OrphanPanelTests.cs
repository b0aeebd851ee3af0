/*
 * Exercises panels that are opened directly under one of PanelRoot's layers rather than reached
 * through the menu. Each test shows the panel, presses its buttons with Click or answers an ad
 * event through EventControl, then asserts on the saved user fields in U, on label texts and on
 * whether the panel is still a child of its layer. Open and Label are the shared helpers. Every
 * test starts from Round or GameHarness.Start and ends by requiring EngineLoop.Exceptions to be
 * empty, so an exception raised inside the engine loop fails the test even when every other
 * assertion passes.
 */
using System.Collections.Generic;
using BlackHole;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using static Tests.GameHarness;

namespace Tests
{
    /// <summary>
    /// The screens nothing in the game opens, each opened as the game opens panels and driven by its main button.
    /// </summary>
    public class OrphanPanelTests
    {
        /// <summary>
        /// Prefixes "UI/" to the view path, so callers pass a path below that folder:
        /// "UiTips/UiSkinTipsPanel" loads "UI/UiTips/UiSkinTipsPanel". The panel becomes a child of
        /// the given layer, which is why the tests later check layer.GetChildPanel&lt;T&gt;() to
        /// tell whether it has closed.
        /// </summary>
        private static T Open<T>(UiPanel layer, string view) where T : UiPanel
        {
            return layer.NewChildPanel<T>("UI/" + view);
        }

        /// <summary>
        /// Reads the Text on the named child of the component's transform. The Text component must
        /// sit on that child itself, not on one of its descendants.
        /// </summary>
        private static string Label(Component under, string name)
        {
            return under.transform.GetChildByName(name).GetComponent<Text>().text;
        }

        [Fact]
        public void SurvivalSettlement_ShowsRankAndKiller_DoubleCoinVideoPaysOnce_ContinueReturnsToMenu()
        {
            ConsolePlayer p = Round(1);
            // The killer is the first pooled player for which IsPlayer is false, so it is never
            // the local hole.
            BasePlayer killer = PlayerPool.GetAllPlayers().Find(h => !PlayerPool.IsPlayer(h));
            var panel = Open<UiSurvivalSettlementPanel>(PanelRoot.WinPanel, "UiSettlement/UiSurvivalSettlementPanel");
            // Rank 3 is what the assertions below expect in Lab_Rank.
            panel.ShowResult(3, killer);
            // A continue video that did not finish leaves the results up.
            EventControl.Dispatch<string, bool>(this, "Ads_ContinueGame", ADType.RewardVideo, false);
            // Assert.Same checks that the very same instance is still attached after the failed
            // video, not merely that some results panel exists.
            Assert.Same(panel, PanelRoot.WinPanel.GetChildPanel<UiSurvivalSettlementPanel>());
            Assert.Equal(T(51003), Label(panel, "Lab_Title"));
            Assert.Equal("3", Label(panel, "Lab_Rank"));
            Assert.Contains(killer.PlayerName, Label(panel, "Lab_BeEat"));
            // One round played so far, so the counter reads 1.
            Assert.Equal(1, U.PlayGameCount);
            // Continue starts hidden, which is why the test waits 1.5 s before pressing it.
            Assert.False(panel.Btn_Continue.gameObject.activeSelf);

            // The reward is set directly so the expected gain is a known number: one doubling adds
            // exactly 120.
            panel.coinAward = 120;
            int coins = U.CurCoin;
            Click(panel, "Btn_LookAt");
            // A second press must not pay again: the coins rise only by 120 and the counter stays
            // at 1, because the first press hides the button.
            Click(panel, "Btn_LookAt");
            Assert.Equal(coins + 120, U.CurCoin);
            Assert.Equal(1, U.DoubleCoinAwardCount);
            Assert.False(panel.Btn_LookAt.gameObject.activeSelf);
            Assert.NotNull(PanelRoot.TipsPanel.GetChildPanel<UiTipsCoinPanel>());

            p.Do("wait 1.5");
            Click(panel, "Btn_Continue");
            // After 11 s the results panel is gone and the menu is active again.
            p.Do("wait 11");
            Assert.Null(PanelRoot.WinPanel.GetChildPanel<UiSurvivalSettlementPanel>());
            Assert.True(Menu.gameObject.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void SkinTips_ShowsHowTheSkinIsEarnedAndTheProgress()
        {
            GameHarness.Start();
            // 42 is an arbitrary marker value that must then appear in the progress label.
            U.EateLouMaxCount = 42;
            var panel = Open<UiSkinTipsPanel>(PanelRoot.TipsPanel, "UiTips/UiSkinTipsPanel");
            // The skin id is passed as the config key string "12".
            panel.ShowSkinTips(PanelRoot.WinPanel.transform, "12");
            // One engine step runs before the labels are read.
            EngineLoop.Step();
            // The content must equal column 3 of the skin's config row, copied verbatim.
            Assert.Equal(ConfigMgr.SkinConfig["12"][3], panel.LabContent.text);
            Assert.Contains("42", panel.LabCurProgress.text);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void MapUnlockTips_SlidesInWithTheTarget_ThenCallsBackOnce()
        {
            GameHarness.Start();
            var panel = Open<UiMapUnlockTipsPanel>(PanelRoot.TipsPanel, "UiTips/UiMapUnlockTipsPanel");
            int calls = 0;
            // The callback only counts its calls, so the test can check it runs exactly once.
            panel.ShowTips(2, () => calls++);
            string need = ConfigMgr.ScenesConfig["2"][12];
            // The value from column 12 of the scene row appears twice, as both numbers inside the
            // brackets.
            Assert.Equal(T(11103) + "(" + need + "/" + need + ")", panel.Lab_Content.text);
            // Two seconds of engine time cover the slide-in, after which the callback must have
            // fired exactly once.
            EngineLoop.Run(2f);
            Assert.Equal(1, calls);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void PlayerInfo_AppliesAPendingLevelUp_AndFollowsCoinUpdates()
        {
            GameHarness.Start();
            // Experience one above the level-1 threshold: Show must apply the level-up, leaving 2
            // as the level and only 1 as CurExp, because the threshold is subtracted.
            U.CurExp = int.Parse(ConfigMgr.UserLevelConfig["1"].LT_Exp) + 1;
            var panel = Open<UIPlayerInfoPanel>(PanelRoot.WinPanel, "UiMenu/UIPlayerInfoPanel");
            panel.Show();
            Assert.Equal(2, U.Level);
            Assert.Equal(1, U.CurExp);
            // The level-up applied by Show also raises the level-up popup on the tips layer.
            Assert.NotNull(PanelRoot.TipsPanel.GetChildPanel<UiUpLevelPanel>());
            // Section "1" of the badge tree is active; inside it child 1 is shown and child 2 is
            // hidden.
            Transform section = panel.TrBedge.Find("1");
            Assert.True(section.gameObject.activeSelf);
            Assert.True(section.GetChild(1).gameObject.activeSelf);
            Assert.False(section.GetChild(2).gameObject.activeSelf);

            U.CurCoin = 777;
            // The CoinUpdate event alone must refresh the label from U.CurCoin, without a new
            // Show.
            EventControl.Dispatch(this, "CoinUpdate");
            Assert.Equal("777", panel.Lab_Coin.text);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ShareGame_BarFollowsTheSavedShares_ShareCloses()
        {
            GameHarness.Start();
            U.shareCount = 3;
            var panel = Open<UiShareGamePanel>(PanelRoot.PopPanel, "UiMenu/SecondPanel/UiShareGamePanel");
            panel.RequestShow();
            // Three saved shares must give a fill of exactly 0.612; the float is compared for
            // exact equality.
            Assert.Equal(0.612f, panel.Img_process.fillAmount);
            Assert.Equal(T(70010), panel.Lab_sure.text);
            // Sharing closes the panel.
            Click(panel, "Btn_Share");
            Assert.Null(PanelRoot.PopPanel.GetChildPanel<UiShareGamePanel>());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void GiftCoin_VideoGrants50Once_AndCloses()
        {
            GameHarness.Start();
            int coins = U.CurCoin;
            var panel = Open<UiGiftCoinPanel>(PanelRoot.PopPanel, "UiMenu/SecondPanel/UiGiftCoinPanel");
            panel.Show();
            // The unlock button's video grants 50 coins, counts the gift, refreshes the menu's
            // coin label and closes the panel.
            Click(panel, "Btn_Unlock");
            Assert.Equal(coins + 50, U.CurCoin);
            Assert.Equal(1, U.GiftCoinCount);
            Assert.Equal(U.CurCoin.ToString(), Menu.Lab_Coin.text);
            Assert.Null(PanelRoot.PopPanel.GetChildPanel<UiGiftCoinPanel>());
            // A later successful Ads_Coin answer must not pay again once the panel has closed;
            // this dispatch passes the ad type as a plain string.
            EventControl.Dispatch<string, bool>(this, "Ads_Coin", "RewardVideo", true);
            Assert.Equal(coins + 50, U.CurCoin);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void GiftSkin_GiftVideoOnlyCloses_TryPlaySkinVideoStartsARoundOnTheMap_AnUnfinishedOneDoesNot()
        {
            ConsolePlayer p = GameHarness.Start();
            var gift = Open<UiGiftSkinPanel>(PanelRoot.PopPanel, "UiMenu/SecondPanel/UiGiftSkinPanel");
            // The third argument is the ad event key; with "Ads_GiftSkin" a finished video only
            // closes the panel and starts no round.
            gift.Init(0, 3, "Ads_GiftSkin");
            Click(gift, "Btn_Unlock");
            Assert.Null(PanelRoot.PopPanel.GetChildPanel<UiGiftSkinPanel>());
            Assert.Null(PanelRoot.WinPanel.GetChildPanel<UiPlayPanel>());

            Open<UiGiftSkinPanel>(PanelRoot.PopPanel, "UiMenu/SecondPanel/UiGiftSkinPanel").Init(0, 3, "Ads_TryPlaySkin");
            // An unfinished try-play video (false) still closes the panel after 3 s but starts no
            // round.
            EventControl.Dispatch<string, bool>(this, "Ads_TryPlaySkin", ADType.RewardVideo, false);
            p.Do("wait 3");
            Assert.Null(PanelRoot.PopPanel.GetChildPanel<UiGiftSkinPanel>());
            Assert.Null(PanelRoot.WinPanel.GetChildPanel<UiPlayPanel>());

            var panel = Open<UiGiftSkinPanel>(PanelRoot.PopPanel, "UiMenu/SecondPanel/UiGiftSkinPanel");
            panel.Init(0, 3, "Ads_TryPlaySkin");
            // Init must already have loaded the skin sprite.
            Assert.NotNull(panel.Img_Skin.sprite);
            Click(panel, "Btn_Unlock");
            p.Do("wait 3");
            Assert.Null(PanelRoot.PopPanel.GetChildPanel<UiGiftSkinPanel>());
            // A finished try-play video starts a round on the scene in column 1 of map 0's row.
            Assert.NotNull(PanelRoot.WinPanel.GetChildPanel<UiPlayPanel>());
            Assert.Equal(ConfigMgr.ScenesConfig["0"][1], ActiveScene);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Advertising_ClosesItselfWhenCreated()
        {
            GameHarness.Start();
            Open<UiAdvertisingPanel>(PanelRoot.PopPanel, "UiMenu/SecondPanel/UiAdvertisingPanel");
            // A single step is enough for the panel to remove itself from both lookups.
            EngineLoop.Step();
            Assert.Null(Panel<UiAdvertisingPanel>());
            Assert.Null(PanelRoot.PopPanel.GetChildPanel<UiAdvertisingPanel>());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ActiveBuy_UnpaidGrantsNothing_APaidAnswerGrantsCoinsAndSkin22()
        {
            GameHarness.Start();
            int coins = U.CurCoin;
            var panel = Open<UiActiveBuyPanel>(PanelRoot.PopPanel, "UiMenu/SecondPanel/UiActiveBuyPanel");
            panel.Show();
            Assert.True(panel.Obj_en.activeSelf);
            // Without a paid answer from the store, buying grants nothing and the panel stays
            // open.
            Click(panel, "Btn_Buy");
            Assert.Equal(coins, U.CurCoin);
            Assert.False(U.IsGetSkin(22));
            Assert.NotNull(PanelRoot.PopPanel.GetChildPanel<UiActiveBuyPanel>());

            // The store stub now answers paid, so the same button grants 1500 coins and skin 22,
            // counts one purchase and closes the panel.
            Billing.Store.AnswerPaid = true;
            Click(panel, "Btn_Buy");
            Assert.Equal(coins + 1500, U.CurCoin);
            Assert.True(U.IsGetSkin(22));
            Assert.Equal(1, U.buyCoin);
            Assert.Null(PanelRoot.PopPanel.GetChildPanel<UiActiveBuyPanel>());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TryPlayMap_VideoStartsARoundOnTheLockedMap()
        {
            ConsolePlayer p = GameHarness.Start();
            var panel = Open<UiTryPlayMapPanel>(PanelRoot.PopPanel, "UiMenu/SecondPanel/UiTryPlayMapPanel");
            // Both the field and the argument name map 3.
            panel.mapId = 3;
            panel.ShowTryPlayMap(3);
            // Only map 3's entry is visible: its path "3/1" is active in the hierarchy while the
            // sibling "2" is hidden.
            Assert.True(panel.Tr_TryMap.Find("3/1").gameObject.activeInHierarchy);
            Assert.False(panel.Tr_TryMap.Find("2").gameObject.activeSelf);
            Click(panel, "Btn_Unlock");
            p.Do("wait 3");
            Assert.NotNull(PanelRoot.WinPanel.GetChildPanel<UiPlayPanel>());
            Assert.Equal(ConfigMgr.ScenesConfig["3"][1], ActiveScene);
            // The trial plays map 3 and sets it as the current map, but the map is not bought.
            Assert.Equal(3, U.CurMapId);
            Assert.False(U.IsBuyCity(3));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ChooseLevel_WithoutTrialNeedsAnOwnedMap()
        {
            ConsolePlayer p = GameHarness.Start();
            // An owned map starts (GiftSkin's try-play, RoundJobTests' unlock notice); a locked one without the trial does not.
            EventControl.Dispatch(this, "ChooseLevel", 3, false);
            p.Do("wait 3");
            Assert.Null(PanelRoot.WinPanel.GetChildPanel<UiPlayPanel>());
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void MapPanel_PagesThroughMaps_ClosingOnAnOwnedMapLoadsIt()
        {
            ConsolePlayer p = GameHarness.Start();
            // Map 2 is made owned so that closing the panel on its page can load it.
            U.CityList.Add(2);
            var panel = Open<UiMapPanel>(PanelRoot.WinPanel, "UIMapPanel/UiMapPanel");
            panel.Show();
            // Paging left is hidden on the first page.
            Assert.False(panel.Btn_left.gameObject.activeSelf);
            Text locked = panel.Obj_grid.transform.Find("3/Obj_Tip/LabDesc").GetComponent<Text>();
            // A locked map shows 0 against the value from column 12 of its scene row.
            Assert.Equal(T(11104) + "(0/" + ConfigMgr.ScenesConfig["3"][12] + ")", locked.text);
            Click(panel, "Btn_right");
            Click(panel, "Btn_right");
            Assert.True(panel.Btn_left.gameObject.activeSelf);
            // Two pages to the right lands on map 2, which is owned, so closing there sets it as
            // the current map and loads its scene.
            Click(panel, "Btn_Close");
            p.Do("wait 3");
            Assert.Equal(2, U.CurMapId);
            Assert.Equal(ConfigMgr.ScenesConfig["2"][1], ActiveScene);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void SetGraphicLevel_KeepsLowOrHigh_AnyOtherValueIsHigh()
        {
            GameHarness.Start();
            var levels = new List<int>();
            foreach (int level in new[] { 1, 3, 5 })
            {
                // Each value is applied in turn, and the saved level and the light state are read
                // right after.
                UISettingPanel.SetGraphicLevel(level);
                levels.Add(U.setting.GraphicLevel);
                // Lights are off only for level 1.
                Assert.Equal(level != 1, SceneMgr.Instance.LightOn);
            }
            // 1 is kept, 3 becomes 5, and 5 is kept.
            Assert.Equal(new[] { 1, 5, 5 }, levels);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}

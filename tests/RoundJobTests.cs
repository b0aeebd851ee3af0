/*
 * Plays rounds in the running game with Round, EatPlayer and EngineLoop.Run or Step, then reads
 * visible labels through Lab and panels through Panel and Shown. Round(1), Round(2) and Round(3)
 * are used as the classic, survival and single modes, as the test names say. Results returns the
 * settlement mediator or null, which the tests use to tell whether a round has ended. Reward
 * recomputes an expected coin or star amount from a config row so assertions follow the config
 * rather than fixed numbers. Lab returns null for a label that is not shown, and several tests
 * rely on that.
 */
using System.Collections.Generic;
using System.Linq;
using BlackHole;
using SoulEngine;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using static Tests.GameHarness;

namespace Tests
{
    /// <summary>
    /// The round jobs through the running game: survival and single rounds, the classic death banner,
    /// the results screen, unlock notices and the power-up offer.
    /// </summary>
    public class RoundJobTests
    {
        private static UiSettlementMediator Results() => Panel<UiSettlementMediator>();
        /// <summary>
        /// Multiplies the int in the given column and truncates: a column value of "15" at the
        /// default 1.5 gives 22, and "40" gives 60.
        /// </summary>
        private static int Reward(ConfigRow row, int col, float times = 1.5f) => (int)(times * int.Parse(row[col]));

        [Fact]
        public void Survival_NoTimer_ThreeRevivesByVideo_ThenEatenForGood_ResultsShowRankAndRewards()
        {
            ConsolePlayer player = Round(2);
            EngineLoop.Run(10);
            // After 10 s of a survival round the countdown label reads 6, with no size change.
            Assert.Equal($"<size=36>{T(20014)}:6</size>", Lab("Lab_DownTime"));
            BlackHole.Player hole = PlayerPool.Player;
            for (int revive = 1; revive <= 3; revive++)
            {
                BasePlayer killer = EatPlayer();
                Assert.Equal(T(20019), Lab("Lab_Content"));
                Assert.True(CommonData.IsPause);
                // An empty reply from Do means the click was accepted.
                Assert.Equal("", player.Do("click Btn_Video"));
                player.Do("wait 0.5");
                Assert.False(hole.IsDead);
                Assert.True(hole.gameObject.activeSelf);
                Assert.False(CommonData.IsPause);
                // The mediator counts each video revive, 1 to 3 over the loop.
                Assert.Equal(revive, Panel<UiPlayMediator>().AdResurrectCount2);
                Assert.Null(Shown<UiResurrectPanel>());
            }

            int coins = U.CurCoin;
            BasePlayer last = EatPlayer();
            // The rank is one more than the number of holes still alive.
            int rank = PlayerPool.GetPlayers().Count(p => !p.IsDead) + 1;
            EngineLoop.Step();
            Assert.Null(Panel<UiPlayPanel>());
            Assert.Equal(T(51003), Lab("Lab_Title"));
            Assert.Equal("排名：" + rank, Lab("Lab_Rank"));
            Assert.Equal($"{T(20010)}<color=#{last.HoleColor}><size=36>{last.PlayerName}</size></color>{T(20011)}", Lab("Lab_IsKilled"));
            // Survival coins come from column 2 of the rank's row, and stars from column 1, each
            // times 1.5.
            int glod = Reward(ConfigMgr.SurvivalReward[rank.ToString()], 2);
            Assert.Equal($"+{glod}{T(51002)}", Lab("Lab_Glod"));
            Assert.Equal($"+{Reward(ConfigMgr.SurvivalReward[rank.ToString()], 1)}{T(51001)}", Lab("Lab_Xing"));
            // The round's coins are credited to U as the results appear.
            Assert.Equal(coins + glod, U.CurCoin);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Survival_Ends15sAfterLevel20_WhenOneHoleIsLeft_OrWhenTheOfferRunsOut()
        {
            Round(2);
            BlackHole.Player hole = PlayerPool.Player;
            // Adding exactly the missing score raises the hole one level.
            hole.AddScore(hole.UpLevelExp - hole.Score);
            Assert.Equal(T(20009), Lab("LabHoleUp"));
            EngineLoop.Run(1);
            while (hole.HoleLevel < 20)
            {
                hole.AddScore(hole.UpLevelExp - hole.Score);
            }
            Assert.Equal(T(20008), Lab("LabHoleUp"));
            // Every hole at level 20: no hole can eat another (equal sizes).
            PlayerPool.GetPlayers().ForEach(p => p.SetHole(20));
            // 14.5 s after level 20 the tip reads 1 and no results show; one more second ends the
            // round.
            EngineLoop.Run(14.5f);
            Assert.Equal("1", Lab("Lab_RestTimeTips"));
            Assert.Null(Results());
            EngineLoop.Run(1);
            Assert.NotNull(Results());

            // The player eats every other hole: the last one left wins.
            Round(2);
            foreach (BasePlayer robot in PlayerPool.GetPlayers().Where(p => p != PlayerPool.Player))
            {
                // Each robot is killed with the player as its killer.
                robot.IsKilled(PlayerPool.Player);
            }
            EngineLoop.Step();
            Assert.Equal(T(51004), Lab("Lab_Title"));
            Assert.Equal("排名：1", Lab("Lab_Rank"));
            // The winner's results have no killed-by label.
            Assert.Null(Lab("Lab_IsKilled"));
            Assert.Equal($"+{Reward(ConfigMgr.SurvivalReward["1"], 2)}{T(51002)}", Lab("Lab_Glod"));

            // Eaten and no video taken: the round ends when the offer's 5 s are up.
            Round(2);
            EatPlayer();
            EngineLoop.Run(4.9f);
            Assert.Null(Results());
            EngineLoop.Run(0.2f);
            Assert.Equal(T(51003), Lab("Lab_Title"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Single_ProgressOfAllBuildings_OneTimeOutReviveAddsTenSeconds_ResultsShowProgressTierAndRewards()
        {
            ConsolePlayer player = Round(3);
            Assert.Single(PlayerPool.GetPlayers());
            // Pushes the stick right for 1.8 s, then lets go and waits 2 s so the score settles.
            player.Do("stick 1 0");
            player.Do("wait 1.8");
            player.Do("stick 0 0");
            player.Do("wait 2");
            BlackHole.Player hole = PlayerPool.Player;
            Assert.True(hole.Score > 0);
            // The percentage is floored to two decimals: a score of 123 out of 4567 gives
            // 1230000/4567 = 269.3, floored to 269, shown as 2.69%.
            double percent = System.Math.Floor(hole.Score * 10000f / BuildingPool.Sum) / 100;
            Assert.Equal(percent + "%", Lab("Lab_Progress"));
            // The slider holds the unfloored ratio, checked to four decimals.
            Assert.Equal(hole.Score * 1f / BuildingPool.Sum, ConsolePlayer.FindActive<Slider>("Slider_Progress").value, 4);

            hole.Score = BuildingPool.Sum / 2;
            // At 116.5 s the time-out revive offer is showing.
            player.Do("wait 116.5");
            Assert.Equal(T(20018), Lab("Lab_Content"));
            Assert.Equal("", player.Do("click Btn_Video"));
            // The revive restarts the clock at ten seconds.
            Assert.Equal("<size=50>00:10</size>", Lab("Lab_DownTime"));
            // 9.5 s later the round is still running; one second more ends it with the revive
            // panel gone.
            EngineLoop.Run(9.5f);
            Assert.Null(Results());
            EngineLoop.Run(1);
            Assert.Null(Shown<UiResurrectPanel>());
            Assert.Equal("50%", Lab("Lab_Progress"));
            // 50% progress falls in the tier of PersonReward row 2.
            Assert.Equal($"+{Reward(ConfigMgr.PersonReward["2"], 2)}{T(51002)}", Lab("Lab_Glod"));
            // The best progress for map 0 is saved as 50.
            Assert.Equal(50f, U.GetMaxProgress(0));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Single_RankTierFollowsTheProgressThresholds()
        {
            // Progress -> tier (the PersonReward row): below and at 0.2 tier 1, from 0.95 a finished map.
            foreach (var (progress, tier, finished) in new[] { (0.1f, 1, 0), (0.2f, 1, 0), (0.95f, 6, 1), (1f, 7, 1) })
            {
                Round(3);
                // The score is rounded so the progress ratio lands on the wanted threshold.
                PlayerPool.Player.Score = (int)System.Math.Round(BuildingPool.Sum * progress);
                // Ending the round directly skips its timer.
                Panel<UiPlayMediator>().EndGame(null);
                EngineLoop.Step();
                // CurGlod is checked against column 2 of the tier's row times 1.5.
                Assert.Equal(Reward(ConfigMgr.PersonReward[tier.ToString()], 2), Results().CurGlod);
                Assert.Equal(finished, U.FinishSingleModel);
            }
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ClassicDeath_TheBiggerHoleEatsIt_IsDeadAndTheBannerNameTheKillerInHisColour_BackAfter5s()
        {
            Round(1);
            // Records each player passed with the IsDead event.
            List<BasePlayer> dead = Listen<BasePlayer>("IsDead");
            BasePlayer robot = PlayerPool.GetPlayers().First(p => p != PlayerPool.Player);
            int score = robot.Score;
            BasePlayer killer = EatPlayer();
            // The robot taken before the kill is the one EatPlayer reports as the killer.
            Assert.Same(robot, killer);
            Assert.False(killer.IsDead);
            Assert.Same(killer, PlayerPool.Player.AttackPlayer);
            // The event fires once, carrying the killer.
            Assert.Equal(new[] { killer }, dead);
            // Eating the player is worth 10 points.
            Assert.Equal(score + 10, killer.Score);
            // The follow camera turns grey while the player is dead.
            Assert.True(SceneMgr.Instance.FollowCamera.IsGrey);
            Assert.Equal($"{T(20010)}<color=#{killer.HoleColor}><size=48>{killer.PlayerName}</size></color>{T(20011)}", Lab("KilledLabel"));
            Assert.Null(Shown<UiResurrectPanel>());
            // After 3.1 s the banner is gone, while the player is still dead.
            EngineLoop.Run(3.1f);
            Assert.Null(Lab("KilledLabel"));
            Assert.True(PlayerPool.Player.IsDead);
            // The eater stays on the spot: the hole comes back out of its reach.
            EngineLoop.Run(2.5f);
            Assert.False(PlayerPool.Player.IsDead);
            Assert.True(PlayerPool.Player.BlackHole.activeSelf);
            Assert.False(SceneMgr.Instance.FollowCamera.IsGrey);
            // One death is recorded for the round.
            Assert.Equal(1, CommonData.DeadCount);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Results_VideoAddsX2OnceOrX5OnEverySecondRoundTwice_GetSkinOpensTheCapsule_ContinueGoesToTheMenu()
        {
            // The same ConsolePlayer is passed back to Round each time, so the rounds run in one
            // session.
            ConsolePlayer player = null;
            for (int round = 1; round <= 6; round++)
            {
                player = Round(1, player);
                player.Do("wait 121");
                UiSettlementMediator results = Results();
                // Rounds 2 and 4 offer X5; all others offer X2.
                bool x5 = round == 2 || round == 4;
                Assert.Equal(x5 ? "X5" : "X2", Lab("Lab_beishu"));
                int coins = U.CurCoin, exp = U.CurExp;
                // Round 3 skips the video, so only rounds 2 and 4 use X5, and FourAwardCount ends
                // at 2.
                if (round != 3)
                {
                    Assert.Equal("", player.Do("click Btn_LookAt"));
                    // The base reward is already credited, so X2 adds it once more and X5 adds it
                    // four more times.
                    Assert.Equal((x5 ? 4 : 1) * results.CurGlod, U.CurCoin - coins);
                    Assert.Equal((x5 ? 4 : 1) * results.CurXing, U.CurExp - exp);
                    // The button disappears after one use, so a second click finds no active
                    // button.
                    Assert.StartsWith("no active button", player.Do("click Btn_LookAt"));
                }
                if (round == 1)
                {
                    // In round 1 the capsule opens and replaces the results; closing it returns to
                    // the menu.
                    Assert.Equal("", player.Do("click Btn_GetSkin"));
                    Assert.NotNull(Shown<UiAwardPanel>());
                    Assert.Null(Results());
                    Assert.Equal("", player.Do("click Btn_Close"));
                }
                else
                {
                    BackToMenu(player);
                    Assert.Null(Results());
                }
                Assert.NotNull(Shown<UiMenuPanel>());
                // Each pass plays one more game.
                Assert.Equal(round, U.PlayGameCount);
            }
            Assert.Equal(2, CommonData.FourAwardCount);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void UnlockNotices_GrantedOnce_AndShownOneAtATime()
        {
            ConsolePlayer player = GameHarness.Start();
            // Level 4 makes the first kill unlock skin 9.
            U.Level = 4;
            Round(1, player);
            Image skin = Panel<UiTipsPanel>().GetChildPanel<UiSkinUnlockTipsPanel>().SkinImage;
            BlackHole.Player hole = PlayerPool.Player;
            // A level-6 hole eats each robot moved onto it in a single step.
            hole.SetHole(6);
            // Two robots give two kills.
            foreach (BasePlayer robot in PlayerPool.GetPlayers().Where(p => p != hole).Take(2))
            {
                robot.transform.position = hole.transform.position;
                EngineLoop.Step();
            }
            // Level 4 wins skin 9 at the first kill, two kills skin 16: 16 waits for 9's notice.
            Assert.Equal(new[] { 9, 16 }, U.SkinList.Where(id => id >= 8));
            Assert.Equal(2, U.UnlockSkinCount);
            // Skin 16's notice waits 1.5 s behind skin 9's.
            Assert.Equal("9", skin.sprite.name);
            EngineLoop.Run(1.5f);
            Assert.Equal("16", skin.sprite.name);
            EngineLoop.Run(1.5f);
            // A second unlock call finds nothing new, so the unlock count stays 2.
            HoleDataMgr.UnLockNewSkinAndNotice();
            Assert.Equal(2, U.UnlockSkinCount);

            // Maps 1 (2 login days) and 2 (5 rounds) are reached together: one notice, then the other.
            U.LoignCount = 2;
            // This round becomes the fifth, which unlocks map 2.
            U.PlayGameCount = 4;
            player.Do("wait 120");
            BackToMenu(player);
            Assert.Equal(new[] { 0, 1, 2 }, U.CityList);
            UiUnlockMapPanel notice = Panel<UiUnlockMapPanel>();
            // The notice for map 1 comes first.
            Assert.Equal(1, notice.index);
            // Playing the map goes on with the queue too.
            Assert.Equal("", player.Do("click Btn_Unlock"));
            // Playing map 1 makes it the current map while map 2's notice follows.
            Assert.Equal(1, U.CurMapId);
            notice = Panel<UiUnlockMapPanel>();
            Assert.Equal(2, notice.index);
            // A skin won while the map notice shows comes after it.
            U.Level = 7;
            HoleDataMgr.UnLockNewSkinAndNotice();
            Assert.Equal("", player.Do("click Btn_Close"));
            Assert.Equal("10", skin.sprite.name);
            Assert.Null(Panel<UiUnlockMapPanel>());
            // And a map won while the skin notice shows comes after that.
            U.AddCity(3, true, false);
            player.Do("wait 3");
            Assert.Equal(3, Panel<UiUnlockMapPanel>().index);
            // The round on map 1 started from the notice is still running after the queue.
            Assert.NotNull(PanelRoot.WinPanel.GetChildPanel<UiPlayPanel>());
            Assert.Equal(ConfigMgr.ScenesConfig["1"][1], ActiveScene);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void PowerUp_OfferedAfterARoundWithMoreThanTwoDeaths_VideoGivesX1_5ForThreeRounds()
        {
            ConsolePlayer player = GameHarness.Start();
            // Past the first rounds, with no map unlock or level-up to show first.
            U.PlayGameCount = 10;
            U.AddCity(2, false, false);
            U.Level = 20;
            // Two deaths bring no offer; three do.
            for (int deaths = 2; deaths <= 3; deaths++)
            {
                Round(1, player);
                for (int i = 0; i < deaths; i++)
                {
                    // The killer is moved away so that the revived hole is not eaten again.
                    EatPlayer().transform.position = new Vector3(90, 0, 90);
                    // 5.1 s covers each return to play before the next death.
                    EngineLoop.Run(5.1f);
                }
                Panel<UiPlayMediator>().EndGame(null);
                BackToMenu(player);
                Assert.Equal(deaths > 2, Shown<UiHoleAdsPanel>() != null);
            }
            // The offer's video turns the bonus on and shows its tip.
            Assert.Equal("", player.Do("click Btn_Pay"));
            Assert.True(CommonData.awardAdd);
            Assert.NotNull(ConsolePlayer.FindActive<Transform>("Obj_tipsAward"));

            for (int round = 1; round <= 4; round++)
            {
                Round(1, player);
                player.Do("wait 121");
                ConfigRow row = ConfigMgr.ClassicReward[U.LastRank.ToString()];
                // The bonus applies to the next three rounds; the fourth pays the plain config
                // amount.
                Assert.Equal(Reward(row, 2, round <= 3 ? 1.5f : 1f), Results().CurGlod);
                BackToMenu(player);
                // The flag is still on after rounds 1 and 2 and off from round 3.
                Assert.Equal(round < 3, CommonData.awardAdd);
            }
            // The menu's own power-up button: the same video, the same bonus.
            Assert.Equal("", player.Do("click Btn_AwardAddTips"));
            Assert.True(CommonData.awardAdd);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}

/*
 * Runs the game's classes inside a started game. Each test first resets the world through
 * GameHarness.Start and steps the engine loop once. It then reads config tables from ConfigMgr,
 * edits the HoleDataMgr profile, or starts a round by dispatching the GameStart event and drives
 * it with EngineLoop.Step and Run. Round state is checked through PlayerPool, which holds the
 * player's hole and the computer holes, and through events gathered by Listen. Buildings are built
 * by hand, with a collider, a kinematic body and a BaseBuilding component, so the hole has
 * something to swallow.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BlackHole;
using HedgehogTeam.EasyTouch;
using SoulEngine;
using UnityEngine;
using Object = UnityEngine.Object;
using XXEngine;
using Xunit;
using static Tests.GameHarness;

namespace Tests
{
    /// <summary>
    /// The game's own classes through the started game: config tables, the saved profile and its
    /// unlock rules, and a round's holes.
    /// </summary>
    public class GameClassTests
    {
        /// <summary>
        /// Starts the game in a reset world on the given save folder, or a new temporary one when
        /// null. It then steps one frame, so whatever the game does in its first frame has happened
        /// before the test reads any state.
        /// </summary>
        private static void Boot(string dataDir = null)
        {
            GameHarness.Start(dataDir);
            EngineLoop.Step();
        }

        /// <summary>
        /// A round as the loading screen starts it (the "GameStart" event) in that mode.
        /// </summary>
        private static void StartRound(int mode)
        {
            Boot();
            // The mode is set before the event is sent, so the round is built in that mode.
            CommonData.SetGameMode(mode);
            EventControl.Dispatch<int>(new object(), "GameStart", 2);
            // One step lets the round set up its holes before the test reads PlayerPool.
            EngineLoop.Step();
        }

        /// <summary>
        /// Builds an obstacle on the given base position, with tag "building" and layer 8 set
        /// before the components are added. The kinematic rigidbody keeps physics from moving it.
        /// </summary>
        private static BaseBuilding MakeBuilding(string name, Vector3 size, Vector3 position)
        {
            var go = new GameObject(name);
            go.tag = "building";
            go.layer = 8;
            go.transform.position = position;
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            // The centre is raised by half the height so the box stands on the position. For
            // example, size (1,2,1) gives centre y 1, so the box spans y 0 to 2.
            box.center = new Vector3(0, size.y / 2, 0);
            go.AddComponent<Rigidbody>().isKinematic = true;
            return go.AddComponent<BaseBuilding>();
        }

        /// <summary>
        /// ConfigRow keeps the key in column 0 and the CSV fields from column 1 on, so row[i]
        /// equals raw[key][i-1]. For example, item.Value[2] must match raw field 1.
        /// </summary>
        [Fact]
        public void ConfigRows_ReadByIndex_AsArray_AndByName()
        {
            Boot();
            var raw = CSVHelper.Read("Config/SkinConfig");
            Assert.Equal(raw.Count, ConfigMgr.SkinConfig.Count);
            foreach (var item in ConfigMgr.SkinConfig)
            {
                string[] row = item.Value;
                Assert.Equal(item.Key, row[0]);
                Assert.Equal(item.Key, item.Value.ID);
                // With the id column skipped, the row must equal CSVHelper's raw fields for that
                // key.
                Assert.Equal(raw[item.Key], row.Skip(1).ToArray());
                Assert.Equal(raw[item.Key][1], item.Value[2]);
            }

            ConfigRow city = ConfigMgr.ScenesConfig["0"];
            Assert.Equal("City", city.WH_SceneName);
            Assert.Equal(city[1], city.WH_SceneName);
            Assert.True(int.TryParse(city.WH_ScenePrice, out _));
            ConfigRow level = ConfigMgr.UserLevelConfig["1"];
            Assert.Equal(level[1], level.LT_Exp);
            Assert.Equal(level[2], level.LT_Icon);
            // The enum value SkinConfig.ic, used as an index, must reach the same cell as column
            // 7.
            Assert.Equal(ConfigMgr.SkinConfig["0"][7], ConfigMgr.SkinConfig["0"][(int)BlackHole.SkinConfig.ic]);

            // A copy: changing the array leaves the table alone.
            string[] copy = ConfigMgr.ScenesConfig["0"];
            copy[1] = "x";
            Assert.Equal("City", ConfigMgr.ScenesConfig["0"][1]);

            foreach (string table in new[] { "ScoreConfig", "HoleLevelConfig", "ClassicReward", "SurvivalReward", "PersonReward" })
            {
                // Each other table is reached by reflection through a public static field of the
                // same name, and must hold one row per CSV row.
                Assert.Equal(CSVHelper.Read("Config/" + table).Count, ((Dictionary<string, ConfigRow>)typeof(ConfigMgr).GetField(table).GetValue(null)).Count);
            }
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Profile_Rules_ForSkinsMapsScoresAndProgress()
        {
            Boot();
            UserData data = HoleDataMgr.UserData;
            // A fresh profile starts at level 1 in mode 1 with one login counted and an empty
            // timesNdwu. City 0 is owned from the start and city 3 is not.
            Assert.Equal(1, data.Level);
            Assert.Equal(1, data.GameModel);
            Assert.Equal(1, data.LoignCount);
            Assert.Equal(string.Empty, data.timesNdwu);
            Assert.True(data.IsBuyCity(0));
            Assert.False(data.IsBuyCity(3));
            Assert.True(data.IsGetSkin(data.CurSkin));

            // Skin ids are the table keys parsed as ints, and the min and max helpers must agree
            // with them.
            var ids = ConfigMgr.SkinConfig.Keys.Select(int.Parse).ToList();
            Assert.Equal(ids.Min(), data.MinSkinId());
            Assert.Equal(ids.Max(), data.MaxSkinId());

            // Adding the same skin twice leaves one entry. Removing it with false makes IsGetSkin
            // false.
            data.UpdateSkin(5, true);
            data.UpdateSkin(5, true);
            Assert.Equal(1, data.SkinList.Count(id => id == 5));
            data.UpdateSkin(5, false);
            Assert.False(data.IsGetSkin(5));

            data.AddCity(3, false, false);
            Assert.True(data.IsBuyCity(3));

            // The stored best is kept per mode and only replaced by a higher score: 120 then 80
            // leaves 120. A mode never scored reads 0.
            data.SetMaxScore(120, 2);
            data.SetMaxScore(80, 2);
            Assert.Equal(120, data.GetMaxScore(2));
            Assert.Equal(0, data.GetMaxScore(4));

            // SetMaxProgress takes no map argument and records under CurMapId. So map 3 keeps 40.5
            // over 12, and map 0 stays at 0.
            data.CurMapId = 3;
            data.SetMaxProgress(40.5f);
            data.SetMaxProgress(12f);
            Assert.Equal(40.5f, data.GetMaxProgress(3));
            Assert.Equal(0f, data.GetMaxProgress(0));
        }

        [Fact]
        public void MapAndSkinUnlocks_AreGrantedAndAnnouncedOnce()
        {
            Boot();
            UserData data = HoleDataMgr.UserData;
            var maps = Listen<int>("Map_Unlock");
            var skins = Listen<int>("Skin_Unlock");

            // With no rounds played, no map unlocks.
            Assert.False(HoleDataMgr.UnLockMap());
            // Column 12 of scene 2 is used as its round target. Reaching it unlocks map 2 once:
            // the call returns true, Map_Unlock is sent with 2 and the city is owned. A second
            // call returns false and sends nothing.
            data.PlayGameCount = int.Parse(ConfigMgr.ScenesConfig["2"][12]);
            Assert.True(HoleDataMgr.UnLockMap());
            Assert.False(HoleDataMgr.UnLockMap());
            Assert.Equal(new[] { 2 }, maps);
            Assert.True(data.IsBuyCity(2));

            // Skin 13 becomes unlockable once EateCarMaxCount reaches column 8 of its row.
            // IsUnlock(0) is also false at start.
            Assert.False(HoleDataMgr.IsUnlock(13));
            Assert.False(HoleDataMgr.IsUnlock(0));
            data.EateCarMaxCount = int.Parse(ConfigMgr.SkinConfig["13"][8]);
            Assert.True(HoleDataMgr.IsUnlock(13));
            int unlocked = data.UnlockSkinCount;
            // Called twice, the notice grants skin 13 only once: one Skin_Unlock event, and
            // UnlockSkinCount goes up by one.
            HoleDataMgr.UnLockNewSkinAndNotice();
            HoleDataMgr.UnLockNewSkinAndNotice();
            Assert.Equal(new[] { 13 }, skins);
            Assert.True(data.IsGetSkin(13));
            Assert.Equal(unlocked + 1, data.UnlockSkinCount);

            // SetEateMaxCount keeps the larger kill count, so 40 then 3 leaves KillMaxCount at 40.
            var info = new GameObject("info").AddComponent<BasePlayerInfo>();
            info.KillCount = 40;
            HoleDataMgr.SetEateMaxCount(info);
            info.KillCount = 3;
            HoleDataMgr.SetEateMaxCount(info);
            Assert.Equal(40, data.KillMaxCount);
        }

        [Fact]
        public void SavedData_SurvivesAReload_AndANewDayRenewsTheQuotas()
        {
            // A named folder lets each later Boot read what the one before it saved.
            string dir = GameHarness.NewDataDir();
            Boot(dir);
            UserData data = HoleDataMgr.UserData;
            data.CurCoin = 1234;
            data.SetMaxScore(77, 3);
            data.UpdateSkin(7, true);
            data.setting.Music = 0;
            data.challengeFreeCount = data.personalFreeCount = 1;
            data.challengeAdsCount = 2;
            data.personalAdsCount = 3;
            data.watchChallengeAds = true;
            // A last login dated yesterday makes the reload count as a new day.
            data.LastLoginDay = System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            // Record writes the profile before the next Boot resets the world.
            SceneMgr.Instance.Record();

            Boot(dir);
            data = HoleDataMgr.UserData;
            Assert.Equal(1234, data.CurCoin);
            Assert.Equal(77, data.GetMaxScore(3));
            Assert.True(data.IsGetSkin(7));
            Assert.Equal(0, data.setting.Music);
            // The new day counts a second login and zeroes the four quotas and the ad flag, while
            // coins, scores, skins and settings are kept.
            Assert.Equal(2, data.LoignCount);
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { data.challengeFreeCount, data.challengeAdsCount, data.personalFreeCount, data.personalAdsCount });
            Assert.False(data.watchChallengeAds);

            // The same day again: nothing is counted or renewed.
            data.challengeAdsCount = 1;
            // The change is saved so the same-day reload can show it. U reads HoleDataMgr.UserData
            // afresh, unlike the data variable, which still points at the old profile.
            HoleDataMgr.Save();
            Boot(dir);
            Assert.Equal(2, U.LoignCount);
            Assert.Equal(1, U.challengeAdsCount);
        }

        [Fact]
        public void Round_HoleSwallowsWhatFits_ScoresIt_AndMovesByTheJoystick()
        {
            // In mode 3 the round holds only the player's hole, which is SceneMgr's player, sits
            // on the "player" layer and carries the profile's user name.
            StartRound(3);
            BlackHole.Player player = PlayerPool.Player;
            Assert.NotNull(player);
            Assert.Same(player, SceneMgr.Instance.Player);
            Assert.Single(PlayerPool.GetPlayers());
            Assert.Equal(LayerMask.NameToLayer("player"), player.gameObject.layer);
            Assert.Equal(HoleDataMgr.UserData.UserName, player.PlayerName);

            // With the axis at zero, 3.1 seconds of frames leave the hole at the origin.
            EngineLoop.Run(3.1f);
            Assert.Equal(Vector3.zero, player.transform.position);
            // The small building at the hole's centre fits and is swallowed. Its score is column 3
            // of the ScoreConfig row keyed by the number before the underscore in its name. The
            // big one, one unit off, stays active and kinematic.
            BaseBuilding small = MakeBuilding("1005_small", new Vector3(1, 2, 1), Vector3.zero);
            BaseBuilding big = MakeBuilding("6001_big", new Vector3(12, 25, 12), new Vector3(1, 0, 0));
            EngineLoop.Run(2f);
            Assert.False(small.gameObject.activeSelf);
            Assert.Equal(int.Parse(ConfigMgr.ScoreConfig["1005"][3]), player.Score);
            Assert.True(big.gameObject.activeSelf);
            Assert.True(big.GetComponent<Rigidbody>().isKinematic);

            // A full right axis for one second should move the hole about MoveSpeed units along x,
            // within 10%.
            Joystick.Axis = new Vector2(1, 0);
            EngineLoop.Run(1f);
            Assert.InRange(player.transform.position.x, player.MoveSpeed * 0.9f, player.MoveSpeed * 1.1f);
            // With IsPause set, half a second of frames leaves x unchanged.
            CommonData.IsPause = true;
            float x = player.transform.position.x;
            EngineLoop.Run(0.5f);
            Assert.Equal(x, player.transform.position.x);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Round_LevelUpGrowsTheRadius_AndSendsHoleUp_AKillsRewardCountsToo()
        {
            StartRound(1);
            BlackHole.Player player = PlayerPool.Player;
            var ups = Listen<int>("HoleUp");
            // Adding exactly UpLevelExp raises the hole to level 2. Its radius becomes column 2 of
            // HoleLevelConfig row 2, and HoleUp is sent with 2.
            int radius = player.HoleRadius;
            player.AddScore(player.UpLevelExp);
            Assert.Equal(2, player.HoleLevel);
            Assert.Equal(int.Parse(ConfigMgr.HoleLevelConfig["2"][2]), player.HoleRadius);
            Assert.True(player.HoleRadius > radius);
            Assert.Equal(new[] { 2 }, ups);
            // After half a second the scale has caught up with the radius, to three decimals.
            EngineLoop.Run(0.5f);
            Assert.Equal(player.HoleRadius, player.transform.localScale.x, 3);

            // A level 1 hole eaten pays 10, past the next threshold.
            player.AddScore(player.UpLevelExp - 1 - player.Score);
            BasePlayer robot = PlayerPool.GetPlayers().First(h => h != player);
            // One step with the robot on the player's spot lets the level 2 hole eat it.
            robot.transform.position = player.transform.position;
            EngineLoop.Step();
            Assert.True(robot.IsDead);
            Assert.Equal(3, player.HoleLevel);
            Assert.Equal(new[] { 2, 3 }, ups);
        }

        [Fact]
        public void Round_SevenHolesOnTheirOwnLayers_RankedByScore()
        {
            // Mode 2 fills the round with seven holes, each on its own layer with its own name,
            // all at level 1. GetOtherPlayerCount reports 7 here too.
            StartRound(2);
            List<BasePlayer> holes = PlayerPool.GetPlayers();
            Assert.Equal(7, holes.Count);
            Assert.Equal(7, holes.Select(h => h.gameObject.layer).Distinct().Count());
            Assert.Equal(7, holes.Select(h => h.PlayerName).Distinct().Count());
            Assert.All(holes, h => Assert.Equal(1, h.HoleLevel));
            Assert.Equal(7, PlayerPool.GetOtherPlayerCount());

            BlackHole.Player player = PlayerPool.Player;
            BasePlayer first = holes[3], second = holes[5];
            first.Score = 70;
            second.Score = 50;
            player.Score = 30;
            // GetPlayers returns the holes sorted by score, highest first. Scores 70, 50 and 30
            // therefore put the player third, and GetPlayerRank returns that 1-based place.
            holes = PlayerPool.GetPlayers();
            Assert.Same(first, holes[0]);
            Assert.Same(second, holes[1]);
            Assert.Same(player, holes[2]);
            Assert.Equal(3, PlayerPool.GetPlayerRank());
            Assert.True(PlayerPool.IsPlayer(player));
            Assert.False(PlayerPool.IsPlayer(first));
            // GetPlayer finds a hole by its layer.
            Assert.Same(second, PlayerPool.GetPlayer(second.gameObject.layer));

            // Survival: an eaten hole is out for good.
            second.IsKilled(first);
            // Killing one hole drops the other count from 7 to 6 and removes it from GetPlayers.
            Assert.Equal(6, PlayerPool.GetOtherPlayerCount());
            Assert.DoesNotContain(second, PlayerPool.GetPlayers());

            // The player's hole, eaten in its own turn by the first of two bigger holes on it, is paid for once.
            BasePlayer big = holes[3], bigger = holes[4];
            // The holes list here is the one sorted before the kill. SetHole raises big to level 3
            // and bigger to level 5.
            big.SetHole(3);
            bigger.SetHole(5);
            big.transform.position = bigger.transform.position = player.transform.position;
            // After one step, the two scores together must rise by exactly 10 + 20, with both the
            // player and big dead.
            int paid = big.Score + bigger.Score;
            EngineLoop.Step();
            Assert.True(player.IsDead && big.IsDead);
            Assert.Equal(paid + 10 + 20, big.Score + bigger.Score);

            // The computer holes head for food once the round runs.
            Vector3 start = first.transform.position;
            // Four seconds of frames must move the first computer hole from where it stood.
            EngineLoop.Run(4f);
            Assert.NotEqual(start, first.transform.position);
        }
    }
}

using System;
using System.IO;
using SoulEngine;
using UnityEngine;
using XXEngine;

namespace BlackHole
{
    /// <summary>
    /// The saved profile: UserData kept as JSON in XXEngine.LocalDataMgr, plus the rules that unlock
    /// maps and achievement skins.
    /// </summary>
    public static class HoleDataMgr
    {
        public static UserData UserData = new UserData();

        /// <summary>
        /// The achievement skins: ids 8 to 16, won by what UiSkinTipsPanel shows as their progress; the
        /// count each needs is SkinConfig column 8.
        /// </summary>
        private const int FirstAchievementSkin = 8;
        private const int LastAchievementSkin = 16;

        private static readonly object Sender = new object();

        /// <summary>
        /// Reads the profile from LocalDataMgr (defaults when there is none), counts the login day and
        /// renews the daily quotas on a new day; LocalDataMgr then writes it with its own saves.
        /// </summary>
        public static void Load()
        {
            LocalDataMgr.Instance.Init();
            UserData = string.IsNullOrEmpty(LocalDataMgr.JsonData) ? new UserData() : JsonUtility.FromJson<UserData>(LocalDataMgr.JsonData);
            if (UserData.setting == null)
            {
                UserData.setting = new Setting();
            }
            if (!UserData.IsBuyCity(0))
            {
                UserData.CityList.Insert(0, 0);
            }
            UserData.UpdateSkin(UserData.CurSkin, true);

            CountLoginDay(DateTime.Now);
            LocalDataMgr.UpdateAction = () => LocalDataMgr.JsonData = JsonUtility.ToJson(UserData);
            Save();
        }

        /// <summary>
        /// Once a day: the consecutive-day count grows when yesterday was the last start and starts
        /// again at 1 otherwise, and the free and ad rounds of modes 2 and 3 come back.
        /// </summary>
        private static void CountLoginDay(DateTime now)
        {
            string today = now.ToString("yyyy-MM-dd");
            if (UserData.LastLoginDay == today)
            {
                return;
            }
            UserData.LoignCount = UserData.LastLoginDay == now.AddDays(-1).ToString("yyyy-MM-dd") ? UserData.LoignCount + 1 : 1;
            UserData.LastLoginDay = today;

            UserData.challengeFreeCount = 0;
            UserData.challengeAdsCount = 0;
            UserData.watchChallengeAds = false;
            UserData.personalFreeCount = 0;
            UserData.personalAdsCount = 0;
            UserData.watchPersonalAds = false;
        }

        /// <summary>
        /// Writes the profile to LocalDataMgr's file now.
        /// </summary>
        public static void Save()
        {
            LocalDataMgr.JsonData = JsonUtility.ToJson(UserData);
            File.WriteAllText(LocalDataMgr.Instance.DataPath, LocalDataMgr.JsonData);
        }

        /// <summary>
        /// Adds and announces every locked map whose counter reached its target (ScenesConfig column
        /// 12); true if one was added.
        /// </summary>
        public static bool UnLockMap()
        {
            bool unlocked = false;
            foreach (var item in ConfigMgr.ScenesConfig)
            {
                int mapId = int.Parse(item.Key);
                if (UserData.IsBuyCity(mapId) || MapCounter(mapId) < int.Parse(item.Value[12]))
                {
                    continue;
                }
                UserData.AddCity(mapId, true, true);
                unlocked = true;
            }
            return unlocked;
        }

        /// <summary>
        /// What counts toward a map's unlock, as UiMapsPanel (the map panel the menu opens) shows
        /// it.
        /// </summary>
        private static int MapCounter(int mapId)
        {
            switch (mapId)
            {
                case 1: return UserData.LoignCount;
                case 2: return UserData.PlayGameCount;
                case 3: return UserData.UnlockSkinCount;
                case 4: return UserData.FirstClaModel;
                case 5: return UserData.FinishSingleModel;
                default: return 0;
            }
        }

        /// <summary>
        /// Grants every achievement skin whose condition is met and not owned yet, and announces it
        /// ("Skin_Unlock"). The player's counts of the running round are taken in first, so a kill
        /// counts at once.
        /// </summary>
        public static void UnLockNewSkinAndNotice()
        {
            if (PlayerPool.Player != null && PlayerPool.Player.BaseInfo != null)
            {
                SetEateMaxCount(PlayerPool.Player.BaseInfo);
            }
            for (int skinId = FirstAchievementSkin; skinId <= LastAchievementSkin; skinId++)
            {
                if (UserData.IsGetSkin(skinId) || !IsUnlock(skinId))
                {
                    continue;
                }
                UserData.UpdateSkin(skinId, true);
                UserData.UnlockSkinCount++;
                Save();
                EventControl.Dispatch<int>(Sender, "Skin_Unlock", skinId);
            }
        }

        /// <summary>
        /// True when the skin's achievement condition is met (owned or not); false for skins that
        /// are not won by achievement.
        /// </summary>
        public static bool IsUnlock(int skinId)
        {
            string key = skinId.ToString();
            if (skinId < FirstAchievementSkin || skinId > LastAchievementSkin || !ConfigMgr.SkinConfig.ContainsKey(key))
            {
                return false;
            }
            return SkinProgress(skinId) >= int.Parse(ConfigMgr.SkinConfig[key][8]);
        }

        /// <summary>
        /// 8 login days, 9 and 10 account level, 11 shares, 12 to 15 most buildings, cars, people and
        /// police eaten in a round, 16 most holes eaten in a round.
        /// </summary>
        private static int SkinProgress(int skinId)
        {
            switch (skinId)
            {
                case 8: return UserData.LoignCount;
                case 9:
                case 10: return UserData.Level;
                case 11: return UserData.shareCount;
                case 12: return UserData.EateLouMaxCount;
                case 13: return UserData.EateCarMaxCount;
                case 14: return UserData.EatePeopleMaxCount;
                case 15: return UserData.EatePoliceMaxCount;
                default: return UserData.KillMaxCount;
            }
        }

        /// <summary>
        /// Keeps the best eat and kill counts of one round.
        /// </summary>
        public static void SetEateMaxCount(BasePlayerInfo info)
        {
            UserData.EateLouMaxCount = Math.Max(UserData.EateLouMaxCount, info.LouCount);
            UserData.EateCarMaxCount = Math.Max(UserData.EateCarMaxCount, info.CarCount);
            UserData.EatePeopleMaxCount = Math.Max(UserData.EatePeopleMaxCount, info.PeopleCount);
            UserData.EatePoliceMaxCount = Math.Max(UserData.EatePoliceMaxCount, info.PoliceCount);
            UserData.KillMaxCount = Math.Max(UserData.KillMaxCount, info.KillCount);
        }
    }
}

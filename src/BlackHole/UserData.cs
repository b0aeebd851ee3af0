using System;
using System.Collections.Generic;
using SoulEngine;

namespace BlackHole
{
    /// <summary>
    /// The saved profile (kept as JSON by HoleDataMgr).
    /// </summary>
    [Serializable]
    public class UserData
    {
        public string UserName = string.Empty;
        public int CurCoin;
        public int CurExp;
        public int Level = 1;
        public int CurMapId;
        public int CurSkin;
        public int GameModel = 1;
        public int PlayGameCount;
        /// <summary>Seconds spent in the menu, for the online rewards.</summary>
        public int TimerCount;
        /// <summary>Consecutive login days.</summary>
        public int LoignCount;
        /// <summary>The day of the last start, yyyy-MM-dd; a new day resets the daily quotas.</summary>
        public string LastLoginDay = string.Empty;
        public int UnlockSkinCount;
        public int FirstClaModel;
        public int FinishSingleModel;
        public int WinCount;
        public int LastRank;
        public int DoubleCoinAwardCount;
        public int GiftCoinCount;
        public int shareCount;
        public int tryMapId;
        public int buyCoin;
        public bool buyVip;
        public bool buySkin;

        public int awardStep;
        public bool awardStep1;
        public bool awardStep2;
        public bool awardStep3;
        public bool awardStep4;
        public bool awardStep5;
        public int awardCount;
        public int freeAwardCount;
        public int niudanCount;
        public int niudanCount_N;
        public int showResultAward;
        public string timesNdwu = string.Empty;
        public string lastOperate = string.Empty;

        // Best counts of one round, for the achievement skins.
        public int EateLouMaxCount;
        public int EateCarMaxCount;
        public int EatePeopleMaxCount;
        public int EatePoliceMaxCount;
        public int KillMaxCount;

        // Daily quotas of modes 2 and 3: one free round, then up to 3 rounds unlocked by ads.
        public int challengeFreeCount;
        public int challengeAdsCount;
        public bool watchChallengeAds;
        public int personalFreeCount;
        public int personalAdsCount;
        public bool watchPersonalAds;

        public Setting setting = new Setting();
        public List<int> SkinList = new List<int> { 0 };
        public List<int> CityList = new List<int> { 0 };
        /// <summary>Best score per map id.</summary>
        public List<int> MaxScoreList = new List<int>();
        /// <summary>Best progress (percent) per map id.</summary>
        public List<float> MaxProgressList = new List<float>();

        public bool IsGetSkin(int skinId)
        {
            return SkinList.Contains(skinId);
        }

        public void UpdateSkin(int skinId, bool owned)
        {
            if (owned && !SkinList.Contains(skinId))
            {
                SkinList.Add(skinId);
            }
            else if (!owned)
            {
                SkinList.Remove(skinId);
            }
        }

        /// <summary>
        /// The smallest skin id of the skin table.
        /// </summary>
        public int MinSkinId()
        {
            int min = int.MaxValue;
            foreach (var key in ConfigMgr.SkinConfig.Keys)
            {
                min = Math.Min(min, int.Parse(key));
            }
            return min == int.MaxValue ? CurSkin : min;
        }

        /// <summary>
        /// The largest skin id of the skin table.
        /// </summary>
        public int MaxSkinId()
        {
            int max = int.MinValue;
            foreach (var key in ConfigMgr.SkinConfig.Keys)
            {
                max = Math.Max(max, int.Parse(key));
            }
            return max == int.MinValue ? CurSkin : max;
        }

        public bool IsBuyCity(int mapId)
        {
            return CityList.Contains(mapId);
        }

        /// <summary>
        /// Adds an owned map; notice announces it ("Map_Unlock"), save writes the profile at once.
        /// </summary>
        public void AddCity(int mapId, bool notice, bool save)
        {
            if (CityList.Contains(mapId))
            {
                return;
            }
            CityList.Add(mapId);
            if (notice)
            {
                EventControl.Dispatch<int>(this, "Map_Unlock", mapId);
            }
            if (save)
            {
                HoleDataMgr.Save();
            }
        }

        public int GetMaxScore(int mapId)
        {
            return mapId >= 0 && mapId < MaxScoreList.Count ? MaxScoreList[mapId] : 0;
        }

        /// <summary>
        /// Keeps the higher of the saved and the given score.
        /// </summary>
        public void SetMaxScore(int score, int mapId)
        {
            while (MaxScoreList.Count <= mapId)
            {
                MaxScoreList.Add(0);
            }
            MaxScoreList[mapId] = Math.Max(MaxScoreList[mapId], score);
        }

        public float GetMaxProgress(int mapId)
        {
            return mapId >= 0 && mapId < MaxProgressList.Count ? MaxProgressList[mapId] : 0;
        }

        /// <summary>
        /// Keeps the higher progress of the current map.
        /// </summary>
        public void SetMaxProgress(float progress)
        {
            while (MaxProgressList.Count <= CurMapId)
            {
                MaxProgressList.Add(0);
            }
            MaxProgressList[CurMapId] = Math.Max(MaxProgressList[CurMapId], progress);
        }
    }

    [Serializable]
    public class Setting
    {
        public int Music = 1;
        public int Sound = 1;
        public int ShockOpen = 1;
        /// <summary>1 (light off) or 5: the quality level.</summary>
        public int GraphicLevel = 5;
    }
}

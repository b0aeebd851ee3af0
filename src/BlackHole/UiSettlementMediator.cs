/*
 * End-of-game results logic for the settlement panel. Awake caches the panel's labels and the
 * local player. ClassicRank lists up to seven players from PlayerPool's ordered list, SurvivalRank
 * uses PlayerPool.GetPlayerRank, and PersonRank derives a rank from the player's score against
 * BuildingPool.Sum. Each of these looks up base CurXing and CurGlod values in a ConfigMgr table
 * keyed by the rank as a string. SetData then applies the multipliers, adds the results to the
 * saved experience and coins, and writes the reward labels. The rank methods also update
 * persistent stats in HoleDataMgr.UserData, such as the win streak, last rank, best score or
 * progress and play counters, and they send analytics events.
 */
using System;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiSettlementMediator : UiMediator
    {

        private UiSettlementPanel _mUiSettlementPanel;

        public Text TitleLab;
        public Text RankLab;
        public Text XingLab;

        public Text GlodLab;
        public Text KilledLab;
        public Text ProgressLab;
        public Text RewardLab;
        public Slider ProgressSlider;

        public int CurGlod;
        private Player _mPlayer;
        public int CurXing;


        protected override void Awake()
        {
            base.Awake();
            // The panel's components and the local player are captured once here, so the rank
            // methods depend on Awake having run.
            _mUiSettlementPanel = (UiSettlementPanel) Panel;
            _mPlayer = PlayerPool.Player;

            //初始化
            TitleLab = (Text) _mUiSettlementPanel.UIComponents["Lab_Title"];
            RankLab = (Text) _mUiSettlementPanel.UIComponents["Lab_Rank"];
            XingLab = (Text) _mUiSettlementPanel.UIComponents["Lab_Xing"];
            GlodLab = (Text) _mUiSettlementPanel.UIComponents["Lab_Glod"];
            KilledLab = (Text) _mUiSettlementPanel.UIComponents["Lab_IsKilled"];
            ProgressLab = (Text) _mUiSettlementPanel.UIComponents["Lab_Progress"];
            RewardLab = (Text) _mUiSettlementPanel.UIComponents["Lab_Reward"];
            ProgressSlider = (Slider) _mUiSettlementPanel.UIComponents["Slider_Progress"];
        }

        /// <summary>
        /// 经典模式排名
        /// </summary>
        public void ClassicRank()
        {
            // Rows are children named "0" to "6" under Tr_ItemGrid, which is why the loop stops
            // after seven players.
            var itemGrid = transform.GetChildByName("Tr_ItemGrid");
            for (int i = 0; i < PlayerPool.GetPlayers().Count; i++)
            {
                if (i >= 7) break;
                //获取父节点
                var itemTr = itemGrid.Find(i + string.Empty);
                var player = PlayerPool.GetPlayers()[i];
                itemTr.GetTextByName("LabName").text = player.PlayerName;
                itemTr.GetTextByName("LabName").color = player.SkinColor;
                itemTr.GetTextByName("LabScore").text = player.Score + "分";
                itemTr.GetTextByName("LabScore").color = player.SkinColor;
                if (player.PlayerName == HoleDataMgr.UserData.UserName)
                {
                    // The title text id is 50001 plus the zero-based rank; for example, third
                    // place uses 50003.
                    TitleLab.text = MultiLanguageMgr.GetText(50001 + i);
                    HoleDataMgr.UserData.SetMaxScore(player.Score, HoleDataMgr.UserData.CurMapId);
                    // LastRank stores the one-based rank. First place extends the win streak and
                    // the first-place tally, and any lower place resets the streak to 0.
                    HoleDataMgr.UserData.LastRank = i+1;
                    //计算胜利场次
                    if (i > 0)
                        HoleDataMgr.UserData.WinCount = 0;
                    else
                    {
                        HoleDataMgr.UserData.WinCount += 1;
                        HoleDataMgr.UserData.FirstClaModel += 1;
                    }

                    // The reward row is keyed by the one-based rank as a string. Column 1 holds
                    // CurXing and column 2 holds CurGlod, both parsed as integers. Both must be
                    // set before SetData runs.
                    CurXing = int.Parse(ConfigMgr.ClassicReward[(i + 1) + ""][1]);

                    CurGlod = int.Parse(ConfigMgr.ClassicReward[(i + 1) + ""][2]);
                    SetData();

                    // Scores are grouped into buckets; for example, 850 sends score_800 and 99
                    // sends score_0.
                    if(player.Score >= 1000)
                    {
                        XXEngine.UnitySingleton<UMManager>.Instance.Event("score_1000");
                    }
                    else if (player.Score >= 900 && player.Score < 1000)
                    {
                        XXEngine.UnitySingleton<UMManager>.Instance.Event("score_900");
                    }
                    else if (player.Score >= 800 && player.Score < 900)
                    {
                        XXEngine.UnitySingleton<UMManager>.Instance.Event("score_800");
                    }
                    else if (player.Score >= 600 && player.Score < 800)
                    {
                        XXEngine.UnitySingleton<UMManager>.Instance.Event("score_600");
                    }
                    else if (player.Score >= 300 && player.Score < 600)
                    {
                        XXEngine.UnitySingleton<UMManager>.Instance.Event("score_300");
                    }
                    else if (player.Score >= 100 && player.Score < 300)
                    {
                        XXEngine.UnitySingleton<UMManager>.Instance.Event("score_100");
                    }
                    else
                    {
                        XXEngine.UnitySingleton<UMManager>.Instance.Event("score_0");
                    }
                }
            }
        }

        /// <summary>
        /// 挑战模式
        /// </summary>
        public void SurvivalRank()
        {

            int playerRank = PlayerPool.GetPlayerRank();


            RankLab.text = "排名：" + playerRank;
            // Any rank below first resets the win streak. The killer line is filled in only when
            // the player is dead; otherwise it is hidden.
            if (playerRank > 1)
            {
                HoleDataMgr.UserData.WinCount = 0;
                TitleLab.text = MultiLanguageMgr.GetText(51003);
                var killer = _mPlayer.AttackPlayer;
                if (_mPlayer.IsDead)
                {
                    // This assumes AttackPlayer is set whenever the player is dead, and HoleColor
                    // is inserted into the color tag as hex digits after trimming.
                    KilledLab.text = string.Format("{0}<color=#{1}><size=36>{2}</size></color>{3}",MultiLanguageMgr.GetText(20010), killer.HoleColor.Trim(), killer.PlayerName, MultiLanguageMgr.GetText(20011));
                }
                else
                {
                    KilledLab.gameObject.SetActive(false);
                }
            }
            else
            {
                HoleDataMgr.UserData.WinCount += 1;
                TitleLab.text = MultiLanguageMgr.GetText(51004);
                KilledLab.gameObject.SetActive(false);
            }

            var rankKey = playerRank + "";
            // If the rank has no row in SurvivalReward, SetData is not called, so no experience or
            // coins are granted.
            if (ConfigMgr.SurvivalReward.ContainsKey(rankKey))
            {
                // The base values are scaled by 1.5 with truncation before SetData's multipliers;
                // for example, 7 becomes 10.
                CurXing = (int)(1.5f * (int.Parse(ConfigMgr.SurvivalReward[rankKey][1])));

                CurGlod = (int)(1.5f * (int.Parse(ConfigMgr.SurvivalReward[rankKey][2])));
                SetData();
            }

            HoleDataMgr.UserData.LastRank = playerRank;
            // A non-positive challengeFreeCount is raised by one. Otherwise the play is counted in
            // challengeAdsCount.
            if (HoleDataMgr.UserData.challengeFreeCount <= 0)
            {
                HoleDataMgr.UserData.challengeFreeCount += 1;
            }
            else
            {
                HoleDataMgr.UserData.challengeAdsCount += 1;
            }
        }

        /// <summary>
        /// 自由模式
        /// </summary>
        public void PersonRank()
        {

            // This is the same ratio the HUD shows: score divided by BuildingPool.Sum.
            var progress = _mPlayer.Score * 1f / BuildingPool.Sum;
            if (progress >= 0.95f)
            {
                HoleDataMgr.UserData.FinishSingleModel += 1;
            }
            ProgressSlider.value = progress;

            ProgressLab.text = (Math.Floor(progress * 10000) / 100) + "%";


            // Saved as a percentage truncated to two decimals; for example, 0.8123 is stored as
            // 81.23.
            HoleDataMgr.UserData.SetMaxProgress((float) Math.Floor(progress * 10000) / 100);

            int personRank = 1;
            //计算进度
            float CountProgress = 0;
            // personRank counts how many of the thresholds 0.2, 0.5, 0.7, 0.8, 0.9, 0.95 and 1 the
            // progress reaches, with a minimum of 1. For example, 0.75 reaches 0.2, 0.5 and 0.7,
            // giving rank 3, while 0.1 reaches none and stays at 1.
            for (int i = 0; i < 7; i++)
            {
                if (i == 0) CountProgress = 0.2f;
                if (i == 1) CountProgress = 0.5f;
                if (i == 2) CountProgress = 0.7f;
                if (i == 3) CountProgress = 0.8f;
                if (i == 4) CountProgress = 0.9f;
                if (i == 5) CountProgress = 0.95f;
                if (i == 6) CountProgress = 1f;
                if (progress < CountProgress)
                {
                    break;
                }

                personRank = i + 1;
            }

            // Progress is grouped into buckets; for example, 0.95 sends single_90 and 0.25 sends
            // single_0.
            if (progress >= 1)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("single_100");
            }
            else if (progress >= 0.9 && progress < 1)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("single_90");
            }
            else if (progress >= 0.7 && progress < 0.9)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("single_70");
            }
            else if (progress >= 0.5 && progress < 0.7)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("single_50");
            }
            else if (progress >= 0.3 && progress < 0.5)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("single_30");
            }
            else
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("single_0");
            }
            Log.Info("personRank: " + personRank);
            // personRank is between 1 and 7 here, so PersonReward needs rows "1" to "7".
            CurXing = (int) (1.5f * (int.Parse(ConfigMgr.PersonReward[personRank + ""][1])));

            CurGlod = (int) (1.5f * (int.Parse(ConfigMgr.PersonReward[personRank + ""][2])));
            // This label is written before SetData applies its multipliers, so it shows the coin
            // value before those multipliers.
            RewardLab.text = "+" + CurGlod;
            SetData();

            // A non-positive personalFreeCount is raised by one. Otherwise the play is counted in
            // personalAdsCount.
            if (HoleDataMgr.UserData.personalFreeCount <= 0)
            {
                HoleDataMgr.UserData.personalFreeCount += 1;
            }
            else
            {
                HoleDataMgr.UserData.personalAdsCount += 1;
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        private void SetData()
        {
            // Multipliers apply in order, with truncation at each step. First comes the skin
            // bonus: 23 or 25 boosts CurGlod and 24 boosts CurXing, using the trial skin if one is
            // active. Then comes awardAdd, then VIP. Example: CurGlod of 100 with skin 23,
            // awardAdd and VIP becomes 150, then 225, then 337.
            int skinId = HoleDataMgr.UserData.CurSkin;
            if (CommonData.IsTryUsingSkin) skinId = CommonData.tryUsingSkinId;
            if (skinId == 23 || skinId == 25)
            {
                CurGlod = (int) (1.5f * CurGlod);
            }
            else if (skinId == 24)
            {
                CurXing = (int) (1.5f * CurXing);
            }

            float rewardAdd = 1;
            if (CommonData.awardAdd)
            {
                rewardAdd = 1.5f;
            }
            
            CurXing = (int)(CurXing * rewardAdd);
            CurGlod = (int)(CurGlod * rewardAdd);
            
            
            if (HoleDataMgr.UserData.buyVip)
            {
                CurXing = (int) (CurXing * 1.5);
                CurGlod = (int) (CurGlod * 1.5);
            }

            // The final values are added to the saved experience and coins, and the labels show
            // them followed by localized suffixes.
            HoleDataMgr.UserData.CurExp += CurXing;
            HoleDataMgr.UserData.CurCoin += CurGlod;
            XingLab.text = $"+{CurXing}{MultiLanguageMgr.GetText(51001)}";
            GlodLab.text = $"+{CurGlod}{MultiLanguageMgr.GetText(51002)}";
        }
    }
}

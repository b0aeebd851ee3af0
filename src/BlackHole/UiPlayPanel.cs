/*
 * In-game HUD for the three game modes, chosen by CommonData.GameMode. Awake opens the start child
 * panel, looks up widgets in UIComponents, hides the top anchors and attaches a UiPlayMediator
 * that child panels reach through the Mediator field. Start picks the layout: modes 1 and 2 hide
 * the progress bar, while mode 3 shows it with the stored best progress and hides the leaderboard
 * and the kill count. Each frame, Update either refreshes the mode 3 progress from the player's
 * score against BuildingPool.Sum, or rebuilds the leaderboard from PlayerPool's ordered player
 * list. In mode 2 the leaderboard refresh can also end the game.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;
using XXEngine;
using Random = UnityEngine.Random;
//游戏进行的界面
namespace BlackHole
{
    public class UiPlayPanel : UiPanel
    {
        /// <summary>
        /// Added in Awake. UiResurrectPanel casts its parent to this class and uses this field to
        /// count ad resurrections.
        /// </summary>
        public UiPlayMediator Mediator;

        //提示Text
        public Text LabDownTime;
        public Text LabKillPlayer;
        public Text LabKillPlayerTips;
        public Text LabRestTimeTips;
        public Transform TrPlayers;
        public Transform Tr_KillCount;
        public Transform TrHoleUp;
        public Transform TrKillPlayerTips;
        public Transform TrRestTimeTips;
        public GameObject ObjResurrection;
        public GameObject TopLeft;
        public GameObject TopRight;

        public GameObject Obj_Progress;
        public Slider Slider_Progress;
        public Text Lab_MaxScore;
        public Text Lab_Progress;


        protected override void Awake()
        {
            base.Awake();
            NewChildPanel<UiPlayGameStartPanel>("UI/UiPlay/UiPlayGameStartPanel").Show();
            LabRestTimeTips = (Text) UIComponents["Lab_RestTimeTips"];
            LabKillPlayerTips = (Text) UIComponents["Lab_KillPlayerTips"];
            LabKillPlayer = (Text) UIComponents["Lab_KillCount"];
            LabDownTime = (Text) UIComponents["Lab_DownTime"];
            TrPlayers = (Transform) UIComponents["Tr_Players"];
            Tr_KillCount = (Transform) UIComponents["Tr_KillCount"];
            TrHoleUp = (Transform) UIComponents["Tr_HoleUp"];
            TrKillPlayerTips = (Transform) UIComponents["Tr_KillPlayerTips"];
            TrRestTimeTips = (Transform) UIComponents["Tr_RestTimeTips"];
            ObjResurrection = (GameObject) UIComponents["Obj_Resurrection"];
            TopLeft = (GameObject) UIComponents["Obj_Anchor_LeftUp"];
            TopRight = (GameObject) UIComponents["Obj_Anchor_RightUp"];
            // The top-left and top-right anchors stay hidden until ActivePlayerPanel(true) is
            // called.
            ActivePlayerPanel(false);

            Obj_Progress = (GameObject) UIComponents["Obj_Progress"];
            Slider_Progress = (Slider) UIComponents["Slider_Progress"];
            Lab_MaxScore = (Text) UIComponents["Lab_MaxScore"];
            Lab_Progress = (Text) UIComponents["Lab_Progress"];

            Mediator = gameObject.AddComponent<UiPlayMediator>();
            TrRestTimeTips.gameObject.SetActive(true);
            // The rest-time tip container is made active with all of its children hidden, so a
            // single tip can be shown later without re-enabling the parent.
            TrRestTimeTips.HideAllChild();

            SoundManager.SoundVolume(0.9f);
        }


        protected override void Start()
        {
            base.Start();
            // Modes 1 and 2 use only the leaderboard. Mode 3 swaps it for the progress bar.
            if (CommonData.GameMode == 1 || CommonData.GameMode == 2) Obj_Progress.SetActive(false);
            if (CommonData.GameMode == 3)
            {
                string hightest = MultiLanguageMgr.GetText(10008);
                // Shows the saved best progress for the current map as a percentage after the
                // localized label.
                Lab_MaxScore.text = string.Format(hightest + "：{0}%", HoleDataMgr.UserData.GetMaxProgress(HoleDataMgr.UserData.CurMapId));
                TrPlayers.gameObject.SetActive(false);
                Tr_KillCount.gameObject.SetActive(false);
                Obj_Progress.SetActive(true);
            }
        }

        public override void Show()
        {
            base.Show();
            HoleDataMgr.UserData.lastOperate = "last_playing";
            // The full-screen video ad plays only when more than two games have been played and
            // the user has not bought VIP.
            if (HoleDataMgr.UserData.PlayGameCount > 2 && !HoleDataMgr.UserData.buyVip)
                XXEngine.UnitySingleton<AdManager>.Instance.ShowAd("FullScreenVideo");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void Update()
        {
            base.Update();
            if (CommonData.GameMode == 3)
            {
                // Progress is score over total building value. With score 450 and Sum 600,
                // progress is 0.75.
                var progress = SoulEngine.UnitySingleton<SceneMgr>.Instance.Player.Score * 1f / BuildingPool.Sum;
                // When the score reaches or passes the building total, Sum is raised to the score,
                // so later frames read exactly 100%. This frame still uses the uncapped ratio; for
                // example, 620/600 shows 103.33%.
                if (progress >= 1)
                {
                    BuildingPool.Sum = SoulEngine.UnitySingleton<SceneMgr>.Instance.Player.Score;
                }

                Slider_Progress.value = progress;
                // This truncates to two decimals. For example, 0.75678 gives floor(7567.8) = 7567,
                // which displays as 75.67%.
                Lab_Progress.text = (System.Math.Floor(progress * 10000) / 100) + "%";
            }
            else
            {
                UpdatePlayerScore(PlayerPool.GetPlayers());
            }
        }

        public void ActivePlayerPanel(bool state)
        {
            TopLeft.SetActive(state);
            TopRight.SetActive(state);
        }

        /// <summary>
        /// 更行排行榜数据
        /// </summary>
        /// <param name="list"></param>
        public void UpdatePlayerScore(List<BasePlayer> list)
        {
            if (CommonData.GameMode == 2)
            {
                // The mode 2 counter shows GetOtherPlayerCount() minus one. When that reaches
                // zero, the mediator ends the game and the leaderboard is not refreshed this
                // frame.
                LabDownTime.text = string.Format("<size=36>{0}:{1}</size>", MultiLanguageMgr.GetText(20014),PlayerPool.GetOtherPlayerCount() - 1);
                if (PlayerPool.GetOtherPlayerCount() - 1 <= 0) { Mediator.EndGame(null); return; }
            }

            for (int i = 0; i < list.Count; i++)
            {
                var player = list[i];
                // The list order is the ranking, so only the player at index 0 gets the crown.
                player.ActiveHuangguan(i == 0);
                if (i < 3)
                {
                    // The first three players fill fixed rows 0 to 2. Row 3 is reserved for the
                    // local user when they rank lower, and it is hidden while the user is in the
                    // top three.
                    UpdateItemInfo(i, TrPlayers.GetChild(i), player);
                    if (player.PlayerName == HoleDataMgr.UserData.UserName)
                    {
                        TrPlayers.GetChild(3).gameObject.SetActive(false);
                    }

                    // Rows whose index is at or beyond GetOtherPlayerCount() are hidden. For
                    // example, with a count of 2, row 2 is turned off.
                    if (i >= PlayerPool.GetOtherPlayerCount())
                        TrPlayers.GetChild(i).gameObject.SetActive(false);
                }
                else
                {
                    // A local user ranked fourth or lower appears in row 3 with the true rank
                    // number, i + 1.
                    if (player.PlayerName == HoleDataMgr.UserData.UserName)
                    {
                        TrPlayers.GetChild(3).gameObject.SetActive(true);
                        UpdateItemInfo(i, TrPlayers.GetChild(3), player);
                    }
                }
            }
        }

        /// <summary>
        /// 更新排行榜Item信息
        /// </summary>
        /// <param name="index">第几位</param>
        /// <param name="tr">Item对应T</param>
        /// <param name="player">Player实例</param>
        private void UpdateItemInfo(int index, Transform tr, BasePlayer player)
        {
            // Mode 1 writes the rank, score and name. Mode 2 writes the hole level and name. In
            // any other mode the label text is left as it was.
            var scoreLabel = tr.GetTextByName("LabScore");
            if (CommonData.GameMode == 1)
            {
                string scoreUnit = MultiLanguageMgr.GetText(20015);
                scoreLabel.text = string.Format("{0} - {1}{2}  {3}", index + 1, player.Score, scoreUnit, player.PlayerName);
            }

            if (CommonData.GameMode == 2)
            {
                string levelText = MultiLanguageMgr.GetText(20016);
                scoreLabel.text = string.Format("{0}:{1} - {2}", levelText, player.HoleLevel, player.PlayerName);
            }

            //如果是玩家一方的 红点显示 
            if (player.PlayerName == HoleDataMgr.UserData.UserName)
            {
                // The local player's row shows a highlight in their skin color at 180/255 opacity
                // (about 70%) with white text. Other rows hide the highlight and color the text
                // with the player's skin color instead.
                tr.GetChildByName("ColorImage").gameObject.SetActive(true);
                tr.GetImageByName("ColorImage").color =
                    new Color(player.SkinColor.r, player.SkinColor.g, player.SkinColor.b, 180 / 255f);
                scoreLabel.color = Color.white;
            }
            else
            {
                tr.GetChildByName("ColorImage").gameObject.SetActive(false);
                scoreLabel.color = player.SkinColor;
            }
        }
    }
}

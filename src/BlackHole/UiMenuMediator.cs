/*
 * Drives the main menu screen of the hole game. It fills the UiMenuPanel widgets from
 * HoleDataMgr.UserData, builds a preview hole in the scene for the chosen skin, and turns gained
 * experience into levels, rank badges and stars. A one-second timer saves user data and updates
 * the lucky-draw and online-reward buttons, starting or stopping their pulse tweens. Other code
 * calls the public methods for skin cycling, coin gain effects and ad results. RefreshUI caches
 * whether the full-screen ad is ready, and TimerCount reads that cached flag on later ticks.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XXEngine;

namespace BlackHole
{
    public class UiMenuMediator : UiMediator
    {
        /// <summary>
        /// Cast of the base Panel, set in Awake; every other method reads widgets through it.
        /// </summary>
        public UiMenuPanel UiMenuPanel;
        /// <summary>
        /// The preview hole currently in the scene; InitHoleSkin destroys and rebuilds it.
        /// </summary>
        public HoleSkin Skin;
        public int tempSkinId;
        /// <summary>
        /// Rank tier last drawn by SetDuanweiAndXing, which assigns it through this.DuanWei.
        /// </summary>
        public int DuanWei;
        public int Level;
        public int CurExp;
        /// <summary>
        /// Experience needed to leave the current Level. It keeps its previous value when the level
        /// table has no row for Level.
        /// </summary>
        public int UpLevelNeedExp;
        public string Bedge;

        // 免费奖励button
        Tweener ndScale = null;
        /// <summary>
        /// Rotation tween for the lucky-draw button, created by RotateBtn and cleared by
        /// KillRotateBtn.
        /// </summary>
        Tweener ndRotate = null;
        Tweener onlineScale = null;

        /// <summary>
        /// True after a timer tick in which one of the online-reward windows was open and its
        /// reward step was not yet claimed.
        /// </summary>
        public bool isShowOnlineAward;

        public int clickSkinCount = 0;
        public bool IsShowAdsSkin = false;

        /// <summary>
        /// Cached by RefreshUI and read on each TimerCount tick to decide whether the free-draw
        /// badge shows.
        /// </summary>
        bool freeNdAdsReady = true;

        protected override void Awake()
        {
            base.Awake();
            UiMenuPanel = (UiMenuPanel)Panel;
            // Runs one tick at once so the buttons are correct before the first repeat fires one
            // second later.
            TimerCount();
            InvokeRepeating("TimerCount", 1, 1);
        }

        protected override void Start()
        {
            base.Start();
        }
        public void RefreshUI()
        { 
            // 免费中奖广告是否准备好
            freeNdAdsReady = XXEngine.UnitySingleton<AdManager>.Instance.IsReady("FullScreenVideo");

            // 个人最高分 和 挑战最高分
            string GeRenStr = MultiLanguageMgr.GetText(10007);
            string tiaoZhanStr = MultiLanguageMgr.GetText(10008);
            if ((HoleDataMgr.UserData.GameModel==1)||(HoleDataMgr.UserData.GameModel == 2))
            {
                // Game modes 1 and 2 show the best score for the current map. Any other mode shows
                // the best progress as a percentage.
                UiMenuPanel.Lab_maxScore.text = GeRenStr + "："
               + HoleDataMgr.UserData.GetMaxScore(HoleDataMgr.UserData.CurMapId);
            } else
            {
                UiMenuPanel.Lab_maxScore.text = tiaoZhanStr + "："
               + HoleDataMgr.UserData.GetMaxProgress(HoleDataMgr.UserData.CurMapId)+"%";
            }

            // 当前地图和模式的背景颜色

            string[] mapColorStr = new string[] { "09afba", "1ece9e", "b9552e ", "e28413", "389346", "e44a9f" };
            // Mode colours are indexed by GameModel - 1, so GameModel is expected to be 1 to 3.
            // Map colours are indexed directly by CurMapId, 0 to 5.
            string[] ModelColorStr = new string[] { "eea228", "a85fd2" , "5b99e7"};
            UiMenuPanel.Img_ModeTag.color = ModelColorStr[HoleDataMgr.UserData.GameModel - 1].ConvertToColor();
            UiMenuPanel.Img_MapTag.color = mapColorStr[HoleDataMgr.UserData.CurMapId].ConvertToColor();

            // 当前模式和地图的文字
            int modeTextId = 10500 + HoleDataMgr.UserData.GameModel;
            // Text ids are offsets into the language table. For example, map 2 gives 80001 + 2 =
            // 80003 and mode 1 gives 10501.
            int GameMapIndex =80000+1 + HoleDataMgr.UserData.CurMapId;
            UiMenuPanel.Lab_Mode.text =MultiLanguageMgr.GetText(modeTextId);
            UiMenuPanel.Lab_Map.text = MultiLanguageMgr.GetText(GameMapIndex);

            // 底部按钮动画
            if (HoleDataMgr.UserData.PlayGameCount == 0)
            {
                // 玩之前先隐藏
                UiMenuPanel.Obj_botBtn.HideAllChild();
                UiMenuPanel.Tr_BtnsGrid.gameObject.HideAllChild();
            }
            else
            {
                // After at least one game, every bottom button is shown, but only the first two
                // children of the grid.
                for (int i = 0; i < UiMenuPanel.Obj_botBtn.transform.childCount; i++)
                {
                    UiMenuPanel.Obj_botBtn.transform.GetChild(i).gameObject.SetActive(true);
                }
                    UiMenuPanel.Tr_BtnsGrid.GetChild(0).gameObject.SetActive(true);
                    UiMenuPanel.Tr_BtnsGrid.GetChild(1).gameObject.SetActive(true);
            }

            // 是否玩过游戏
            UiMenuPanel.Img_ModeTag.gameObject.SetActive(HoleDataMgr.UserData.PlayGameCount > 2);
            // For the first three games (count 0 to 2) the mode selector shows instead of the mode
            // tag.
            UiMenuPanel.Obj_mode.SetActive(HoleDataMgr.UserData.PlayGameCount <= 2);
            // 立即挑战提示小红
            UiMenuPanel.Obj_modelTips.SetActive(HoleDataMgr.UserData.PlayGameCount > 2 && (HoleDataMgr.UserData.challengeFreeCount == 0 || HoleDataMgr.UserData.personalFreeCount == 0));
            // 游戏模式标题
            UiMenuPanel.Obj_modeTitle.SetActive(!UiMenuPanel.Obj_mode.activeInHierarchy && !UiMenuPanel.Obj_modelTips.activeInHierarchy);
        }
        /// <summary>
        /// Shows or hides the three anchored groups of the main UI together. UserUpLevel hides them
        /// before opening the level-up panel.
        /// </summary>
        public void MainUIState(bool state)
        {
            UiMenuPanel.ObjAnchorRightUp.SetActive(state);
            UiMenuPanel.Obj_Anchor_LeftUp.SetActive(state);
            UiMenuPanel.Obj_Anchor_Bottom.SetActive(state);
        }
        /// <summary>
        /// Rebuilds the preview hole. By default it uses the owned CurSkin. Passing a skin id other
        /// than -1 previews that skin without changing saved data.
        /// </summary>
        public void InitHoleSkin(int _tempSkinId = -1)
        {
            if (Skin != null)
            {
                Destroy(Skin.gameObject);
                Skin = null;
            }
            var userData = HoleDataMgr.UserData;
            int skinId = userData.CurSkin;
            if (_tempSkinId != -1)
            {
                skinId = _tempSkinId;
            }
            if (Skin == null)
            {
                GameObject go = SoulEngine.UnitySingleton<SceneMgr>.Instance.SceneCanvas.CreateLocalChild(GetHolePrefab(skinId));
                Skin = go.AddComponent<HoleSkin>();
                // Column 13 of the scene row holds "x|z" for the current map. The hole is placed
                // at y 0 and scaled up six times for the menu.
                string[] _worldposInfo = ConfigMgr.ScenesConfig[HoleDataMgr.UserData.CurMapId.ToString()][13].Split('|');
                Skin.transform.position = new Vector3(float.Parse(_worldposInfo[0]), 0, float.Parse(_worldposInfo[1]));
                Skin.transform.localScale = Vector3.one * 6;

                // The preview hole has its ColliderTrigger child turned off.
                Skin.transform.GetChildByName("ColliderTrigger").gameObject.SetActive(false);
            }
            Skin.gameObject.SetActive(true);
            Skin.Change(skinId);
        }

        /// <summary>
        /// Loads the hole prefab named in column 6 of the skin row. A missing row is logged before
        /// the lookup.
        /// </summary>
        static GameObject GetHolePrefab(int index)
        {
            if (!ConfigMgr.SkinConfig.ContainsKey(index.ToString()))
            {
                Log.Error("load hole error..." + index);
            }
            return Resources.Load<GameObject>("Prefabs/Hole/" + ConfigMgr.SkinConfig[index.ToString()][6]);
        }

        /// <summary>
        /// Opening the skin panel hides the preview hole. Closing it rebuilds the hole from
        /// CurSkin, which drops any temporary preview, and clears the new-skin markers.
        /// </summary>
        public void ActiveChangeSkinPanel(bool state)
        {
            if (state)
                Panel.GetChildPanel<UiSkinPanel>().Show();
            else
            {
                Panel.GetChildPanel<UiSkinPanel>().Hide();
                InitHoleSkin();
                UiMenuPanel.ClearNewSkinTag();
            }
            Skin.gameObject.SetActive(!state);
        }

        public void RemoveAds()
        {

        }

        public void WXLinkReward()
        {

        }

        /// <summary>
        /// Reads level and experience from user data and spends experience on level-ups one at a
        /// time. Each step is written back to user data. It returns whether any level was gained.
        /// For example, at level 3 with 250 exp and table costs of 100 and 150, it ends at level 5
        /// with 0 exp.
        /// </summary>
        public bool UserUpLevel(bool isShowTips)
        {

            CurExp = HoleDataMgr.UserData.CurExp;
            Level = HoleDataMgr.UserData.Level;

            
            bool isUpLevel = false;
            if (ConfigMgr.UserLevelConfig.ContainsKey(Level.ToString()))
            {
                UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig[Level.ToString()].LT_Exp);
                Bedge = ConfigMgr.UserLevelConfig[Level.ToString()].LT_Icon;
            }
            // The loop may run while Level is 21, so Level can reach 22. In that case no new cost
            // is loaded, and UpdatePlayerInfo returns without touching the UI.
            while (CurExp >= UpLevelNeedExp&&(Level<=21))
            {
                isUpLevel = true;
                CurExp -= UpLevelNeedExp;
                Level++;
                HoleDataMgr.UserData.CurExp = CurExp;
                HoleDataMgr.UserData.Level = Level;
                if (Level<=21)
                if (ConfigMgr.UserLevelConfig.ContainsKey(Level.ToString()))
                {
                    UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig[Level.ToString()].LT_Exp);
                }
            }
            if (isUpLevel)
            {
                if (isShowTips)
                {
                    MainUIState(false);
                    // Opens the level-up tip panel synchronously from Resources and passes it the
                    // new level.
                    UiMenuPanel.ParentPanel.NewChildPanel<UiUpLevelPanel>("UI/UiTips/UiUpLevelPanel", LoadType.ResourcesSync).UpdateUpLevelInfo(Level);
                }
            }
            UpdatePlayerInfo(Level, CurExp, UpLevelNeedExp);
            return isUpLevel;
        }

        /// <summary>
        /// Draws the badge, the experience bar and the coin label. The bar fill is curExp / maxExp,
        /// for example 30 / 120 = 0.25.
        /// </summary>
        public void UpdatePlayerInfo(int level, int curExp, int maxExp)
        {
            if(level>21)// 21是这个游戏的最高等级
            {
                return;
            }
            SetDuanweiAndXing(UiMenuPanel.TrBedge, level);
            UiMenuPanel.ExpSlider.fillAmount = (float)curExp / (float)maxExp;
            UiMenuPanel.Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
        }


        /// <summary>
        /// Maps a level to a rank tier and a star count. Levels 1 to 6 use two tiers of 3 stars
        /// each. Later levels use tiers of 5 stars starting at tier 3. For example, level 4 gives
        /// tier 2 with 1 star, level 11 gives tier 3 with 5 stars, and level 21 gives tier 5 with 5
        /// stars.
        /// </summary>
        void SetDuanweiAndXing(Transform trParent,int level)
        {
            int DuanWei;
            int xingWei;

            if (level <= 6)
            {
                DuanWei = (level - 1) / 3 + 1;
                xingWei = (level - 1) % 3 + 1;
            }
            else
            {
                DuanWei = (level - 6 - 1) / 5 + 3;
                xingWei = (level - 6 - 1) % 5 + 1;
            }
           trParent.HideAllChild();
           // Badge children are named by tier number. If no child has that name, all badges stay
           // hidden.
           Transform trBedge= trParent.Find(DuanWei.ToString());
           if(trBedge == null)
           {
                return;
           }
           trBedge.gameObject.SetActive(true);
           trBedge.HideAllChild();
            // Inside the badge, the first xingWei children are the stars that get lit.
            for (int i = 0; i < xingWei; i++)
           {
                trBedge.GetChild(i).gameObject.SetActive(true);
           }
           this.DuanWei = DuanWei;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unregisters this object from EventControl so events stop reaching it after it is
            // destroyed.
            EventControl.RemoveListener(this);
        }

        /// <summary>
        /// Called once in Awake and then every second. It saves user data on each call, but counts
        /// online time only once at least one game has been played.
        /// </summary>
        public void TimerCount()
        {
            HoleDataMgr.Save();
            if (HoleDataMgr.UserData.PlayGameCount < 1)
            {
                return;
            }

            HoleDataMgr.UserData.TimerCount += 1;
            // NND的钱是否够
            if (HoleDataMgr.UserData.CurCoin >= AwardPay())
            {
                UiMenuPanel.Obj_ndRed.SetActive(true);
                ScaleNdBtn();
            }
            else
            {
                UiMenuPanel.Obj_ndRed.SetActive(false);
                KillScaleNd();
            }

            // 免费中奖次数是否还有
            if ((HoleDataMgr.UserData.freeAwardCount < 3 && freeNdAdsReady))
            {
                UiMenuPanel.Obj_freend.SetActive(true);
            }
            else
            {
                UiMenuPanel.Obj_freend.SetActive(false);
            }

            UiMenuPanel.Lab_ndTimer.text = "";
            UiMenuPanel.Lab_jlTimer.text = "";
            UiMenuPanel.RectTr_lucknd.anchoredPosition = Vector2.zero;
            UiMenuPanel.RectTr_onlineTime.anchoredPosition = Vector2.zero;

            // 在线领取奖励
            UiMenuPanel.Obj_freeIcon.SetActive(false);
            isShowOnlineAward = false;
            // Online reward windows are measured in counted seconds: 420 to 900, 900 to 1800, 1800
            // to 2700, and 2700 onward. Each window needs its own step flag unclaimed. The first
            // branch wins whenever step 1 is unclaimed.
            if (HoleDataMgr.UserData.TimerCount >= 0 && !HoleDataMgr.UserData.awardStep1)
            {
                CommonData.freeAward = true;
                UiMenuPanel.Obj_freeIcon.SetActive(true);
                ScaleOnlineBtn();
                isShowOnlineAward = true;
            }
            else if (HoleDataMgr.UserData.TimerCount >= 60*7 && HoleDataMgr.UserData.TimerCount < 60*15 && !HoleDataMgr.UserData.awardStep2)
            {
                UiMenuPanel.Obj_freeIcon.SetActive(true);
                ScaleOnlineBtn();
                isShowOnlineAward = true;
            }
            else if (HoleDataMgr.UserData.TimerCount >= 60 * 15 && HoleDataMgr.UserData.TimerCount < 60 * 30  && !HoleDataMgr.UserData.awardStep3)
            {
                UiMenuPanel.Obj_freeIcon.SetActive(true);
                ScaleOnlineBtn();
                isShowOnlineAward = true;
            }
            else if (HoleDataMgr.UserData.TimerCount >= 60 * 30 && HoleDataMgr.UserData.TimerCount < 60 * 45 && !HoleDataMgr.UserData.awardStep4)
            {
                UiMenuPanel.Obj_freeIcon.SetActive(true);
                ScaleOnlineBtn();
                isShowOnlineAward = true;
            }
            else if (HoleDataMgr.UserData.TimerCount >= 60 * 45 && !HoleDataMgr.UserData.awardStep5)
            {
                CommonData.freeAward = true;
                UiMenuPanel.Obj_freeIcon.SetActive(true);
                ScaleOnlineBtn();
                isShowOnlineAward = true;
            }
            else
            {
                // When no window has an unclaimed reward, the online button's pulse is stopped.
                KillScaleOnline();
            }
        }

        /// <summary>
        /// Builds the pulse only once. It waits 3 seconds, then scales between 1 and 0.95 for six
        /// yoyo loops and restarts itself. Auto-kill is off so Restart can reuse the same tween.
        /// </summary>
        private void ScaleNdBtn()
        {
            if (ndScale == null)
            {
                ndScale = UiMenuPanel.Btn_Luckynd.transform.DOScale(0.95f, 0.6f).SetEase(Ease.Linear).SetDelay(3).SetLoops(6, LoopType.Yoyo).OnComplete(() =>
                {
                    ndScale.Restart();
                });
                ndScale.SetAutoKill(false);
            }
        }

        private void KillScaleNd()
        {
            // The tween is stopped only while it reports playing. Then the button scale is reset
            // and the field is nulled, so ScaleNdBtn can build a new tween.
            if (ndScale != null && ndScale.IsPlaying())
            {
                ndScale.Kill(false);
                UiMenuPanel.Btn_Luckynd.transform.localScale = Vector3.one;
                ndScale = null;
            }
        }

        /// <summary>
        /// The optional type sends an analytics event for stages 1 to 3. TimerCount calls it with
        /// the default -1, so no event is sent from there.
        /// </summary>
        private void ScaleOnlineBtn(int type = -1)
        {
            if (onlineScale == null)
            {
                if (type == 1)
                {
                    XXEngine.UnitySingleton<UMManager>.Instance.Event("show_stage1");
                }
                else if (type == 2)
                {
                    XXEngine.UnitySingleton<UMManager>.Instance.Event("show_stage2");
                }
                else if (type == 3)
                {
                    XXEngine.UnitySingleton<UMManager>.Instance.Event("show_stage3");
                }
                onlineScale = UiMenuPanel.Btn_onlineAward.transform.DOScale(0.95f, 0.6f).SetEase(Ease.Linear).SetDelay(3).SetLoops(6, LoopType.Yoyo).OnComplete(() =>
                {
                    onlineScale.Restart();
                });
                onlineScale.SetAutoKill(false);
            }
        }

        private void KillScaleOnline()
        {
            if (onlineScale != null && onlineScale.IsPlaying())
            {
                onlineScale.Kill(false);
                UiMenuPanel.Btn_onlineAward.transform.localScale = Vector3.one;
                onlineScale = null;
            }
        }

        private void RotateBtn()
        {
            if (ndRotate == null)
            {
                // Rocks the lucky-draw button to 12 degrees and back on the same delay, loop and
                // restart pattern as the scale pulses.
                ndRotate = UiMenuPanel.Btn_Luckynd.transform.DORotate(new Vector3(0, 0, 12), 0.4f).SetEase(Ease.Linear).SetDelay(3).SetLoops(6, LoopType.Yoyo).OnComplete(() =>
                {
                    ndRotate.Restart();
                });
                ndRotate.SetAutoKill(false);
            }
        }

        private void KillRotateBtn()
        {
            if (ndRotate != null && ndRotate.IsPlaying())
            {
                ndRotate.Kill(false);
                UiMenuPanel.Btn_Luckynd.transform.localEulerAngles = Vector3.zero;
                ndRotate = null;
            }
        }

        /// <summary>
        /// Formats seconds as minutes and seconds without zero padding. For example, 125 gives
        /// "2:5s Free", and the Chinese text is used when that language is active.
        /// </summary>
        private string FormatTime(int s)
        {
            int nMin = Mathf.FloorToInt(s / 60);
            if (nMin > 0)
            {
                s = s % 60;
            }

            string timeText = "";

            if (MultiLanguageMgr.LType == LanguageType.Chinese)
            {
                timeText = nMin + "分" + s + "秒后免费";
            }
            else
            {
                timeText = nMin + ":" + s + "s Free";
            }
            return timeText;
        }

        /// <summary>
        /// The draw price rises by 10 with each draw counted in awardCount. For example, 3 draws
        /// give 80 + 30 = 110.
        /// </summary>
        private int AwardPay()
        {
            return 80 + 10 * HoleDataMgr.UserData.awardCount;
        }

        public void AddAward()
        {
            
        }

        public void AwardAddState(bool state)
        {
            UiMenuPanel.Obj_tipsAward.SetActive(state);
        }

        /// <summary>
        /// Adds coins to user data at once, then shows a "+N" tip. After the tip, a coin icon flies
        /// to the counter, and the label rolls from the old total to the new one.
        /// </summary>
        public void CoinFlyEffect(int addNum)
        {
            FlyMove flyMove = UiMenuPanel.Tr_FlyCoinIcon.GetComponent<FlyMove>();
            int startCoin = HoleDataMgr.UserData.CurCoin;
            int resultCoin = HoleDataMgr.UserData.CurCoin + addNum;
            HoleDataMgr.UserData.CurCoin += addNum;
            // Random.Range on ints excludes the upper bound, so this flips the fly target's x with
            // 1-in-2 odds.
            flyMove.pos2.localPosition = Random.Range(0, 2) != 0 ? new Vector3(-flyMove.pos2.localPosition.x, flyMove.pos2.localPosition.y, flyMove.pos2.localPosition.z) : flyMove.pos2.localPosition;
            UiTipsCoinPanel tipPanel = PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel", LoadType.ResourcesSync);

            tipPanel.Init("+" + addNum, false, () =>
            {
                Vector3 originPos = UiMenuPanel.Tr_FlyCoinIcon.localPosition;
                UiMenuPanel.Tr_FlyCoinIcon.gameObject.SetActive(true);
                flyMove.isFly = true;
                flyMove.callBack = () =>
                {
                    Sequence seq = DOTween.Sequence();
                    seq.SetAutoKill(false);
                    seq.OnComplete(() => seq.Kill());
                    // Passes addNum / 20 to the roll animation with integer division, so 100 coins
                    // gives 5. The sequence kills itself on completion because auto-kill is off.
                    AnimMgr.ChangeRollNum(seq, UiMenuPanel.Lab_Coin, startCoin, resultCoin, addNum / 20);
                    UiMenuPanel.Tr_FlyCoinIcon.gameObject.SetActive(false);
                    UiMenuPanel.Tr_FlyCoinIcon.localPosition = originPos;
                };
            });
        }

        /// <summary>
        /// For non-VIP players with more than one game played, counts these clicks. A full-screen
        /// ad is shown only on the 2nd and 4th click.
        /// </summary>
        public void MMSClick()
        {
            if (HoleDataMgr.UserData.buyVip)
            {
                return;
            }

            if (HoleDataMgr.UserData.PlayGameCount > 1)
            {
                CommonData.MMSCount++;
                if (CommonData.MMSCount == 2 || CommonData.MMSCount == 4)
                {
                    XXEngine.UnitySingleton<AdManager>.Instance.ShowAd("FullScreenVideo");
                }
            }
        }

        /// <summary>
        /// Result handler taking (name, state). On success it logs the power-up, resets the
        /// close-award counters, flags the award bonus and shows the award tip.
        /// </summary>
        public void Buffjiacheng(string name, bool state)
        {
            if (state)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("powerup_use");
                CommonData.closeAwardCount = 0;
                CommonData.closeAward = false;
                CommonData.awardAdd = true;
                AwardAddState(false);
                UiMenuPanel.Obj_tipsAward.SetActive(true);
            }
        }

        /// <summary>
        /// Type 1 steps to the previous owned skin and any other value steps to the next. The
        /// search wraps between the minimum and maximum ids. Each switch counts a click, ends any
        /// trial skin and rebuilds the preview.
        /// </summary>
        public void SkinSwitch(int type)
        {
            UiMenuPanel.Btn_skinAds.gameObject.SetActive(false);
            IsShowAdsSkin = false;
            // 获取皮肤配置表中最小的皮肤ID
            int minSkinId = HoleDataMgr.UserData.MinSkinId();
            // 获取皮肤配置表中最大的皮肤ID
            int maxSkinId = HoleDataMgr.UserData.MaxSkinId();

            if (type == 1)
            { // 上一个


                if (HoleDataMgr.UserData.CurSkin == minSkinId && HoleDataMgr.UserData.IsGetSkin(maxSkinId))
                {
                    HoleDataMgr.UserData.CurSkin = maxSkinId;
                    clickSkinCount++;CommonData.IsTryUsingSkin = false;
                    InitHoleSkin();
                }
                else
                {
                    int newIndex = HoleDataMgr.UserData.CurSkin - 1;
                    // Scans downward, skipping skins the player does not own, and wraps to the
                    // maximum id after passing below the minimum.
                    while (!HoleDataMgr.UserData.IsGetSkin(newIndex))
                    {
                        newIndex--;
                        if (newIndex < minSkinId)
                        {
                            newIndex = maxSkinId;
                        }
                    }
                    HoleDataMgr.UserData.CurSkin = newIndex;
                    clickSkinCount++;
                    CommonData.IsTryUsingSkin = false;
                    InitHoleSkin();
                }
            }
            else
            {// 下一个
                if (HoleDataMgr.UserData.CurSkin == maxSkinId && HoleDataMgr.UserData.IsGetSkin(minSkinId))
                {
                    HoleDataMgr.UserData.CurSkin = minSkinId;
                    clickSkinCount++;
                    CommonData.IsTryUsingSkin = false;
                    InitHoleSkin();
                }
                else
                {
                    int newIndex = HoleDataMgr.UserData.CurSkin + 1;
                    // Scans upward, skipping skins the player does not own, and wraps to the
                    // minimum id after passing the maximum.
                    while (!HoleDataMgr.UserData.IsGetSkin(newIndex))
                    {
                        newIndex++;
                        if (newIndex > maxSkinId)
                        {
                            newIndex = minSkinId;
                        }
                    }
                    HoleDataMgr.UserData.CurSkin = newIndex;
                    clickSkinCount++;
                    CommonData.IsTryUsingSkin = false;
                    InitHoleSkin();
                }
            }
        }

        public void SkinUsingAds()
        {
            // When no full-screen ad is ready, a network tip panel is shown instead.
            if(!XXEngine.UnitySingleton<AdManager>.Instance.IsReady("FullScreenVideo"))
            {
                PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel", LoadType.ResourcesSync).Show();
                return;
            }
            XXEngine.UnitySingleton<AdManager>.Instance.ShowAd("FullScreenVideo");
        }

        /// <summary>
        /// Result handler for the trial-skin ad. On success it marks a trial skin in use and hides
        /// the ad button.
        /// </summary>
        private void TryUsingAdsCallBack(string name,bool state)
        {
            if (state)
            {
                XXEngine.UnitySingleton<SoulEngine.UMManager>.Instance.Event("use_freeskin");
                CommonData.IsTryUsingSkin = true;
                UiMenuPanel.Btn_skinAds.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Collects the ids of skins the player does not own whose column 9 equals _attr. It
        /// assumes the skin table is keyed "0" up to Count - 1.
        /// </summary>
        List<int> SkinAttr(int _attr)
        {
            List<int> tempList = new List<int>();
            for (int i = 0; i < ConfigMgr.SkinConfig.Count; i++)
            {
                int tj = int.Parse(ConfigMgr.SkinConfig[i.ToString()][9]);
                if (_attr == tj)
                {
                    if (!HoleDataMgr.UserData.IsGetSkin(i))
                        tempList.Add(i);
                }
            }
            return tempList;
        }
    }
}

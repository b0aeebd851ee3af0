/*
 * Shows the end-of-round result screen for the mode in CommonData.GameMode and handles its
 * buttons. Awake adds a UiSettlementMediator, then Init counts the round, shows the matching
 * Tr_Mode child and has the mediator fill the ranking; after that, AwardBeishu picks an X2 or X5
 * offer from the counters Init has just raised. A rewarded video started from Btn_LookAt pays coin
 * and experience once through AdsDone. Btn_Continue either restarts the round in place through
 * AdsContinueDone or loads the map scene and returns to the menu behind the loading panel. State
 * is shared through the static CommonData and HoleDataMgr.UserData.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace BlackHole
{
    public class UiSettlementPanel : UiPanel
    {
        #region 组件

        public Button Btn_LookAt;
        public Text Lab_beishu;
        public Button Btn_Continue;
        public Button Btn_Return;
        public Transform Tr_Mode;
        public Image Img_Bg;
        public GameObject Obj_TipsCoinExp;
        public Text Lab_Coin;
        public Text Lab_Exp;
        public Text Lab_BtnDesc;
        #endregion

        /// <summary>
        /// Added in Awake before Init runs; supplies the ranking display and the base coin
        /// (CurGlod) and experience (CurXing) that the ad reward scales.
        /// </summary>
        private UiSettlementMediator _mediator;
        private bool awardBack;
        /// <summary>
        /// Set by the first AdsDone call so that a repeated ad callback cannot pay the reward twice
        /// on this panel.
        /// </summary>
        private bool adsDoneState;

        /// <summary>
        /// 组件查找赋值
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Must exist before Init, which calls the mediator's ranking methods.
            _mediator = gameObject.AddComponent<UiSettlementMediator>();

            Btn_LookAt = (Button)UIComponents["Btn_LookAt"];
            Lab_beishu = (Text)UIComponents["Lab_beishu"];
            Btn_Continue = (Button)UIComponents["Btn_Continue"];
            // Continue and Return start hidden; Show reveals Continue after a delay.
            Btn_Continue.gameObject.SetActive(false);
            Btn_Return = (Button)UIComponents["Btn_Return"];
            Btn_Return.gameObject.SetActive(false);

            Tr_Mode = (Transform)UIComponents["Tr_Mode"];

            Img_Bg = (Image)UIComponents["Img_Bg"];
            Obj_TipsCoinExp = (GameObject)UIComponents["Obj_TipsCoinExp"];
            Lab_Coin = (Text)UIComponents["Lab_Coin"];
            Lab_Exp = (Text)UIComponents["Lab_Exp"];
            Lab_BtnDesc = (Text)UIComponents["Lab_BtnDesc"];

            // Hides every mode child so that Init can show only the one matching the current mode.
            Tr_Mode.HideAllChild();

            UMManager.Instance.Event("show_classic");

            HoleDataMgr.UserData.lastOperate = "last_gameover";
            // Init runs before AwardBeishu because the X5 rule reads the play counters that Init
            // increments.
            Init();

            AwardBeishu();

            // Visibility depends on a full-screen video being ready; the click handler separately
            // checks the rewarded video before playing it.
            if (!AdManager.Instance.IsReady("FullScreenVideo"))
            {
                Btn_LookAt.gameObject.SetActive(false);
            }
            else
            {
                UMManager.Instance.Event("show_double");
                Btn_LookAt.gameObject.SetActive(true);
                AnimMgr.Enlarge(Btn_LookAt.transform, 1.2f, 0.5f);
            }

            // resetAdsAward is a one-shot flag: when it is set, it and closeAward are both
            // cleared.
            if (CommonData.resetAdsAward)
            {
                CommonData.resetAdsAward = false;
                CommonData.closeAward = false;
            }
        }

        /// <summary>
        /// Chooses the multiplier label. X5 needs at least one recorded game, fewer than two X5
        /// payouts so far (FourAwardCount rises only in AdsDone) and an even
        /// CommonData.PlayGameCount. Because Init has already incremented that counter, a count of
        /// 2 gives X5 while a count of 3 gives X2.
        /// </summary>
        void AwardBeishu()
        {
            if (HoleDataMgr.UserData.PlayGameCount > 0 && CommonData.FourAwardCount < 2 && CommonData.PlayGameCount % 2 == 0)
            {
                UMManager.Instance.Event("show_4reward");
                // AdsDone and BtnClick compare against this exact text, so the label also carries
                // the reward mode.
                Lab_beishu.text = "X5";

                Effect();
            }
            else
            {
                UMManager.Instance.Event("show_2reward");
                Lab_beishu.text = "X2";
            }
        }

        /// <summary>
        /// Wobble animation for the X5 label: it scales to 1.4 while turning to 16 degrees over
        /// 0.6, swings to -16 over 0.3, then returns to zero rotation and unit scale over 0.3. The
        /// last step kills the label's tweens and schedules Effect again by name after 1 second, so
        /// it loops until CancelInvoke is called or the object goes away.
        /// </summary>
        void Effect()
        {
            Lab_beishu.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.6f);
            Lab_beishu.transform.DORotate(new Vector3(0,0,16),0.6f).OnComplete(()=> 
            {
                Lab_beishu.transform.DORotate(new Vector3(0, 0, -16), 0.3f).OnComplete(() => 
                {
                    Lab_beishu.transform.DORotate(Vector3.zero, 0.3f);
                    Lab_beishu.transform.DOScale(Vector3.one, 0.3f).OnComplete(()=> 
                    {
                        Lab_beishu.transform.DOKill();
                        base.Invoke("Effect", 1f);
                    });
                });
            });
        }

        /// <summary>
        /// Hides Continue again on each show and sets its caption per language; any language other
        /// than Chinese and English keeps the current caption.
        /// </summary>
        public override void Show()
        {
            base.Show();
            Btn_Continue.gameObject.SetActive(false);
            if (MultiLanguageMgr.LType == LanguageType.Chinese)
            {
                Lab_BtnDesc.text = "返回主界面";
            }
            else if (MultiLanguageMgr.LType == LanguageType.English)
            {
                Lab_BtnDesc.text = "Return";
            }
            // Reveals Continue with a grow animation after a delay of 4, so the result is seen
            // first.
            Invoke(gameObject, 4, () =>
            {
                Btn_Continue.gameObject.SetActive(true);
                AnimMgr.Enlarge(Btn_Continue.transform,1f,0.5f);
            });
        }

        /// <summary>
        /// Records the finished round: raises both play counters (and the boost counter while
        /// awardAdd is on), shows the mode child and sets the background height, 532 for mode 1 and
        /// 360 otherwise.
        /// </summary>
        public void Init()
        {
            UMManager.Instance.Event("play_map" + (HoleDataMgr.UserData.CurMapId + 1).ToString());

            HoleDataMgr.UserData.PlayGameCount++;
            if (CommonData.awardAdd)
            {
                CommonData.awardAddPlayCount++;
            }

            CommonData.PlayGameCount++;

            // Tr_Mode needs a child named after the mode number, e.g. "2", or Find returns null
            // and this line throws. The child is picked before any mode switch below, so it shows
            // the mode just played.
            Tr_Mode.Find(CommonData.GameMode.ToString()).gameObject.SetActive(true);
            if (CommonData.GameMode == 1)
            {
                _mediator.ClassicRank();
                Img_Bg.gameObject.GetRectTransform().sizeDelta = new Vector2(635, 532);
            }
            else if (CommonData.GameMode == 2)
            {
                Img_Bg.gameObject.GetRectTransform().sizeDelta = new Vector2(635, 360);
                _mediator.SurvivalRank();
                Log.Error("HoleDataMgr.UserData.watchChallengeAds == " + HoleDataMgr.UserData.watchChallengeAds);
                Log.Error(HoleDataMgr.UserData.challengeFreeCount);
                Log.Error(HoleDataMgr.UserData.challengeAdsCount);
                // && binds tighter than ||, so the fallback to mode 1 happens when, without ads,
                // the free count has reached 1, or, with ads, the ad count has reached 3.
                if (!HoleDataMgr.UserData.watchChallengeAds && HoleDataMgr.UserData.challengeFreeCount >= 1
                    || HoleDataMgr.UserData.watchChallengeAds && HoleDataMgr.UserData.challengeAdsCount >= 3)
                {
                    CommonData.SetGameMode(1);
                }
                // Stores the possibly switched mode so the next round starts in it.
                HoleDataMgr.UserData.GameModel = CommonData.GameMode;
            }
            else
            {
                Img_Bg.gameObject.GetRectTransform().sizeDelta = new Vector2(635, 360);
                _mediator.PersonRank();
                Log.Error("HoleDataMgr.UserData.watchPersonalAds == " + HoleDataMgr.UserData.watchPersonalAds);
                Log.Error(HoleDataMgr.UserData.personalFreeCount);
                Log.Error(HoleDataMgr.UserData.personalAdsCount);
                // Same fallback rule as the branch above, applied to the personal counters.
                if (!HoleDataMgr.UserData.watchPersonalAds && HoleDataMgr.UserData.personalFreeCount >= 1
                    || HoleDataMgr.UserData.watchPersonalAds && HoleDataMgr.UserData.personalAdsCount >= 3)
                {
                    CommonData.SetGameMode(1);
                }
                HoleDataMgr.UserData.GameModel = CommonData.GameMode;
            }
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            SoundManager.PlaySound("tap_button");
            // Buttons are told apart by their GameObject name.
            if (btn.name == "Btn_LookAt")
            {
                if (Lab_beishu.text == "X5")
                {
                    UMManager.Instance.Event("tap_4reward");
                }
                else
                {
                    UMManager.Instance.Event("tap_2reward");
                }
                UMManager.Instance.Event("tap_double");
                // Without a ready rewarded video a network tips panel is shown and nothing is
                // paid.
                if (!AdManager.Instance.IsReady("RewardVideo"))
                {
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                    return;
                }
                AdManager.Instance.ShowAd("RewardVideo", AdsDone);
            }
            else if (btn.name == "Btn_Continue")
            {
                // The caption selects the action: "再来一局" restarts the round here, and any other
                // caption returns to the main menu.
                if (Lab_BtnDesc.text == "再来一局")
                {
                    // Three or more rounds played under awardAdd end the boost and reset its
                    // counter; the same check runs on both paths.
                    if (CommonData.awardAdd && CommonData.awardAddPlayCount >= 3)
                    {
                        CommonData.awardAdd = false;
                        CommonData.awardAddPlayCount = 0;
                    }
                    AdsContinueDone();
                }
                else
                {
                    CommonData.ResultBackToMain = true;
                    // Stops the pending Effect loop before leaving.
                    CancelInvoke();
                    if (CommonData.IsTryUsingSkin)
                    {
                        CommonData.IsTryUsingSkin = false;
                        CommonData.tryUsingSkinId = -1;
                    }

                    if (CommonData.awardAdd && CommonData.awardAddPlayCount >= 3)
                    {
                        CommonData.awardAdd = false;
                        CommonData.awardAddPlayCount = 0;
                    }
                    // The loading panel is configured before the scene load. Its callback shows
                    // the menu, plays a full-screen video when Random.Range(0, 10) gives 0, 3, 6
                    // or 9 (4 chances in 10), and closes this panel.
                    PanelRoot.PopPanel.GetChildPanel<UiLoadingPanel>().Set(HoleDataMgr.UserData.CurMapId, CommonData.GameMode, 10, () =>
                    {
                        PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
                        if (Random.Range(0, 10) % 3 == 0 && AdManager.Instance.IsReady("FullScreenVideo"))
                        {
                            AdManager.Instance.ShowAd("FullScreenVideo");
                        }

                        CloseImmediate(false);
                    });
                    SceneManager.LoadScene(ConfigMgr.ScenesConfig[(HoleDataMgr.UserData.CurMapId).ToString()].WH_SceneName);
                }
            }
            else if (btn.name == "Btn_GetSkin")
            {
                Close();
                PanelRoot.WinPanel.NewChildPanel<UiAwardPanel>("UI/UiMenu/SecondPanel/UiAwardPanel").ResultInit();
            }
        }

        /// <summary>
        /// Pays the double reward once. The base is the mediator's CurGlod and CurXing; with the X5
        /// label both are multiplied by 4 (e.g. 50 coin becomes 200) and FourAwardCount rises,
        /// which limits later X5 offers.
        /// </summary>
        private void AdsDone()
        {
            Debug.LogError("  name ==============  " + name + " ,  coinAward === " + _mediator.CurGlod);
            if(adsDoneState)
            {
                return;
            }
            adsDoneState = true;

            CommonData.ClickDoubleAward = true;
            Btn_LookAt.gameObject.SetActive(false);
            HoleDataMgr.UserData.DoubleCoinAwardCount++;

            int coin = _mediator.CurGlod;
            int exp = _mediator.CurXing;

            if(Lab_beishu.text == "X5")
            {
                coin = 4 * _mediator.CurGlod;
                exp = 4 * _mediator.CurXing;
                CommonData.FourAwardCount++;
                UMManager.Instance.Event("reward_4reward");
            }
            else
            {
                UMManager.Instance.Event("reward_2reward");
            }

            HoleDataMgr.UserData.CurCoin += coin;
            HoleDataMgr.UserData.CurExp += exp;

            CoinExpTips(coin, exp);
        }

        /// <summary>
        /// Shows the granted amounts in a popup that hides itself when its animation ends.
        /// </summary>
        void CoinExpTips(int gold,int exp)
        {
            Lab_Coin.text = "+" + gold;
            Lab_Exp.text = "+" + exp;
            Obj_TipsCoinExp.SetActive(true);
            AnimMgr.EnlargeAndCancleByOver(Obj_TipsCoinExp.transform,1,0.4f,1,()=> 
            {
                Obj_TipsCoinExp.SetActive(false);
            });
        }

        /// <summary>
        /// Restarts the same map without visiting the menu: it clears game over, resets the scene
        /// and camera, closes this panel and clears the back-to-main and double-award flags before
        /// loading CommonData.SceneName. The loading callback opens a new play panel and dispatches
        /// GameStart with 2.
        /// </summary>
        private void AdsContinueDone()
        {
            Log.Debug(" ---------------- ");
            CommonData.SetGameOver(false);
            SceneMgr.Instance.ResetScene();
            SceneMgr.Instance.FollowCamera.ActiveGrey(false);
            SceneMgr.Instance.FollowCamera.DefaultSetting();
            
            CloseImmediate(false);
            CommonData.ResultBackToMain = false;
            CommonData.ClickDoubleAward = false;
            SceneManager.LoadScene(CommonData.SceneName);
            PanelRoot.PopPanel.GetChildPanel<UiLoadingPanel>().Set(HoleDataMgr.UserData.CurMapId, CommonData.GameMode, 2, () =>
            {
                PanelRoot.WinPanel.NewChildPanel<UiPlayPanel>("UI/UiPlay/UiPlayPanel").Show();
                EventControl.Dispatch<int>(this, "GameStart", 2);
            });
        }

        protected override void OnDestroy()
        {
            adsDoneState = false;
            base.OnDestroy();
        }

        #region 广告及层级关闭

        /// <summary>
        /// Same menu return as the loading callback in BtnClick but without a scene load: it shows
        /// the menu, gives the same 4-in-10 full-screen video chance and closes immediately.
        /// </summary>
        private void BackToMenu()
        {
            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
            if (Random.Range(0, 10) % 3 == 0 && AdManager.Instance.IsReady("FullScreenVideo"))
            {
                AdManager.Instance.ShowAd("FullScreenVideo");
            }
            CloseImmediate(false);
        }
        #endregion
    }
}

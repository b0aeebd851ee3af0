/*
 * Runs the main menu. Awake caches widgets, adds a UiMenuMediator, subscribes to events, creates
 * hidden sibling panels and sets the localized titles. BtnClick routes each press by button name
 * to panels, mediator actions or test helpers. Show decides which popup appears (level-up, ad
 * panel or online award), restarts the skin button tweens, resets the scene and rebuilds the hole
 * skin. GameStart hides the menu, saves the name, sends analytics, then hands over to the loading
 * panel while the chosen scene loads.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using BlackHole;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XXEngine;

namespace BlackHole
{
    public class UiMenuPanel : UiPanel
    {
        public UiMenuMediator Mediator;
        public InputField InputName;
        public GameObject Obj_Anchor_LeftUp;
        public GameObject ObjAnchorRightUp;
        public GameObject Obj_Anchor_Bottom;

        public Image ImageSkinTag;

        public Transform TrBedge;
        public Image ExpSlider;

        public Text Lab_Coin;

        public Text Lab_maxScore;

        public Image Img_ModeTag;
        public Image Img_MapTag;
        public Text Lab_Mode;
        public Text Lab_Map;
        public Button Btn_Link;

        public GameObject Obj_freend;
        public GameObject Obj_ndRed;
        public GameObject Obj_freeIcon;
        public GameObject Obj_botBtn;
        public Button Btn_AwardAddTips;

        public Transform Tr_BtnsGrid;

        public RectTransform RectTr_lucknd;

        public RectTransform RectTr_onlineTime;

        public Text Lab_ndTimer;
        public Text Lab_jlTimer;
        public Button Btn_onlineAward;
        public Button Btn_Luckynd;
        public Button Btn_skinAds;
        public Transform Tr_FlyCoinIcon;
        public Button Btn_skinleft;
        public Button Btn_skinright;

        public GameObject Obj_Title1;
        public GameObject Obj_EnTitle1;
        public GameObject Obj_mode;
        public GameObject Obj_modeTitle;
        public GameObject Obj_modelTips;
        public Button Btn_VipBuy;
        public Button Btn_MoreGame;

        public Toggle Tgl_screen;
        public InputField Input_Time;
        public Transform Tr_awardAddTips;
        public GameObject Obj_tipsAward;

        /// <summary>
        /// Both Show and every button press increase this count. ShowOnlineAward reads a value of 1
        /// as the first show with no press before it.
        /// </summary>
        private int ShowMenuCount = 0;
        protected override void Awake()
        {
            base.Awake();
            Obj_Anchor_LeftUp = (GameObject)UIComponents["Obj_Anchor_LeftUp"];
            Btn_Link = (Button)UIComponents["Btn_Link"];
            InputName = (InputField)UIComponents["Input_Name"];
            Input_Time = (InputField)UIComponents["Input_Time"];
            ObjAnchorRightUp = (GameObject)UIComponents["Obj_Anchor_RightUp"];
            Obj_Anchor_Bottom = (GameObject)UIComponents["Obj_Anchor_Bottom"];
            ImageSkinTag = (Image)UIComponents["Img_SkinTag"];
            var defaultName = MultiLanguageMgr.GetText(10011);
            // A saved name that is null or empty falls back to the localized default text.
            InputName.text = (!string.IsNullOrEmpty(HoleDataMgr.UserData.UserName)) ? HoleDataMgr.UserData.UserName : defaultName;
            Lab_Coin = (Text)UIComponents["Lab_Coin"];
            Lab_maxScore = (Text)UIComponents["Lab_maxScore"];
            Img_ModeTag = (Image)UIComponents["Img_ModeTag"];
            Img_MapTag = (Image)UIComponents["Img_MapTag"];
            Lab_Mode = (Text)UIComponents["Lab_Mode"];
            Lab_Map = (Text)UIComponents["Lab_Map"];
            TrBedge = (Transform)UIComponents["Tr_Bedge"];
            ExpSlider = (Image)UIComponents["Img_Exp"];
            Obj_freend = (GameObject)UIComponents["Obj_freend"];
            Obj_ndRed = (GameObject)UIComponents["Obj_ndRed"];
            Obj_freeIcon = (GameObject)UIComponents["Obj_freeIcon"];
            Obj_botBtn = (GameObject)UIComponents["Obj_botBtn"];
            Tr_BtnsGrid = (Transform)UIComponents["Tr_BtnsGrid"];
            RectTr_lucknd = (RectTransform)UIComponents["RectTr_lucknd"];
            RectTr_onlineTime = (RectTransform)UIComponents["RectTr_onlineTime"];
            Lab_jlTimer = (Text)UIComponents["Lab_jlTimer"];
            Lab_ndTimer = (Text)UIComponents["Lab_ndTimer"];
            Btn_onlineAward = (Button)UIComponents["Btn_onlineAward"];
            Btn_Luckynd = (Button)UIComponents["Btn_Luckynd"];
            Btn_skinAds = (Button)UIComponents["Btn_skinAds"];
            Btn_skinleft = (Button)UIComponents["Btn_skinleft"];
            Btn_skinright = (Button)UIComponents["Btn_skinright"];
            Btn_AwardAddTips = (Button)UIComponents["Btn_AwardAddTips"];
            Tr_FlyCoinIcon = (Transform)UIComponents["Tr_FlyCoinIcon"];
            Tgl_screen = (Toggle)UIComponents["Tgl_screen"];
            Tr_awardAddTips = (Transform)UIComponents["Tr_awardAddTips"];
            Obj_tipsAward = (GameObject)UIComponents["Obj_tipsAward"];
            Obj_Title1 = (GameObject)UIComponents["Obj_Title1"];
            Obj_EnTitle1 = (GameObject)UIComponents["Obj_EnTitle1"];
            Obj_mode = (GameObject)UIComponents["Obj_mode"];
            Obj_modeTitle = (GameObject)UIComponents["Obj_modeTitle"];
            Obj_modelTips = (GameObject)UIComponents["Obj_modelTips"];
            Btn_VipBuy = (Button)UIComponents["Btn_VipBuy"];
            Btn_MoreGame= (Button)UIComponents["Btn_MoreGame"];
            // The mediator is added here, before the listeners below. The "AddCoin" listener binds
            // Mediator.CoinFlyEffect, so it needs Mediator to exist first.
            Mediator = gameObject.AddComponent<UiMenuMediator>();

            CommonData.SetGameMode(HoleDataMgr.UserData.GameModel);

            // The bool in "ChooseLevel" marks a try. A try goes straight to GameStart, skipping
            // the IsBuyCity check that ChooseLevel makes.
            EventControl.AddListener<int, bool>(this, "ChooseLevel", (index, isTry) => { if (isTry) GameStart(index); else ChooseLevel(index); });
            EventControl.AddListener<bool>(this, "NewSkinTag", ClearNewSkinTag);
            EventControl.AddListener<int>(this, "AddCoin", Mediator.CoinFlyEffect);
            EventControl.AddListener(this, "CoinUpdate", UserCoinUpdate);

            // These panels are created under ParentPanel and hidden at once, so the later
            // NewChildPanel calls with the same paths can show them.
            ParentPanel.NewChildPanel<UiUpLevelPanel>("UI/UiTips/UiUpLevelPanel").Hide();
            ParentPanel.NewChildPanel<UiSkinPanel>("UI/UISkin/UiSkinPanel").Hide();
            ParentPanel.NewChildPanel<UiMapsPanel>("UI/UIMapPanel/UiMapsPanel").Hide();

            SoundManager.PlayBgSound();
            // In English the English title shows and Obj_Title1 hides. In Chinese, Obj_GoogleTitle
            // shows and Obj_Title1 hides. In any other language Obj_Title1 stays as it is.
            Obj_EnTitle1.SetActive(MultiLanguageMgr.LType == LanguageType.English);
            if (MultiLanguageMgr.LType == LanguageType.English)
            {
                Obj_Title1.SetActive(false);
            }
            if (MultiLanguageMgr.LType == LanguageType.Chinese)
            {
                ((GameObject)UIComponents["Obj_GoogleTitle"]).SetActive(true);
                Obj_Title1.SetActive(false);
            }
            // The flag is used once: 150 coins fly in, then it is cleared so a later Awake does
            // not repeat the award.
            if (CommonData.coinAward)
            {
                Mediator.CoinFlyEffect(150);
                CommonData.coinAward = false;
            }

            // Tries the banner 3 seconds after Awake, then every 20 seconds, showing it only to a
            // player without VIP and when the ad manager reports it ready.
            gameObject.InvokeRepeating(3f, 20f, () =>
            {
                if (!HoleDataMgr.UserData.buyVip && UnitySingleton<AdManager>.Instance.IsReady("Banner"))
                {
                    UnitySingleton<AdManager>.Instance.ShowAd("Banner");
                }
            });
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            SoundManager.PlaySound("tap_button");
            // Stays false unless a skin arrow was pressed. At the end of the method, any other
            // button then resets Mediator.clickSkinCount.
            bool skinArrowClicked = false;
            ShowMenuCount++;
            // Each name is tested in its own if. Since button names differ, one branch runs per
            // press.
            if (btn.name == "Btn_Skin")
            {
                Hide();
                Mediator.Skin.gameObject.SetActive(false);
                ParentPanel.NewChildPanel<UiSkinPanel>("UI/UISkin/UiSkinPanel").Show();
                Mediator.MMSClick();
            }
            if (btn.name == "Btn_Start")
            {
                BuildingPool.Sum = 0;
                ChooseLevel(HoleDataMgr.UserData.CurMapId);
            }
            if (btn.name == "Btn_Luckynd")
            {
                Hide();
                Mediator.Skin.gameObject.SetActive(false);
                ParentPanel.NewChildPanel<UiAwardPanel>("UI/UiMenu/SecondPanel/UiAwardPanel").Show();
            }
            if (btn.name == "Btn_onlineAward")
            {
                NewChildPanel<UiOlineAwardPanel>("UI/UiMenu/SecondPanel/UiOlineAwardPanel").Show();
            }
            if (btn.name == "Btn_Mode")
            {
                // Mode selection opens only after more than two games played. Before that, a
                // localized tip is shown instead.
                if (HoleDataMgr.UserData.PlayGameCount <= 2)
                {
                    string unLockText = string.Empty;
                    if (MultiLanguageMgr.LType == LanguageType.Chinese)
                    {
                        unLockText = "第三局解锁";
                    }
                    else
                    {
                        unLockText = "Unlock Third";
                    }
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Init(unLockText);
                }
                else
                {
                    UMManager.Instance.Event(UMengConfig.success_unlockmode);
                    Hide();
                    Mediator.Skin.gameObject.SetActive(false);
                    ParentPanel.NewChildPanel<UiModelChoose>("UI/UIModeChoose/UiModelChoosePanel").Show();
                    Mediator.MMSClick();
                }
                
            }
            if (btn.name == "Btn_Setting")
            {
                NewChildPanel<UISettingPanel>("UI/UISetting/UiSettingPanel").Show();
            }
            if (btn.name == "Btn_Map")
            {
                Hide();
                Mediator.Skin.gameObject.SetActive(false);
                ParentPanel.NewChildPanel<UiMapsPanel>("UI/UIMapPanel/UiMapsPanel").Show();
                Mediator.MMSClick();

            }
            if (btn.name == "Btn_Link")
            {
                Mediator.WXLinkReward();
            }
            if (btn.name == "Btn_skinleft")
            {
                skinArrowClicked = true;
                // SkinSwitch takes 1 for the left arrow and 2 for the right arrow.
                Mediator.SkinSwitch(1);
            }
            if (btn.name == "Btn_skinright")
            {
                skinArrowClicked = true;
                Mediator.SkinSwitch(2);
            }
            if (btn.name == "Btn_skinAds")
            {
                UMManager.Instance.Event(UMengConfig.tap_freeskin);
                Mediator.SkinUsingAds();
            }
            // The test buttons below write saved user data directly: coins, unlock counters, the
            // award step, the timer, or a typed time.
            if (btn.name == "Btn_TestCoin")
            {
                HoleDataMgr.UserData.CurCoin += 100;
                Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
            }
            if (btn.name == "Btn_TestMap")
            {
                HoleDataMgr.UserData.FirstClaModel = 100;
                HoleDataMgr.UserData.UnlockSkinCount = 100;
                HoleDataMgr.UserData.LoignCount = 100;
                HoleDataMgr.UserData.FinishSingleModel = 100;
            }
            if (btn.name == "Btn_ResetND")
            {
                HoleDataMgr.UserData.awardStep = 0;
                HoleDataMgr.UserData.TimerCount = 0;
            }
            if (btn.name == "Btn_AddTime")
            {
                int time = 0;
                // If the text does not parse, TryParse leaves time at 0, so nothing is added.
                int.TryParse(Input_Time.text, out time);
                HoleDataMgr.UserData.TimerCount += time;
            }
            if (btn.name == "Btn_screen")
            {
                // When the toggle is on, both top anchors move down 50 units. When it is off, they
                // go back to zero.
                if (Tgl_screen.isOn)
                {
                    Obj_Anchor_LeftUp.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -50, 0);
                    ObjAnchorRightUp.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -50, 0);
                }
                else
                {
                    Obj_Anchor_LeftUp.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    ObjAnchorRightUp.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                }
            }
            if (btn.name == "Btn_AwardAddTips")
            {
                UMManager.Instance.Event(UMengConfig.powerup_tap);
                // With no full-screen video ready, a tips panel shows and the method returns
                // early. That return also skips the clickSkinCount reset at the end.
                if (!UnitySingleton<AdManager>.Instance.IsReady(ADIsReady.FullScreenVideo))
                {
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                    return;
                }
                // The buff is applied only inside the callback given to ShowAd, not at the moment
                // of the click.
                UnitySingleton<AdManager>.Instance.ShowAd(ADIsReady.FullScreenVideo, () => Mediator.Buffjiacheng(ADIsReady.FullScreenVideo, true));
            }
            if (btn.name == "Btn_VipBuy")
            {
                ParentPanel.NewChildPanel<UiVIPBuyPanel>("UI/UiMenu/SecondPanel/UiVIPBuyPanel").Show();
            }
           
            if (!skinArrowClicked)
            {
                Mediator.clickSkinCount = 0;
            }
        }

        /// <summary>
        /// The game starts only when IsBuyCity reports the map as bought. Otherwise the call does
        /// nothing visible.
        /// </summary>
        public void ChooseLevel(int index)
        {
            int allowPlay = int.Parse(ConfigMgr.ScenesConfig[index.ToString()].WH_ScenePrice);
            if (HoleDataMgr.UserData.IsBuyCity(index))
            {
                GameStart(index);
                return;
            }
        }
        
        public void GameStart(int index)
        {
            Log.Info("GameStart: " + index);
            // The skin is hidden and the try skin cleared before the menu hides, so no skin
            // preview stays on screen into the level.
            Mediator.Skin.gameObject.SetActive(false);
            EventControl.Dispatch<GameObject>(this, "ClearTrySkin");
            Hide();
            HoleDataMgr.UserData.UserName = InputName.text;
            CommonData.ClickDoubleAward = false;
            Mediator.IsShowAdsSkin = false;
            Btn_skinAds.gameObject.SetActive(false);
            // One analytics event is sent for each GameModel value 1, 2 or 3. Any other value
            // sends none.
            if (HoleDataMgr.UserData.GameModel == 1)
            {
                UMManager.Instance.Event(UMengConfig.play_classic);
            }
            else if(HoleDataMgr.UserData.GameModel == 2)
            {
                UMManager.Instance.Event(UMengConfig.play_champion);
            }
            else if (HoleDataMgr.UserData.GameModel == 3)
            {
                UMManager.Instance.Event(UMengConfig.play_single);
            }
            string sceneName = ConfigMgr.ScenesConfig[index.ToString()].WH_SceneName;
            CommonData.SceneName = sceneName;
            // The loading panel gets the index, the mode, 2f and a callback. Only in that callback
            // are the play panel shown, CurMapId saved and "GameStart" dispatched with 2.
            PanelRoot.PopPanel.NewChildPanel<UiLoadingPanel>("UI/UiLoading/UiLoadingPanel").Set(index, CommonData.GameMode, 2f, () =>
            {
                PanelRoot.WinPanel.NewChildPanel<UiPlayPanel>("UI/UiPlay/UiPlayPanel").Show();
                HoleDataMgr.UserData.CurMapId = index;
                EventControl.Dispatch(this, "GameStart", 2);
            });
            // The scene loads right after the loading panel is set up, using the name just stored
            // in CommonData.SceneName.
            SceneManager.LoadScene(sceneName);
        }

        protected override void Update()
        {
            base.Update();
            // Keys 6 to 9 act as shortcuts: 6 opens the ad panel, and 7, 8 and 9 dispatch
            // "Map_Unlock" with 2, 3 and 4.
            if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                NewChildPanel<UiHoleAdsPanel>("UI/UiMenu/SecondPanel/UiHoleAdsPanel").Show();
            }
            if (Input.GetKeyDown(KeyCode.Alpha7))
            {
               EventControl.Dispatch(this, "Map_Unlock",2);
            }
            if (Input.GetKeyDown(KeyCode.Alpha8))
            {
               EventControl.Dispatch(this, "Map_Unlock", 3);
            }
            if (Input.GetKeyDown(KeyCode.Alpha9))
            {
               EventControl.Dispatch(this, "Map_Unlock", 4);
            }
        }

        public override void Show()
        {
            base.Show();
            ShowMenuCount++;
            // UserUpLevel runs before the unlock check on every Show, even when an unlocked map
            // takes priority below.
            bool isUpLevel = Mediator.UserUpLevel(false);

            // Only one popup path runs, in this order: map unlock (only logged), level-up popup,
            // ad panel, then online award.
            if (HoleDataMgr.UnLockMap())
            {
                Log.Error("UserUpLevel");
            }
            else if (isUpLevel)
            {
                Mediator.MainUIState(false);
                ParentPanel.NewChildPanel<UiUpLevelPanel>("UI/UiTips/UiUpLevelPanel").UpdateUpLevelInfo(Mediator.Level);
            }
            else if (HoleDataMgr.UserData.PlayGameCount> 3 && UnitySingleton<AdManager>.Instance.IsReady("FullScreenVideo") && CommonData.ResultBackToMain && CommonData.DeadCount > 2)
            {
                if (CommonData.awardAdd == false && HoleDataMgr.UserData.buyVip == false)
                {
                    Log.Error("2222");
                    NewChildPanel<UiHoleAdsPanel>("UI/UiMenu/SecondPanel/UiHoleAdsPanel").Show();
                }
                else
                {
                    ShowOnlineAward();
                }
            }
            else
            {
                ShowOnlineAward();
            }
            
            SoundManager.SoundVolume(1f);
            if (HoleDataMgr.UserData.buyVip == false)
            {
                UnitySingleton<AdManager>.Instance.ShowAd("Banner");
            }
            HoleDataMgr.UserData.lastOperate = "last_main";

            SceneMgr.Instance.FollowCamera.ActiveGrey(false);

            //skin动画
            Btn_skinright.transform.DOKill(false);
            // DOKill runs before each scale reset, so repeated Show calls do not stack tweens. The
            // right arrow uses a -1 x scale to mirror it, and SetLoops(-1) pulses without end.
            Btn_skinright.transform.localScale = new Vector3(-1, 1, 1);
            Btn_skinright.transform.DOScale(new Vector3(-1.05f, 1.05f, 1.05f), 0.8f).SetLoops(-1, LoopType.Yoyo);
            Btn_skinleft.transform.DOKill(false);
            Btn_skinleft.transform.localScale = Vector3.one;
            Btn_skinleft.transform.DOScale(new Vector3(1.05f, 1.05f, 1.05f), 0.8f).SetLoops(-1, LoopType.Yoyo);

            Btn_skinAds.transform.DOKill(false);
            Btn_skinAds.transform.localScale = Vector3.one;
            Btn_skinAds.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.8f).SetLoops(-1, LoopType.Yoyo);
            Mediator.RefreshUI();
            // The award-add state turns on when either the award is active or VIP is bought.
            Mediator.AwardAddState(CommonData.awardAdd || HoleDataMgr.UserData.buyVip);
            // The new-skin tag shows only when a video is ready and the player owns fewer skins
            // than SkinConfig lists.
            if (UnitySingleton<AdManager>.Instance.IsReady("FullScreenVideo") && HoleDataMgr.UserData.SkinList.Count < ConfigMgr.SkinConfig.Count)
            {
                ImageSkinTag.gameObject.SetActive(true);
            }
            else
            {
                ImageSkinTag.gameObject.SetActive(false);
            }
            CommonData.SetGameOver(false);
            SceneMgr.Instance.ResetScene();
            // -1 asks for the player's own skin. Otherwise the skin being tried is shown.
            if (!CommonData.IsTryUsingSkin)
            {
                Mediator.InitHoleSkin(-1);
            }
            else
            {
                Mediator.InitHoleSkin(CommonData.tryUsingSkinId);
            }
            Mediator.Skin.gameObject.SetActive(true);
            ChooseModel();
            Btn_Link.gameObject.SetActive(false);
            SceneMgr.Instance.FollowCamera.DefaultSetting();
            // This flag is cleared last, after the ad condition and ShowOnlineAward have read it
            // during this Show.
            CommonData.ResultBackToMain = false;
        }

        private void ShowOnlineAward()
        {
            // The award panel opens on the first show or on a return from the result screen. It
            // also needs more than three games and Mediator.isShowOnlineAward, and it does not
            // reopen if an active copy is already present.
            if (ShowMenuCount == 1 || CommonData.ResultBackToMain)
            {
                if (HoleDataMgr.UserData.PlayGameCount > 3 && Mediator.isShowOnlineAward)
                {
                    Log.Error("3333");
                    UiOlineAwardPanel olineAwardPanel = GetChildPanel<UiOlineAwardPanel>();
                    if (olineAwardPanel == null || !olineAwardPanel.gameObject.activeInHierarchy)
                    {
                        NewChildPanel<UiOlineAwardPanel>("UI/UiMenu/SecondPanel/UiOlineAwardPanel").Show();
                    }
                }
            }
        }

        public void ChooseModel()
        {
        }

        //判断皮肤
        public void IsExistNewSkin()
        {
            // The loop stops at the first skin that is unlocked but not owned, so cnt ends as 0 or
            // 1 and the tag follows it.
            int cnt = 0;
            foreach (var item in ConfigMgr.SkinConfig)
            {
                int skinId = int.Parse(ConfigMgr.SkinConfig[item.Key].ID);
                if (HoleDataMgr.IsUnlock(skinId) && !HoleDataMgr.UserData.IsGetSkin(skinId))
                {
                    cnt++;
                    break;
                }
            }
            if (cnt <= 0)
            {
                ImageSkinTag.gameObject.SetActive(false);
            }
            else
            {
                ImageSkinTag.gameObject.SetActive(true);
            }
            Debug.Log("cnt  =============  " + cnt);
        }

        public void ClearNewSkinTag(bool state = false)
        {
        }

        public void UserCoinUpdate()
        {
            Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Called with this, the same owner passed to each AddListener in Awake.
            EventControl.RemoveListener(this);
        }
    }
}

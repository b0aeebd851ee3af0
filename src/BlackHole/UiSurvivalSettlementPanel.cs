/*
 * Shows the survival-round result: the rank, a win or loss title and who ate the player. Awake
 * wires the labels, decides whether the double-coin button is offered and positions Continue to
 * match, and subscribes AdsDone and AdsContinueDone to ad outcome events that OnDestroy
 * unsubscribes. ShowResult records the rank and win streak and fills the text. Btn_LookAt plays a
 * rewarded video whose callback raises "Ads_DoubleCoinAward", and Btn_Continue loads the map scene
 * and returns to the menu behind the loading panel.
 */
using UnityEngine;
using UnityEngine.UI;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace BlackHole
{
    public class UiSurvivalSettlementPanel : UiPanel
    {
        #region 组件
        public Text TitleLab;
        public Text BeEatLab;
        public Text RankLab;
        public Text RewardLab;
        public Text Lab_Glod;
        public Button Btn_Continue;
        public Button Btn_LookAt;
        public Button Btn_Return;
        #endregion

        /// <summary>
        /// Coins paid by the double-coin ad; ShowResult resets it to 0, and AdsDone adds whatever
        /// value it holds when the ad succeeds.
        /// </summary>
        public int coinAward;

        /// <summary>
        /// 组件查找赋值
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            TitleLab = (Text)UIComponents["Lab_Title"];
            BeEatLab = (Text)UIComponents["Lab_BeEat"];
            RankLab = (Text)UIComponents["Lab_Rank"];
            RewardLab = (Text)UIComponents["Lab_Xing"];
            Lab_Glod = (Text)UIComponents["Lab_Glod"];
            Btn_LookAt = (Button)UIComponents["Btn_LookAt"];
            Btn_Continue = (Button)UIComponents["Btn_Continue"];
            Btn_Return = (Button)UIComponents["Btn_Return"];
            // Continue sits at y -473, below the double button, when that button is offered, and
            // at -351 in its place when it is not.
            if (!AdManager.Instance.IsReady("FullScreenVideo"))
            {
                Btn_LookAt.gameObject.SetActive(false);
                Btn_Continue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -351);
            }
            else
            {
                UMManager.Instance.Event("show_double");
                Btn_LookAt.gameObject.SetActive(true);
                AnimMgr.Enlarge(Btn_LookAt.transform, 1.2f, 0.5f);
                Btn_Continue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -473);
            }
            Btn_Continue.gameObject.SetActive(false);
            Btn_Return.gameObject.SetActive(false);
            // Continue appears with a grow animation after a delay of 1.5; Return stays hidden.
            Invoke(gameObject, 1.5f, () =>
            {
                Btn_Continue.gameObject.SetActive(true);
                AnimMgr.Enlarge(Btn_Continue.transform,1f,0.5f);
            });

            // Ad results arrive as (ad name, success) events; OnDestroy removes this panel's
            // listeners.
            EventControl.AddListener<string, bool>(this, "Ads_DoubleCoinAward", AdsDone);
            EventControl.AddListener<string, bool>(this, "Ads_ContinueGame", AdsContinueDone);

            UMManager.Instance.Event("show_champian");

            HoleDataMgr.UserData.lastOperate = "last_gameover";
        }

        #region 按钮点击事件

        /// <summary>
        /// 按钮事件
        /// </summary>
        /// <param name="btn"></param>
        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_LookAt")
            {
                UMManager.Instance.Event("tap_double");
                if (!AdManager.Instance.IsReady("RewardVideo"))
                {
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                    return;
                }
                // The outcome comes back through the "Ads_DoubleCoinAward" event.
                AdManager.Instance.ShowAd("RewardVideo", () => EventControl.Dispatch<string, bool>(this, "Ads_DoubleCoinAward", "RewardVideo", true));
            }
            else if (btn.name == "Btn_Continue")
            {
                // The callback runs after the loading panel finishes: it closes this panel, marks
                // back-to-main, shows the menu and plays a full-screen video 4 times in 10
                // (Random.Range(0, 10) of 0, 3, 6 or 9).
                PanelRoot.PopPanel.GetChildPanel<UiLoadingPanel>().Set(HoleDataMgr.UserData.CurMapId, CommonData.GameMode, 10, () =>
                {
                    Close(false);
                    CommonData.ResultBackToMain = true;
                    PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
                    if (Random.Range(0, 10) % 3 == 0 && AdManager.Instance.IsReady("FullScreenVideo"))
                    {
                        AdManager.Instance.ShowAd("FullScreenVideo");
                    }
                });

                SceneManager.LoadScene(ConfigMgr.ScenesConfig[(HoleDataMgr.UserData.CurMapId).ToString()].WH_SceneName);
            }
        }
        #endregion

        #region 广告及关闭返回
        /// <summary>
        /// Set on the first successful reward so that duplicate events pay only once.
        /// </summary>
        private bool adsDoneState;
        private void AdsDone(string name, bool state)
        {
            if(adsDoneState)
            {
                return;
            }

            // A false state leaves the guard unset, so a later successful result can still pay.
            // After payment, Continue moves up to -351, where the hidden double button was.
            if (state)
            {
                adsDoneState = true;
                CommonData.ClickDoubleAward = true;
                Btn_LookAt.gameObject.SetActive(false);
                Btn_Continue.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -351);
                HoleDataMgr.UserData.DoubleCoinAwardCount++;
                HoleDataMgr.UserData.CurCoin += coinAward;
                PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel").Init("+" + coinAward, false);
            }
        }

        private void AdsContinueDone(string name, bool state)
        {
            // A failed or skipped ad does not continue the game.
            if (!state)
            {
                return;
            }
            // Clears game over and resets the scene and the camera's grey state before closing and
            // reloading CommonData.SceneName; the loading callback opens a new play panel and
            // dispatches GameStart with 2.
            CommonData.SetGameOver(false);
            SceneMgr.Instance.ResetScene();
            SceneMgr.Instance.FollowCamera.ActiveGrey(false);
            CloseImmediate(false);
            CommonData.ResultBackToMain = false;
            CommonData.ClickDoubleAward = false;
            SceneManager.LoadScene(CommonData.SceneName);
            PanelRoot.PopPanel.NewChildPanel<UiLoadingPanel>("UI/UiLoading/UiLoadingPanel").Set(HoleDataMgr.UserData.CurMapId, CommonData.GameMode,  2, () =>
            {
                PanelRoot.WinPanel.NewChildPanel<UiPlayPanel>("UI/UiPlay/UiPlayPanel").Show();
                EventControl.Dispatch<int>(this, "GameStart", 2);
            });
        }
        #endregion

        /// <summary>
        /// 展示结算
        /// </summary>
        /// <param name="rank"></param>
        /// <param name="player"></param>
        public void ShowResult(int rank  , BasePlayer player = null)
        {
            Show();
            // Clears the coin reward before this round's result is recorded.
            coinAward = 0;
            HoleDataMgr.UserData.PlayGameCount++;
            HoleDataMgr.UserData.LastRank = rank;
            // Rank 1 is a win and raises WinCount, and any higher rank resets it to 0, so ranks 1,
            // 1, 3 give 1, 2, 0.
            if (rank > 1)
                HoleDataMgr.UserData.WinCount = 0;
            else
                HoleDataMgr.UserData.WinCount+=1;

            
            RankLab.text = rank.ToString();

            if (rank > 1)
            {
                TitleLab.text = MultiLanguageMgr.GetText(51003);

                if (player != null)
                {
                    // Rich text: the trimmed HoleColor is used as the hex colour in <color=#...>,
                    // with the eater's name at size 60 between texts 20010 and 20011.
                    BeEatLab.text = string.Format("{0}<color=#{1}><size=60>{2}</size></color>{3}",
                        MultiLanguageMgr.GetText(20010), player.HoleColor.Trim(), player.PlayerName, MultiLanguageMgr.GetText(20011));
                }
                else
                {
                    // With no eater given, the line is hidden.
                    BeEatLab.gameObject.SetActive(false);
                }
            }
            else
            {
                TitleLab.text = MultiLanguageMgr.GetText(51004);
                BeEatLab.gameObject.SetActive(false);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventControl.RemoveListener(this);
        }

        /// <summary>
        /// Menu return without a scene load, with the same 4-in-10 full-screen video chance.
        /// </summary>
        private void BackToMenu()
        {
            Close(false);
            CommonData.ResultBackToMain = true;
            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
            if (Random.Range(0, 10) % 3 == 0 && AdManager.Instance.IsReady("FullScreenVideo"))
            {
                AdManager.Instance.ShowAd("FullScreenVideo");
            }
        }
    }
}

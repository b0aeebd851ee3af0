/*
 * Shows a pop-in panel that grants 50 coins for watching a rewarded video. When the ad finishes,
 * its callback dispatches "Ads_Coin", and this same panel handles that event in AdsDone. AdsDone
 * credits the coins, saves, and broadcasts coin refresh events.
 */
using DG.Tweening;
using SoulEngine.UI;
using UnityEngine.UI;
using UnityEngine;
using SoulEngine;
using XXEngine;

namespace BlackHole {
    public class UiGiftCoinPanel : UiPanel {
        public Image Img_Skin;

        public Transform Tr_bg;

        protected override void Awake() {
            base.Awake();
            Tr_bg = UIComponents["Tr_bg"] as Transform;
            // Registered with this panel as owner, which matches the RemoveListener(this) call in
            // OnDestroy.
            EventControl.AddListener<string, bool>(this, "Ads_Coin", AdsDone);
        }

        public override void Show() {
            base.Show();
            // Scale starts at zero so that the tween below grows the background to full size over
            // 0.3 seconds.
            Tr_bg.localScale = new Vector3(0, 0, 0);
            Tr_bg.DOScale(1, 0.3f).SetEase(DG.Tweening.Ease.OutExpo);
        }

        public override void BtnClick(GameObject btn) {
            base.BtnClick(btn);
            if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0") {
                CloseImmediate(false);
            }
            if (btn.name == "Btn_Unlock") {
                // If no rewarded video is ready, a network tip is shown and no ad or reward
                // happens.
                if (!AdManager.Instance.IsReady("RewardVideo")) {
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                    return;
                }
                //广告
                AdManager.Instance.ShowAd("RewardVideo", () => EventControl.Dispatch<string, bool>(this, "Ads_Coin", "RewardVideo", true));
            }
        }

        void AdsDone(string name, bool state) {
            // A false state skips the reward but still closes the panel. Example: a CurCoin of 120
            // becomes 170, GiftCoinCount goes up by one, and the tip shows "+50".
            if (state) {
                HoleDataMgr.UserData.GiftCoinCount++;
                HoleDataMgr.UserData.CurCoin += 50;
                // Saves before the broadcasts below, so listeners refreshing coin displays run
                // after the new total is recorded.
                SceneMgr.Instance.Record();
                PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel").Init("+50");

                EventControl.Dispatch(this, "ResetCoin");
                EventControl.Dispatch(this, "CoinUpdate");
            }
            CloseImmediate(false);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            EventControl.RemoveListener(this);
        }
    }
}

/*
 * Shows a pop-in panel with a skin image that is either unlocked or tried for one level by
 * watching a rewarded video. Init stores the map, skin and event name, then calls Show, which
 * loads the skin's sprite. When the ad finishes, it dispatches the stored event name. So
 * AdsGiftSkinDone or AdsTryPlaySkinDone runs only when type is "Ads_GiftSkin" or
 * "Ads_TryPlaySkin".
 */
using DG.Tweening;
using SoulEngine.UI;
using UnityEngine.UI;
using UnityEngine;
using SoulEngine;
using XXEngine;

namespace BlackHole {
    public class UiGiftSkinPanel : UiPanel {
        public Image Img_Skin;

        public Transform Tr_bg;

        public GameObject Obj_desc;

        /// <summary>
        /// Read by Show to look up the skin config; it stays 0 until Init sets it.
        /// </summary>
        private int skinId;

        /// <summary>
        /// Event name dispatched after the ad; it selects which of the two handlers registered in
        /// Awake responds.
        /// </summary>
        private string type;

        /// <summary>
        /// Level passed on with ChooseLevel when a try-play ad succeeds.
        /// </summary>
        private int mapId;

        protected override void Awake() {
            base.Awake();
            Img_Skin = UIComponents["Img_Skin"] as Image;
            Tr_bg = UIComponents["Tr_bg"] as Transform;
            Obj_desc = UIComponents["Obj_desc"] as GameObject;
            EventControl.AddListener<string, bool>(this, "Ads_GiftSkin", AdsGiftSkinDone);
            EventControl.AddListener<string, bool>(this, "Ads_TryPlaySkin", AdsTryPlaySkinDone);
        }

        public override void Show() {
            base.Show();
            Tr_bg.localScale = new Vector3(0, 0, 0);
            Tr_bg.DOScale(1, 0.3f).SetEase(DG.Tweening.Ease.OutExpo);

            // The config row's ic column names a prefab under Prefabs/UiSkins. That prefab's Image
            // sprite is copied, and SetNativeSize then sizes the image to the sprite.
            var skinInfo = ConfigMgr.SkinConfig[skinId.ToString()];
            GameObject go = Resources.Load<GameObject>("Prefabs/UiSkins/" + skinInfo[(int)SkinConfig.ic]);
            Img_Skin.sprite = go.GetComponent<Image>().sprite;

            Img_Skin.SetNativeSize();
        }

        public void Init(int _mapId, int _skinId, string _type) {
            mapId = _mapId;
            skinId = _skinId;
            type = _type;
            // Show runs only after the fields are set, because it reads skinId to pick the sprite.
            Show();
        }

        public override void BtnClick(GameObject btn) {
            base.BtnClick(btn);

            if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0") {
                CloseImmediate(false);
            }
            if (btn.name == "Btn_Unlock") {
                //跳转之前先检查网络
                if (!AdManager.Instance.IsReady("RewardVideo")) {
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                    return;
                }
                //广告
                AdManager.Instance.ShowAd("RewardVideo", () => EventControl.Dispatch<string, bool>(this, type, "RewardVideo", true));
            }
        }

        void AdsGiftSkinDone(string name, bool state) {
            if (state) {
                // On success the state is saved and RandomMainBtn is broadcast; on failure the
                // panel only closes.
                SceneMgr.Instance.Record();
                EventControl.Dispatch(this, "RandomMainBtn");
            }
            CloseImmediate(false);
        }

        /// <summary>
        /// Starts the level for mapId only on success; the panel closes either way.
        /// </summary>
        void AdsTryPlaySkinDone(string name, bool state) {
            if (state) {
                EventControl.Dispatch<int, bool>(this, "ChooseLevel", mapId, false);
            }

            CloseImmediate(false);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            EventControl.RemoveListener(this);
        }
    }
}

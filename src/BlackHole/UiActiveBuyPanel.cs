/*
 * Runs a coin purchase dialog. Awake sets up localized text and subscribes to the "Pay" event. The
 * buy button asks SDKManager for product "hole0002", and the result arrives later through
 * BuyCoin_Callback. A successful result grants coins and skin 22, records the data, notifies other
 * listeners and closes the dialog. The close and backdrop buttons dispatch "CoinAnim" and hide the
 * panel.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiActiveBuyPanel:UiPanel
    {
        public Text Lab_sure;
        public Transform Tr_bg;

        public GameObject Obj_cn;
        public GameObject Obj_en;
        protected override void Awake()
        {
            base.Awake();
            Tr_bg = (Transform)UIComponents["Tr_bg"];
            Lab_sure = (Text)UIComponents["Lab_sure"];

            Obj_cn = (GameObject)UIComponents["Obj_cn"];
            Obj_en = (GameObject)UIComponents["Obj_en"];

            Lab_sure.text = MultiLanguageMgr.GetText(70017);

            // Exactly one of the two language objects shows for Chinese or English; for any other
            // language both stay hidden.
            Obj_cn.SetActive(MultiLanguageMgr.LType == LanguageType.Chinese);
            Obj_en.SetActive(MultiLanguageMgr.LType == LanguageType.English);
            // The listener is added in Awake and removed in OnDestroy, so it lasts as long as this
            // panel.
            EventControl.AddListener<bool, string>(this, "Pay", BuyCoin_Callback);
        }

        public override void Show()
        {
            base.Show();
            // Resetting to zero scale first makes the 0.3 s OutExpo pop-in replay on every Show,
            // not just the first.
            Tr_bg.localScale = new Vector3(0f, 0f, 0f);
            Tr_bg.DOScale(1f, 0.3f).SetEase(Ease.OutExpo);
           
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0")
            {
                EventControl.Dispatch(this, "CoinAnim");
                Hide();
            }

            if (btn.name == "Btn_Buy")
            {
                string price = MultiLanguageMgr.GetText(70018);
                SDKManager.Instance.Pay("hole0002");
            }
        }

        private void BuyCoin_Callback(bool isSuccess, string text)
        {
            Log.Debug("买金币：" + text);
            if (isSuccess)
            {
                // Results for any other product id are ignored, so only the id requested in
                // BtnClick grants the reward.
                if (text == "hole0002")
                {
                    HoleDataMgr.UserData.buyCoin = 1;
                    HoleDataMgr.UserData.CurCoin += 1500;
                    HoleDataMgr.UserData.UpdateSkin(22, true);
                    // Record is called only after buyCoin, the coin total and skin 22 are written
                    // to UserData, and before the unlock and coin events go out.
                    UnitySingleton<SceneMgr>.Instance.Record();
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel").Init("+1500");
                    EventControl.Dispatch<int>(this, "Skin_Unlock", 22);
                    EventControl.Dispatch(this, "CoinUpdate");
                    CloseImmediate(true);
                }
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventControl.RemoveListener(this);
        }
    }
}

// View UI/UiMenu/SecondPanel/UiVIPBuyPanel: Tr_bg (the popup, pops in), Lab_sure (Text: the buy
// button's label), Btn_Buy (buys "hole0001"), Btn_Close and Btn_Bg0 (close).
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// The VIP offer (no ads, rewards x1.5). The outcome of the purchase arrives through the "Pay"
    /// event, as for the coin pack.
    /// </summary>
    public class UiVIPBuyPanel : UiPanel
    {
        protected override void Awake()
        {
            base.Awake();
            ((Text)UIComponents["Lab_sure"]).text = MultiLanguageMgr.GetText(70017);
            EventControl.AddListener<bool, string>(this, "Pay", BuyVip_Callback);
        }

        public override void Show()
        {
            base.Show();
            AnimMgr.Enlarge((Transform)UIComponents["Tr_bg"], 1f, 0.3f);
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            SoundManager.PlaySound("tap_button");
            if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0")
            {
                Hide();
            }
            if (btn.name == "Btn_Buy")
            {
                SDKManager.Instance.Pay("hole0001");
            }
        }

        private void BuyVip_Callback(bool isSuccess, string text)
        {
            if (isSuccess && text == "hole0001")
            {
                HoleDataMgr.UserData.buyVip = true;
                UnitySingleton<SceneMgr>.Instance.Record();
                Hide();
            }
        }
    }
}

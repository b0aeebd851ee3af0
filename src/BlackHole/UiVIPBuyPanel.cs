// View UI/UiMenu/SecondPanel/UiVIPBuyPanel: Tr_bg (the popup, pops in), Lab_sure (Text: the buy
// button's label), Btn_Buy, Btn_Close and Btn_Bg0 (close).
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// The VIP offer (no ads, rewards x1.5). No VIP product is sold: buying only tells that the
    /// purchase could not be made, and VIP stays off.
    /// </summary>
    public class UiVIPBuyPanel : UiPanel
    {
        protected override void Awake()
        {
            base.Awake();
            ((Text)UIComponents["Lab_sure"]).text = MultiLanguageMgr.GetText(70017);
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
                PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
            }
        }
    }
}

// View UI/UiTips/UiUpLevelPanel: Tr_bg (the popup, pops in), Lab_Level (Text: the new level),
// Lab_Badge (Text: the rank's name, UserLevelConfig column 2), Tr_Bedge (children "1".."5", one per
// badge, each with 5 star children), Btn_Close and Btn_Bg0 (close).
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// The account level-up popup: the new level and its badge; closing it brings the menu's anchors
    /// back (the menu hides them before opening it).
    /// </summary>
    public class UiUpLevelPanel : UiPanel
    {
        public void UpdateUpLevelInfo(int level)
        {
            Show();
            ((Text)UIComponents["Lab_Level"]).text = level.ToString();
            if (ConfigMgr.UserLevelConfig.ContainsKey(level.ToString()))
            {
                ((Text)UIComponents["Lab_Badge"]).text = ConfigMgr.UserLevelConfig[level.ToString()].LT_Icon;
            }
            BasePlayerInfo.SetDuanweiAndXing((Transform)UIComponents["Tr_Bedge"], level);
            AnimMgr.Enlarge((Transform)UIComponents["Tr_bg"], 1f, 0.3f);
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            SoundManager.PlaySound("tap_button");
            if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0")
            {
                Hide();
                UiMenuPanel menu = PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>();
                if (menu != null && menu.Mediator != null)
                {
                    menu.Mediator.MainUIState(true);
                }
            }
        }
    }
}

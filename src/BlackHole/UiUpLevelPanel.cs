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
            ShowBadge((Transform)UIComponents["Tr_Bedge"], level);
            AnimMgr.Enlarge((Transform)UIComponents["Tr_bg"], 1f, 0.3f);
        }

        /// <summary>
        /// Levels 1 to 6: badges 1 and 2 with 3 stars each; later levels: 5 stars a badge from badge 3.
        /// </summary>
        private static void ShowBadge(Transform bedge, int level)
        {
            int badge = level <= 6 ? (level - 1) / 3 + 1 : (level - 7) / 5 + 3;
            int stars = level <= 6 ? (level - 1) % 3 + 1 : (level - 7) % 5 + 1;
            bedge.HideAllChild();
            Transform tier = bedge.Find(badge.ToString());
            if (tier == null)
            {
                return;
            }
            tier.gameObject.SetActive(true);
            tier.HideAllChild();
            for (int i = 0; i < stars && i < tier.childCount; i++)
            {
                tier.GetChild(i).gameObject.SetActive(true);
            }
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

/*
 * Reads the player's experience, level and coins from HoleDataMgr.UserData and applies a level-up
 * when current experience reaches the configured threshold. It draws the level as a section badge
 * with stars, plus an experience fill bar. Awake takes its widgets from UIComponents and listens
 * for "CoinUpdate". Show runs UserUpLevel first, so Level, CurExp and UpLevelNeedExp are up to
 * date before UpdatePlayerInfo draws them.
 */
using SoulEngine;
using SoulEngine.UI;
using BlackHole;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UIPlayerInfoPanel : UiPanel
    {
        public Transform TrBedge;
        public Image ExpSlider;
        public int DuanWei;

        public Text Lab_Coin;

        public GameObject Obj_Anchor_LeftUp;
        public int Level;
        public int CurExp;
        public int UpLevelNeedExp;
        public string Bedge;

        protected override void Awake()
        {
            base.Awake();
            Lab_Coin = (Text)UIComponents["Lab_Coin"];
            TrBedge = (Transform)UIComponents["Tr_Bedge"];
            ExpSlider = (Image)UIComponents["Img_Exp"];
            Obj_Anchor_LeftUp = (GameObject)UIComponents["Obj_Anchor_LeftUp"];
            EventControl.AddListener(this, "CoinUpdate", UserCoinUpdate);
        }

        private void UserCoinUpdate()
        {
            Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
        }

        public override void Show()
        {
            base.Show();
            UserUpLevel();
            UpdatePlayerInfo(Level, CurExp, UpLevelNeedExp);
        }

        //判断玩家升级
        public void UserUpLevel()
        {
            CurExp = HoleDataMgr.UserData.CurExp;
            Level = HoleDataMgr.UserData.Level;
            if (ConfigMgr.UserLevelConfig.ContainsKey(Level.ToString()))
            {
                // The threshold is looked up by the level as a string. With no entry,
                // UpLevelNeedExp keeps its earlier value, which is 0 on the first call.
                UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig[Level.ToString()].LT_Exp);
                Bedge = ConfigMgr.UserLevelConfig[Level.ToString()].LT_Icon;
            }
            // Only one level is gained per call. For example, CurExp 130 against 100 leaves 30 and
            // adds one level, and both values are written back to UserData.
            if (CurExp >= UpLevelNeedExp)
            {
                CurExp -= UpLevelNeedExp;
                Level += 1;
                HoleDataMgr.UserData.CurExp = CurExp;
                HoleDataMgr.UserData.Level = Level;
                // Past level 21 the new level is still saved, but the threshold is not refreshed
                // and no level-up popup appears.
                if (Level > 21)
                    return;
                if (ConfigMgr.UserLevelConfig.ContainsKey(Level.ToString()))
                {
                    UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig[Level.ToString()].LT_Exp);
                }
                PanelRoot.TipsPanel.NewChildPanel<UiUpLevelPanel>("UI/UiTips/UiUpLevelPanel").UpdateUpLevelInfo(Level);
            }
        }

        /// <summary>
        /// 更新玩家升级数据
        /// </summary>
        public void UpdatePlayerInfo(int level, int curExp, int maxExp)
        {
            if (level > 21)
                return;
            SetDuanweiAndXing(TrBedge, level);
            // Both values are cast to float so the ratio is not cut down to 0 by integer division.
            // For example, 30 of 100 fills 0.3.
            ExpSlider.fillAmount = (float)curExp / (float)maxExp;
            Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
        }

        private void SetDuanweiAndXing(Transform trParent, int level)
        {
            int sectionInd = 0;
            int starInd = 0;
            // Levels 1–6 use sections 1–2 with three stars each. Level 7 and above start at
            // section 3 with five stars each. For example, level 4 gives section 2, star 1, and
            // level 21 gives (14/5)+3 = section 5, star 5.
            if (level <= 6) 
            {
                sectionInd = (level - 1) / 3 + 1;
                starInd = (level - 1) % 3 + 1;
            }
            else
            {
                sectionInd = (level - 6 - 1) / 5 + 3;
                starInd = (level - 6 - 1) % 5 + 1;
            }

            // The section child is found by its number as its name. If there is no such child, the
            // badge stays fully hidden and DuanWei keeps its old value.
            trParent.HideAllChild();
            Transform trSection = trParent.Find(sectionInd.ToString());
            if (trSection == null)
                return;
            trSection.gameObject.SetActive(true);
            trSection.HideAllChild();
            for (int i = 0; i < starInd; i++)
            {
                trSection.GetChild(i).gameObject.SetActive(true);
            }
            DuanWei = sectionInd;
        }
    }
}

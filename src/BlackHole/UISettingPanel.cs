/*
 * Settings popup that mirrors four saved settings in HoleDataMgr.UserData.setting (music, sound
 * effects, shake and graphics level) as indicator objects that are active when the setting is on.
 * Each button click flips its setting and then re-syncs the matching indicator. The music toggle
 * also starts or stops the background sound. Awake fetches the widgets from UIComponents before it
 * calls Initialize, so the indicators match the saved values before the first Show. The static
 * SetGraphicLevel applies a graphics level without an open panel, mapping it onto the two entries
 * of Level and updating scene lighting and Unity's quality level together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using  Random = UnityEngine.Random;
using UnityEngine.UI;
using XXEngine;




namespace BlackHole
{
    public class UISettingPanel : UiPanel
    {
        public Button BtnClose;
        public Transform Tr_bg;
        public GameObject Obj_ckMusic;
        public GameObject Obj_yinxiao;
        public GameObject Obj_shake;
        public GameObject Obj_huazi;
        /// <summary>
        /// Only these two graphics levels are used: index 0 holds the low level 1 and index 1 holds
        /// the high level 5. SetGraphicLevel maps any requested value onto this list.
        /// </summary>
        public static List<int> Level = new List<int> { 1, 5};
        bool adsCanOpen;

        public UISettingPanel()
        {
        }
        protected override void Awake()
        {
            base.Awake();
            adsCanOpen = true;
            Tr_bg = (Transform)UIComponents["Tr_bg"];
            Obj_ckMusic = (GameObject)UIComponents["Obj_ckMusic"];
            Obj_yinxiao = (GameObject)UIComponents["Obj_yinxiao"];
            Obj_shake = (GameObject)UIComponents["Obj_shake"];
            Obj_huazi = (GameObject)UIComponents["Obj_huazi"];
            // Initialize dereferences the indicator fields, so it has to run after the lookups
            // above have assigned them.
            Initialize();
        }

        public override void Show()
        {
            base.Show();
           XXEngine.UnitySingleton<UMManager>.Instance.Event("tap_setting");
            // The panel scales from zero up to 1 over 0.3 s to pop in. The scale is reset on every
            // Show, so reopening the panel replays the animation.
            Tr_bg.localScale = new Vector3(0, 0, 0);
            Tr_bg.DOScale(1, 0.3f).SetEase(Ease.InOutBack); 
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            SoundManager.PlaySound("tap_button");
            // The close button and a tap on the background both dismiss the panel. The checks
            // below are separate ifs, and each one compares against a different button name.
            if (btn.name == "Btn_Close" || btn.name == "Btn_SettingBG")
            {
                Close();
            }
            if (btn.name == "Btn_huazhi")
            {
                // Graphics toggles only between 5 and 1. Any other stored value, for example 3,
                // becomes 5 on the first tap.
                if (HoleDataMgr.UserData.setting.GraphicLevel == 5)
                {
                    HoleDataMgr.UserData.setting.GraphicLevel = 1;
                }
                else
                {
                    HoleDataMgr.UserData.setting.GraphicLevel = 5;
                }
                // Lighting, the Unity quality level and the indicator are all read from the value
                // just written. Level 5 means lights on, quality index 5 and the indicator shown;
                // level 1 means the opposite.
                SceneMgr.Instance.ActiveLight(HoleDataMgr.UserData.setting.GraphicLevel == 5);
                QualitySettings.SetQualityLevel(HoleDataMgr.UserData.setting.GraphicLevel);

                Obj_huazi.SetActive(HoleDataMgr.UserData.setting.GraphicLevel == 5);
            }
            if (btn.name == "Btn_shake")
            {
                // A stored value other than 0 or 1 is left unchanged by this branch, and the
                // indicator then shows as off.
                if (HoleDataMgr.UserData.setting.ShockOpen == 1)
                {
                    HoleDataMgr.UserData.setting.ShockOpen = 0;
                }
                else if(HoleDataMgr.UserData.setting.ShockOpen == 0)
                {
                    HoleDataMgr.UserData.setting.ShockOpen = 1;
                }
                Obj_shake.SetActive(HoleDataMgr.UserData.setting.ShockOpen == 1);
            }
            if (btn.name == "Btn_music")
            {
                // Besides flipping the flag, this stops or starts the background track, so the
                // change is heard immediately.
                if (HoleDataMgr.UserData.setting.Music == 1)
                {
                    HoleDataMgr.UserData.setting.Music = 0;
                    SoundManager.StopBgSound();
                }
                else if (HoleDataMgr.UserData.setting.Music == 0)
                {
                    HoleDataMgr.UserData.setting.Music = 1;
                    SoundManager.PlayBgSound();
                }
                Obj_ckMusic.SetActive(HoleDataMgr.UserData.setting.Music == 1);
            }
            if (btn.name == "Btn_yinxiao")
            {
                if (HoleDataMgr.UserData.setting.Sound == 1)
                {
                    HoleDataMgr.UserData.setting.Sound = 0;
                }
                else if (HoleDataMgr.UserData.setting.Sound == 0)
                {
                    HoleDataMgr.UserData.setting.Sound = 1;
                }
                Obj_yinxiao.SetActive(HoleDataMgr.UserData.setting.Sound == 1);
            }

            if (btn.name == "Btn_Reset" )
            {
              

            }
        }
        protected void Initialize()
        {
            // Each indicator is shown only when its setting holds the "on" value: 1 for the flags
            // and 5 for graphics.
            Obj_ckMusic.SetActive(HoleDataMgr.UserData.setting.Music == 1);
            Obj_yinxiao.SetActive(HoleDataMgr.UserData.setting.Sound == 1);
            Obj_shake.SetActive(HoleDataMgr.UserData.setting.ShockOpen == 1);
            Obj_huazi.SetActive(HoleDataMgr.UserData.setting.GraphicLevel == 5);
        }
        protected void Click()
        {

            Close();
        }

        public static void SetGraphicLevel(int graphicLevel)
        {
            Debug.LogError("SetGraphicLevel ===== " + graphicLevel); 
            // Example: an argument of 1 gives index 0, which means lights off and quality 1. An
            // argument of 5 gives index 1, which means lights on and quality 5. Any other value,
            // such as 3, is not found in Level, is coerced to index 1 and is applied as level 5.
            int levelIndex = Level.IndexOf(graphicLevel);
            if(levelIndex == -1) 
            {
                levelIndex=1;
                HoleDataMgr.UserData.setting.GraphicLevel = Level[levelIndex];
            }
            // At this point levelIndex is 0 or 1, so the modulo by Level.Count leaves it
            // unchanged.
            HoleDataMgr.UserData.setting.GraphicLevel =  Level[(levelIndex) % (Level.Count)];
            SceneMgr.Instance.ActiveLight(!(levelIndex==0));
            QualitySettings.SetQualityLevel(Level[(levelIndex) % (Level.Count)]);
		}
    }
}

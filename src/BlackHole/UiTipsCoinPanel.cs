/*
 * Coin tip popup. Init picks one of two icon objects, sets the text, stores an optional callback
 * and shows the panel. Show raises the panel above its siblings and passes Hide to
 * AnimMgr.EnlargeAndCancleByOver on the background. Hide runs the stored callback, and tapping
 * Btn_BG closes the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiTipsCoinPanel : SoulEngine.UI.UiPanel
    {
        public Text Lab_Content;
        public Image Img_bg;
        public GameObject obj_addCoin;
        public GameObject obj_TipsCoin;

        private Action callBack;
        protected override void Awake()
        {
            base.Awake();
            Img_bg = (Image)UIComponents["Img_bg"];
            Lab_Content = (Text)UIComponents["Lab_Content"];
            obj_addCoin = (GameObject)UIComponents["Obj_addCoin"];
            obj_TipsCoin = (GameObject)UIComponents["Obj_TipsCoin"];
        }
        public override void Show()
        {
            base.Show();
            transform.SetAsLastSibling();
            // The background animation gets Hide as its delegate, so the stored callback runs
            // through Hide rather than from here.
            AnimMgr.EnlargeAndCancleByOver(Img_bg.transform, 1, 0.2f, 0.5f, Hide);
        }
        public void Init(string content, bool tips = false, System.Action _callback = null)
        {
            // With tips true only obj_TipsCoin is active, and with false only obj_addCoin is
            // active.
            obj_addCoin.SetActive(!tips);
            obj_TipsCoin.SetActive(tips);
            Lab_Content.text = content;
            // The callback is stored before Show so it is already set if the animation calls Hide.
            this.callBack = _callback;
            Show();
        }
        public override void Hide()
        {
            base.Hide();
            if (callBack != null)
            {
                callBack();
            }
        }
        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_BG")
            {
                Close();
            }
        }
    }
}

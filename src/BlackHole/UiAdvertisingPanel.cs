/*
 * Offers a full-screen video ad: Btn_Sure requests the "FullScreenVideo" ad, and Btn_X or Btn_BG
 * close the panel immediately. Awake calls Close(false) right after base setup.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiAdvertisingPanel : UiPanel
    {
    

        protected override void Awake()
        {
            base.Awake();
            Close(false);
            
           
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Sure")
            {
                XXEngine.UnitySingleton<AdManager>.Instance.ShowAd("FullScreenVideo");
            }

            // Btn_BG lets a tap on the backdrop dismiss the panel like the X button.
            if (btn.name == "Btn_X" || btn.name == "Btn_BG")
            {
                CloseImmediate(false);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventControl.RemoveListener(this);
        }
    }
}

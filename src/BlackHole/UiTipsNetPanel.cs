/*
 * Popup for a network notice. Show brings the panel to the front, kills tweens still running on
 * its transform and replays an enlarge animation. It shows a fixed default message unless Init has
 * just supplied text.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;
namespace BlackHole
{
    public class UiTipsNetPanel : UiPanel
    {
        public Text Lab_Content;
        /// <summary>
        /// Set by Init for exactly one Show; Show clears it, so the next plain Show restores the
        /// default message.
        /// </summary>
        private bool isInit;

        public UiTipsNetPanel() { }
        protected override void Awake()
        {
            base.Awake();
            Lab_Content = UIComponents["Lab_Content"] as Text;
        }

        public override void Show()
        {
            base.Show();

            if (!isInit)
            {
                Lab_Content.text = "网络开小差了";
            }
            transform.SetAsLastSibling();
            // Killing earlier tweens first stops a repeated Show from stacking a second enlarge
            // animation on the same transform.
            transform.DOKill();
            AnimMgr.EnlargeAndCancleByOver(transform);
            isInit = false;
        }
        public void Init(string desc)
        {
            isInit = true;
            // The text is set before Show, so the isInit check there leaves it in place.
            Lab_Content.text = desc;
            Show();
        }
        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_BG")
            {
                Close(false);
            }
        }
    }
}

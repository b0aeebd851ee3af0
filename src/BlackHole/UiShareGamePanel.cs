/*
 * Shows a share-progress panel. RequestShow opens the panel, copies the player's share count from
 * user data and calls ShowContent. ShowContent pops the background in with a scale tween, maps the
 * count to a fixed fill fraction on the progress image and sets the button label from localized
 * text 70010. Pressing the share button dispatches the "RandomMainBtn" event and closes the panel.
 * The close and backdrop buttons only close it.
 */
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;
using XXEngine;
using DG.Tweening;
namespace BlackHole
{
    public class UiShareGamePanel : UiPanel
    {
        public Image Img_Skin;
        public Transform Tr_bg;
        public Text Lab_sure;

        public GameObject Obj_getskin;
        public GameObject Obj_getcoin;
        public Image Img_process;

        public UiShareGamePanel()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            // Each `as` cast yields null when the stored object is not of the field's type, so a
            // mismatched entry only shows up later as a null reference.
            Img_Skin = UIComponents["Img_Skin"] as Image;
            Tr_bg = UIComponents["Tr_bg"] as Transform;
            Lab_sure = UIComponents["Lab_sure"] as Text;
            Obj_getskin = UIComponents["Obj_getskin"] as GameObject;
            Obj_getcoin = UIComponents["Obj_getcoin"] as GameObject;
            Img_process = UIComponents["Img_process"] as Image;
        }

        /// <summary>
        /// Snapshot of the share count, taken in RequestShow just before ShowContent reads it.
        /// </summary>
        int shareCount;
        public override void Show()
        {
            base.Show();
        }

        public void ShowContent()
        {
            // Starting from zero scale lets the tween grow the panel to full size over 0.3 s.
            Tr_bg.localScale = new Vector3(0, 0, 0);
            Tr_bg.DOScale(1, 0.3f).SetEase(Ease.OutExpo);
            // This default stays for counts outside 0–5 (negative or above five) because the
            // switch has no default case. Example: a count of 3 gives a fill of 0.612.
            Img_process.fillAmount = 0.05f;

            switch (shareCount)
            {
                case 0: Img_process.fillAmount = 0.05f; break;
                case 1: Img_process.fillAmount = 0.183f; break;
                case 2: Img_process.fillAmount = 0.405f; break;
                case 3: Img_process.fillAmount = 0.612f; break;
                case 4: Img_process.fillAmount = 0.834f; break;
                case 5: Img_process.fillAmount = 1f; break;
            }
            RefreshBtn();
        }
        protected override void Update()
        {
            base.Update();
        }
        void RefreshBtn()
        {
            Lab_sure.text = MultiLanguageMgr.GetText(70010);
        }
        public void RequestShow()
        {
            // Show runs first, then shareCount is read; ShowContent must come last because it
            // depends on that value.
            Show();

            shareCount = HoleDataMgr.UserData.shareCount;
            ShowContent();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            // These are separate ifs rather than else-if; any other button name falls through with
            // only the base handling.
            if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0")
            {
                Close(false);
            }

            if (btn.name == "Btn_Share")
            {
                // The event is dispatched before the panel closes.
                EventControl.Dispatch(this, "RandomMainBtn");
                Close(false);
            }
        }

        void Share()
        {
        }

    }
}

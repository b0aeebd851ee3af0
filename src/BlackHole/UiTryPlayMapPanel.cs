/*
 * Previews a locked map and unlocks it with a rewarded ad. ShowTryPlayMap hides every map preview,
 * then activates the child named by the map id and, inside it, the child named by the current
 * language's integer value. After that the background pops in. The unlock button plays a
 * "RewardVideo" ad with AdsDone as its callback. AdsDone closes the panel and dispatches
 * "ChooseLevel" with mapId and true.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using XXEngine;
namespace BlackHole
{
    public class UiTryPlayMapPanel : UiPanel
    {
        public Transform Tr_bg;
        public Transform Tr_TryMap;
        /// <summary>
        /// The id sent with "ChooseLevel". ShowTryPlayMap's argument only selects the visual, and
        /// this class never assigns mapId, so a caller has to set it.
        /// </summary>
        public int mapId;
        public UiTryPlayMapPanel()
        {
            
        }

        protected override void Awake()
        {
            base.Awake();
            Tr_bg = UIComponents["Tr_bg"] as Transform;
            Tr_TryMap = UIComponents["Tr_TryMap"] as Transform;
        }

        public override void Show()
        {
            base.Show();
            Tr_bg.localScale = new Vector3(0, 0, 0);
            Tr_bg.DOScale(1, 0.3f).SetEase(Ease.OutExpo);
        }

        public void ShowTryPlayMap(int mapid)
        {
            Tr_TryMap.HideAllChild();
            // Requires a child named exactly by the id. Find returns null otherwise, and the next
            // dereference throws.
            Transform tr = Tr_TryMap.Find(mapid.ToString());
            Debug.Log(mapid + "  === ShowTryPlayMap");
            tr.gameObject.SetActive(true);
            tr.HideAllChild();
            // The enum is cast to int and turned into text. For example, an LType whose value is 2
            // activates the child named "2".
            string language = ((int)MultiLanguageMgr.LType).ToString();
            tr.Find(language).gameObject.SetActive(true);
            Show();
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0")
            {
                Close(false);
            }
            if (btn.name == "Btn_Unlock")
            {
                // The unlock only happens through AdsDone, which is passed as the ad's completion
                // callback.
                AdManager.Instance.ShowAd("RewardVideo", AdsDone);
            }
        }
        void AdsDone()
        {
            Debug.Log(" AdsDone ====  " + this.name);
            // close
            CloseImmediate(false);
            // The panel is closed before "ChooseLevel" is dispatched.
            EventControl.Dispatch<int, bool>(this, "ChooseLevel", mapId, true);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unregisters this panel from EventControl so a destroyed panel stays out of its
            // listeners.
            EventControl.RemoveListener(this);
        }
    }
}

/*
 * Shows a pop-in offer to watch a full-screen video for an award bonus, logging analytics events
 * on show, close, tap and use. Closing the panel counts a refusal in CommonData. A finished ad
 * resets that count, sets awardAdd, and switches the menu panel's award-add state on.
 */
using System;
using DG.Tweening;
using SoulEngine.UI;
using UnityEngine.UI;
using UnityEngine;
using SoulEngine;
using XXEngine;

public class UiHoleAdsPanel : UiPanel {
    public Transform Tr_bg;

    public Button Btn_Pay;

    public GameObject Obj_cntitle;

    public GameObject Obj_entitle;

    System.Action callback;

    protected override void Awake() {
        base.Awake();
        Tr_bg = UIComponents["Tr_bg"] as Transform;
        Btn_Pay = UIComponents["Btn_Pay"] as Button;
        Obj_cntitle = UIComponents["Obj_cntitle"] as GameObject;
        Obj_entitle = UIComponents["Obj_entitle"] as GameObject;
    }

    public override void Show() {
        base.Show();
        UMManager.Instance.Event("powerup_show");
        Tr_bg.localScale = new Vector3(0, 0, 0);
        Tr_bg.DOScale(1, 0.3f).SetEase(DG.Tweening.Ease.OutExpo);

        // Each title is active only for its own language; for any other LType both stay hidden.
        Obj_cntitle.SetActive(BlackHole.MultiLanguageMgr.LType == BlackHole.LanguageType.Chinese);
        Obj_entitle.SetActive(BlackHole.MultiLanguageMgr.LType == BlackHole.LanguageType.English);
    }

    public override void BtnClick(GameObject btn) {
        base.BtnClick(btn);
        SoundManager.PlaySound("tap_button");

        if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0") {
            UMManager.Instance.Event("powerup_close");
            // Each close adds one to closeAwardCount and marks closeAward; AdsDone later resets
            // both.
            BlackHole.CommonData.closeAwardCount++;
            BlackHole.CommonData.closeAward = true;
            Hide();

            // The callback is optional, and a null one is skipped.
            if (callback != null) {
                callback();
            }
        }
        if (btn.name == "Btn_Pay") {
            UMManager.Instance.Event("powerup_tap");
            // Without a ready full-screen video, a network tip appears and the panel stays open.
            if (!AdManager.Instance.IsReady("FullScreenVideo")) {
                PanelRoot.TipsPanel.NewChildPanel<BlackHole.UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                return;
            }
            AdManager.Instance.ShowAd("FullScreenVideo", AdsDone);
            // The panel hides as soon as the ad is requested; the award is granted later in
            // AdsDone, which is passed as the ad callback.
            Hide();
        }
    }

    void AdsDone() {
        UMManager.Instance.Event("powerup_use");
        // Clears the refusal tracking set on close, so one watched ad cancels all earlier closes,
        // for example turning a count of 3 into 0.
        BlackHole.CommonData.closeAwardCount = 0;
        BlackHole.CommonData.closeAward = false;
        BlackHole.CommonData.awardAdd = true;
        PanelRoot.WinPanel.GetChildPanel<BlackHole.UiMenuPanel>().Mediator.AwardAddState(true);
    }

}

/*
 * Map-unlock popup. ShowUnLockMap stores the id and callback, activates only the Tr_TryMap child
 * whose name parses to that id, and shows the panel with a scale pop. The close and background
 * buttons close the panel and run the callback. Btn_Unlock also sets the user's current map to the
 * id, then dispatches ChooseLevel with that id and false.
 */
using System;
using DG.Tweening;
using SoulEngine;
using UnityEngine;

public class UiUnlockMapPanel : SoulEngine.UI.UiPanel
{
    public Transform Tr_bg;
    public Transform Tr_TryMap;

    public int index;

    private Action callback;

    protected override void Awake()
    {
        base.Awake();
        Tr_bg = (Transform)UIComponents["Tr_bg"];
        Tr_TryMap = (Transform)UIComponents["Tr_TryMap"];
    }

    public override void Show()
    {
        base.Show();
        // Scale starts at zero, so each Show pops from nothing to full size over 0.3 seconds.
        Tr_bg.transform.localScale = new Vector3(0f, 0f, 0f);
        Tr_bg.transform.DOScale(1f, 0.3f).SetEase(Ease.OutExpo);
    }

    public void ShowUnLockMap(int id, Action _callback = null)
    {
        index = id;
        callback = _callback;

        for (int i = 0; i < Tr_TryMap.childCount; i++)
        {
            Transform child = Tr_TryMap.GetChild(i);
            // Every child name must parse as an integer, or int.Parse throws.
            int _cid = int.Parse(child.name);
            if (_cid == index)
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
        Show();
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        if (btn.name == "Btn_Close" || btn.name == "Btn_Bg0")
        {
            Close();
            if (callback != null)
                callback.Invoke();
        }
        if (btn.name == "Btn_Unlock")
        {
            // The id is set before dispatching, so ChooseLevel carries the new map id.
            BlackHole.HoleDataMgr.UserData.CurMapId = index;
            Close();
            if (callback != null)
                callback.Invoke();
            EventControl.Dispatch(this, "ChooseLevel", BlackHole.HoleDataMgr.UserData.CurMapId, false);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // On destroy, removes event listeners registered under this panel.
        EventControl.RemoveListener(this);
    }
}

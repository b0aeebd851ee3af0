/*
 * Skin selection panel that builds one UiSkinItem per skin config row, places each in one of four
 * grids by the row's level, and refreshes them on every Show. It keeps the trial state shared with
 * the cells. trySkinList holds skins unlocked by rewarded videos, trySkinItem is a random locked
 * skin offered for trial when a full-screen video is ready, and CommonData carries the running
 * trial id. Event listeners clear the trial list and complete the purchase of skin 25, which
 * UiSkinItem starts.
 */
using Boo.Lang;
using BlackHole;
using SoulEngine;
using SoulEngine.UI;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using XXEngine;

public class UiSkinPanel : UiPanel
{
    public Transform Tr_Skin;

    public GameObject Obj_ballItem;

    public GameObject Obj_Grid1;
    public GameObject Obj_Grid2;
    public GameObject Obj_Grid3;
    public GameObject Obj_Grid4;

    RectTransform RectTr_Content;
    ScrollRect ScrlRect_skin;

    List<UiSkinItem> skinItemList = new List<UiSkinItem>();
    public List<UiSkinItem> trySkinList = new List<UiSkinItem>();

    List<UiSkinItem> unlockList;
    public UiSkinItem trySkinItem;

    public Material greyMat;
    public bool watchSkinAds=false;


    protected override void Awake()
    {
        base.Awake();

        Tr_Skin = (Transform)UIComponents["Tr_Skin"];

        Obj_ballItem = (GameObject)UIComponents["Obj_ballItem"];

        Obj_Grid1 = (GameObject)UIComponents["Obj_Grid1"];
        Obj_Grid2 = (GameObject)UIComponents["Obj_Grid2"];
        Obj_Grid3 = (GameObject)UIComponents["Obj_Grid3"];
        Obj_Grid4 = (GameObject)UIComponents["Obj_Grid4"];

        RectTr_Content = UnityExtend.GetChildByName(transform, "RectTr_Content").GetComponent<RectTransform>();
        ScrlRect_skin = UnityExtend.GetChildByName(transform, "ScrlRect_skin").GetComponent<ScrollRect>();

        // Both listeners are registered with this panel as owner and are removed in OnDestroy.
        EventControl.AddListener(this, "ClearTrySkin", ClearTrySkinList);

        EventControl.AddListener<bool, string>(this, "Pay", BuySkin_Callback);

        greyMat = Resources.Load<Material>("Shader/UIGrey");
    }

    public override void Show()
    {
        base.Show();

        UMManager.Instance.Event("tap_skin");

        HoleDataMgr.UserData.lastOperate = "last_skin";
        RefreshItem();

        // Forces a layout pass after the refresh, so the content size is current before the scroll
        // position is set.
        Canvas.ForceUpdateCanvases();

        // Scroll offset by saved skin id: below 12 gives 0, 12 to 22 gives 806, and 23 or above
        // gives 1010.
        if(HoleDataMgr.UserData.CurSkin < 12)
        {
            RectTr_Content.anchoredPosition = new Vector2(0, 0);
        }
        else if(HoleDataMgr.UserData.CurSkin >= 12  && HoleDataMgr.UserData.CurSkin < 23)
        {
            RectTr_Content.anchoredPosition = new Vector2(0, 806);
        }
        else
        {
            RectTr_Content.anchoredPosition = new Vector2(0, 1010);
           
        }




        if (AdManager.Instance.IsReady("FullScreenVideo") && unlockList != null && unlockList.Count > 0)
        {
            trySkinItem = null;

            // Random.Range with int bounds excludes the upper bound, so with 5 candidates it picks
            // an index from 0 to 4.
            trySkinItem = unlockList[Random.Range(0, unlockList.Count)];
            trySkinItem.TrySkin();

            UMManager.Instance.Event("show_freeskin");
        }
    }

    /// <summary>
    /// 刷新Item
    /// </summary>
    public void RefreshItem()
    {
        // Rebuilt on every refresh, so it holds only the current candidates.
        unlockList = new List<UiSkinItem>();

        if (skinItemList == null || skinItemList.Count <= 0)
        {
            GameObject[] levels = new GameObject[] { Obj_Grid1, Obj_Grid2, Obj_Grid3, Obj_Grid4 };

            // Looks rows up by the keys "0", "1" and so on up to Count - 1, so config keys must
            // run from 0 without gaps. Column 9 must be 1 to 4 to index a grid.
            for (int m = 0; m < ConfigMgr.SkinConfig.Count; m++)
            {
                int level = int.Parse(ConfigMgr.SkinConfig[m.ToString()][9]);

                GameObject parent = levels[level - 1];
                GameObject go = parent.CreateLocalChild(Obj_ballItem);
                go.SetActive(true);
                var item = go.AddComponent<UiSkinItem>();
                item.enabled = true;
                // id is set before Init, which uses it as the config key.
                item.id = int.Parse(ConfigMgr.SkinConfig[m.ToString()].ID);
                item.Init(this);
                skinItemList.Add(item);

                AddUnlockList(item);
            }
        }
        else
        {
            foreach (var item in skinItemList)
            {
                item.RefreshItem();

                AddUnlockList(item);
            }
        }            
    }

    /// <summary>
    /// 添加未激活皮肤可试用列表
    /// </summary>
    /// <param name="uiSkinItem"></param>
    private void AddUnlockList(UiSkinItem uiSkinItem)
    {
        // A cell is a trial candidate only when a full-screen video is ready, the skin is not
        // owned, and it is not in the trial list.
        if (AdManager.Instance.IsReady("FullScreenVideo")  &&  HoleDataMgr.UserData.IsGetSkin(uiSkinItem.id) == false && TrySkinList(uiSkinItem.id) == null)
        {
            unlockList.Add(uiSkinItem);
        }
    }

    /// <summary>
    /// 判断当前选中皮肤是否是试用中的
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public UiSkinItem TrySkinList(int id)
    {
        if (trySkinList != null && trySkinList.Count > 0)
        {
            // Linear search by id. It returns null when the list is empty or has no match, and
            // callers use this as a membership test.
            for (int i = 0; i < trySkinList.Count; i++)
            {
                if (trySkinList[i].id == id)
                {
                    return trySkinList[i];
                }
            }
        }

        return null;
    }

    public void SwitchSkin()
    {
        if (skinItemList != null && skinItemList.Count > 0)
        {
            foreach (var item in skinItemList)
            {
                item.SwitchSkin();
            }
        }
    }

    public UiSkinItem tempBuyItem;

    private void BuySkin_Callback(bool isSuccess, string text)
    {

        Log.Debug("买稀有皮肤："+ text);

        // Acts only on success, and only for the same product string that UiSkinItem passed to
        // Pay.
        if (isSuccess && text == "helo3.")
        {
            HoleDataMgr.UserData.UnlockSkinCount++;

            HoleDataMgr.UserData.buySkin = true;
            
            // Ownership and the unlock event for skin 25 are applied only while it is not owned.
            // tempBuyItem is the cell whose buy button started the payment.
            if (HoleDataMgr.UserData.IsGetSkin(25)== false)
            {
                HoleDataMgr.UserData.UpdateSkin(25, true);


                EventControl.Dispatch<int>(this, "Skin_Unlock", 25);

                tempBuyItem.Btn_buyIt.gameObject.SetActive(false);               
            }          
        }
    }

    public void SwitchTipsSkin(int id)
    {
        if (skinItemList != null && skinItemList.Count > 0)
        {
            foreach (var item in skinItemList)
            {
                // Hides the tip of every cell except the one with this id.
                if( item.id != id)
                {
                    item.TipsState(false);
                }               
            }
        }
    }


    void SetScrollGrid()
    {
        RectTr_Content.sizeDelta = new Vector2(0, 2000);
    }

    #region 按钮

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);

        if (btn.name == "Btn_Bg0" || btn.name == "Btn_Close")
        {
            SoundManager.PlaySound("tap_button");
            // An offered trial that was not taken is reverted to the locked look before closing;
            // taken trials stay in the list.
            if (trySkinItem != null && TrySkinList(trySkinItem.id) == null)
            {
                trySkinItem.ResetTrySkin();
                trySkinItem = null;
            }
            Hide();

            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
        }
    }

    #endregion


    public void TryUsingAdsCallBack()
    {
        UMManager.Instance.Event("use_freeskin");

        // CommonData.tryUsingSkinId was set by the cell's ad callback just before this call.
        UiSkinItem tryUsingItem = null;
        foreach (var item in skinItemList)
        {
            if (item.id == CommonData.tryUsingSkinId)
            {
                tryUsingItem = item;
                break;
            }
        }

        if (trySkinList != null && trySkinList.Count > 0)
        {
            // Earlier trial skins lose their in-use look but stay in the list, so they can still
            // be selected.
            foreach (var item in trySkinList)
            {
                item.CurSkinChange();
            }
        }


        trySkinList.Add(tryUsingItem);

        CommonData.IsTryUsingSkin = true;

        tryUsingItem.TryUsingCallBack_Click();

        watchSkinAds = true;

        // Takes the in-use look off the saved skin's cell, since the trial now shows as in use.
        ChangeSkinState(HoleDataMgr.UserData.CurSkin);
    }

    public void ChangeSkinState(int id)
    {
        if (skinItemList != null && skinItemList.Count > 0)
        {
            foreach (var item in skinItemList)
            {
                if (item.id == id)
                {
                    item.CurSkinChange();
                    break;
                }
            }
        }
    }


    /// <summary>
    /// 重置Item的状态
    /// </summary>
    public void ClearTrySkinList()
    {
        // A new empty list replaces the old one instead of null, because cells read
        // trySkinList.Count directly. Cell visuals are not changed here.
        trySkinItem = null;
        trySkinList = null;
        trySkinList = new List<UiSkinItem>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Pairs with the listener registrations made in Awake.
        SoulEngine.EventControl.RemoveListener(this);
    }
}

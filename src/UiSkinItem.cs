/*
 * One cell of the skin grid, created by UiSkinPanel, which sets id before calling Init. The cell
 * loads its icon and then picks one look: in use, a level frame from the config, greyed when
 * locked, or a trial offer with a try button. That choice reads owned skins in the user data, the
 * trial fields in CommonData, and the panel's trial list and offered item. Clicks write back to
 * that state and ask the panel to refresh every cell. Trials come through a rewarded video, and
 * the buy button sends a payment request whose result the panel handles.
 */
using Boo.Lang;
using UnityEngine;
using DG.Tweening;
using SoulEngine;
using BlackHole;
using XXEngine;
using UnityEngine.UI;

public class UiSkinItem : MonoBehaviour
{
    public int id;
    public string[] skinConfig;
    public UiSkinPanel skinPanel;

    Button Btn_Bg;          //选择按钮
    GameObject Obj_using;   //使用中
    GameObject Obj_Tips;   //提示文本
    Text Lab_Tips;


    Text usingText;

    Image Img_skin;

    GameObject Defalut1;    //白铜
    GameObject Defalut2;    //黄金
    GameObject Defalut3;    //铂金
    GameObject Defalut4;    //钻石

    GameObject Active;
    GameObject Gray;

    Button Btn_tryUse;      //免费试用;

    GameObject Obj_Xing;
    GameObject Obj_Gold;
    GameObject Obj_Vip;
    public Button Btn_buyIt;

    bool isClickItem;

    // Use this for initialization
    void Awake()
    {
        Btn_Bg = UnityExtend.GetChildByName(transform, "Btn_Bg").GetComponent<Button>();
        Obj_using = UnityExtend.GetChildByName(transform, "Obj_using").gameObject;
        usingText = Obj_using.GetComponentInChildren<Text>();
        Obj_Tips = UnityExtend.GetChildByName(transform, "Obj_Tips").gameObject;
        Lab_Tips=Obj_Tips.GetComponentInChildren<Text>();

        Img_skin = UnityExtend.GetChildByName(transform, "Img_skin").GetComponent<Image>();

        Defalut1 = transform.Find("Btn_Bg/Defalut1").gameObject;
        Defalut2 = UnityExtend.GetChildByName(transform, "Btn_Bg/Defalut2").gameObject;
        Defalut3 = transform.Find("Btn_Bg/Defalut3").gameObject;
        Defalut4 = UnityExtend.GetChildByName(transform, "Btn_Bg/Defalut4").gameObject;

        Active = UnityExtend.GetChildByName(transform, "Btn_Bg/Active").gameObject;
        Gray = UnityExtend.GetChildByName(transform, "Btn_Bg/Gray").gameObject;

        Btn_tryUse = UnityExtend.GetButtonByName(transform, "Btn_tryUse");

        Obj_Xing = UnityExtend.GetChildByName(transform, "Obj_Xing").gameObject;
        Obj_Gold = UnityExtend.GetChildByName(transform, "Obj_Gold").gameObject;
        Obj_Vip = UnityExtend.GetChildByName(transform, "Obj_Vip").gameObject;
        Btn_buyIt= UnityExtend.GetChildByName(transform, "Btn_buyIt").GetComponent<Button>();

        usingText.text = MultiLanguageMgr.GetText(10404);
    }


    void Start()
    {
        Btn_Bg.onClick.RemoveAllListeners();
        Btn_Bg.onClick.AddListener(SwitchSkin_Click);

        Btn_tryUse.onClick.RemoveAllListeners();
        Btn_tryUse.onClick.AddListener(TryUsing_Click);

        Btn_buyIt.onClick.RemoveAllListeners();
        Btn_buyIt.onClick.AddListener(BtnSkin_Click);

    }

    void BtnSkin_Click()
    {
        Debug.LogError("  BtnSkin_Click ==== ");
        // Stored so the panel's Pay event handler can hide this cell's buy button on success; the
        // payment result arrives through that event, not here.
        skinPanel.tempBuyItem = this;
        SDKManager.Instance.Pay("helo3.");
    }



    #region 按钮点击

    void SwitchSkin_Click()
    {
        SoundManager.PlaySound("tap_button");

        isClickItem = true;
        // The shake ends by setting scale back to one, so the icon returns to its normal size.
        Img_skin.transform.DOShakeScale(0.6f, 0.6f, 10).SetEase(Ease.OutCirc).OnComplete(() => { Img_skin.transform.localScale=Vector3.one; });

        bool unLock = HoleDataMgr.UserData.IsGetSkin(id);
        // The cell acts as a selection when it is owned, when it is the running trial skin, or
        // when it is in the panel's trial list.
        if (unLock || (CommonData.IsTryUsingSkin && CommonData.tryUsingSkinId == id) || skinPanel.TrySkinList(id) != null)
        {          
            var trySkin = skinPanel.TrySkinList(id);
            // An owned skin becomes the saved skin and any trial is switched off. A trial-list
            // item becomes the running trial. A cell that is only the current trial id changes
            // nothing before the refresh.
            if (unLock)
            {
                HoleDataMgr.UserData.CurSkin = id;
                CommonData.IsTryUsingSkin = false;
            }
            else if (trySkin != null)
            {
                CommonData.IsTryUsingSkin = true;
                CommonData.tryUsingSkinId = id;
            }

            skinPanel.SwitchSkin();
        }
        else
        {
            // Locked ids 23, 24 and 25 pop up their own tip and hide the others. Any other locked
            // cell hides every tip by passing -1, which only matches an item whose id is -1.
            if( id == 23 || id == 24 || id == 25)
            {
                TipsState(true);
                skinPanel.SwitchTipsSkin(id);
            }
            else
            {
                skinPanel.SwitchTipsSkin(-1);
            }           
        }

        
    }

    public void TipsState(bool state)
    {
        if (state)
        {          
            // Starts from scale zero so the tip pops in over 0.25 seconds.
            Obj_Tips.transform.localScale = Vector3.zero;
            Obj_Tips.SetActive(true);
            Obj_Tips.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutCirc);
             
        }
        else
        {
            Obj_Tips.SetActive(false);
           
        }  
    }
   

    #endregion

    public void Init(UiSkinPanel _skinPanel)
    {
        skinPanel = _skinPanel;
        // id must already be set because it is the config key; the panel assigns it just before
        // calling Init.
        skinConfig = ConfigMgr.SkinConfig[id.ToString()];

        RefreshItem();

        Obj_Xing.SetActive(false);
        Obj_Gold.SetActive(false);
        Obj_Vip.SetActive(false);
        // The buy button appears only on id 25, and only while that skin is not owned.
        Btn_buyIt.gameObject.SetActive(id == 25 && !HoleDataMgr.UserData.IsGetSkin(id));

        string starText = MultiLanguageMgr.GetText(51001);
        string coinText = MultiLanguageMgr.GetText(51002);
        // The tip text is a language-table prefix plus +50%, with the coin label for 23 and 25 or
        // the star label for 24. Other ids leave the text unchanged.
        if (id == 23 || id == 25)
        {
            Lab_Tips.text = MultiLanguageMgr.GetText(70024) +  coinText + " +50%";
        }
        else if(id==24)
        {
            Lab_Tips.text = MultiLanguageMgr.GetText(70024) + starText + " +50%";
        }
        
    }
    public void RefreshItem()
    {
        GameObject go = null;
        // Ids below 6 load the prefab named after the id; other ids use the icon column of their
        // config row.
        if (id < 6)
        {
            go = Resources.Load<GameObject>("Prefabs/UiSkins/" + id);
        }
        else
        {
            go = Resources.Load<GameObject>("Prefabs/UiSkins/" + skinConfig[(int)SkinConfig.ic]);
        }
        Img_skin.sprite = go.GetComponent<Image>().sprite;

        RectTransform rect = Img_skin.transform.GetComponent<RectTransform>();
        Sprite sprite = Img_skin.sprite;
        // Fits the sprite into a 128-unit box and keeps its aspect: a 256 x 128 sprite gives 128 x
        // 64, and a 100 x 200 sprite gives 64 x 128.
        if (sprite.rect.width / sprite.rect.height > 1)
        {
            rect.sizeDelta = new Vector2(128, sprite.rect.height * 128 / sprite.rect.width);
        }
        else
        {
            rect.sizeDelta = new Vector2(sprite.rect.width * 128 / sprite.rect.height, 128);
        }

        SwitchSkin();
    }

    public void SwitchSkin()
    {
        // Column 9 is the level. Levels 1 to 4 pick Defalut1 to Defalut4, and any other value
        // shows no frame.
        int level = int.Parse(skinConfig[9]);

        TipsState(false);

        // && binds tighter than ||. In use means it is the saved skin with no trial running, or it
        // is the running trial skin.
        if (HoleDataMgr.UserData.CurSkin == id && CommonData.IsTryUsingSkin==false || (CommonData.IsTryUsingSkin && CommonData.tryUsingSkinId == id))
        {
            Img_skin.material = null;
            Obj_using.SetActive(true);
            Defalut1.SetActive(false);
            Defalut2.SetActive(false);
            Defalut3.SetActive(false);
            Defalut4.SetActive(false);
            Active.SetActive(true);
            Gray.SetActive(false);

            if(id==23 || id==24 || id == 25)
            {
                TipsState(true);
            }

        }
        else
        {
            // When not in use, level-1 cells show their frame in colour, whether owned or not.
            if (level == 1)
            {
                Obj_using.SetActive(false);
                Defalut1.SetActive(true);
                Defalut2.SetActive(false);
                Defalut3.SetActive(false);
                Defalut4.SetActive(false);
                Active.SetActive(false);
                Gray.SetActive(false);
                Img_skin.material = null;
            }
            else
            {

                GameObject[] levels = new GameObject[] { Defalut1, Defalut2, Defalut3, Defalut4 };
                Obj_using.SetActive(false);

                bool unLock = HoleDataMgr.UserData.IsGetSkin(id);
                // Relies on trySkinList never being null; ClearTrySkinList replaces it with a new
                // empty list.
                bool trySel = skinPanel.trySkinList.Count > 0 && skinPanel.TrySkinList(id) != null;

                for (int f = 0; f < levels.Length; f++)
                {
                    levels[f].SetActive(false);
                    if (f == level - 1)
                    {
                        // Available means owned, in the trial list, the running trial, or the item
                        // currently offered for trial. Only an available cell shows its level
                        // frame.
                        if (unLock || trySel || (CommonData.IsTryUsingSkin && CommonData.tryUsingSkinId == id) || (skinPanel.trySkinItem != null && skinPanel.trySkinItem.id == id))
                        {
                            levels[f].SetActive(true);
                        }
                    }
                }

                if (unLock || trySel || (CommonData.IsTryUsingSkin && CommonData.tryUsingSkinId == id) || (skinPanel.trySkinItem != null && skinPanel.trySkinItem.id == id))
                {
                    Active.SetActive(false);
                    Gray.SetActive(false);
                    Img_skin.material = null;
                }
                else
                {
                    // Locked cells get the panel's grey material and the Gray overlay.
                    Active.SetActive(false);
                    Gray.SetActive(true);
                    Img_skin.material = skinPanel.greyMat;
                }
            }
        }
    }


    #region 皮肤试用


    public void TrySkin()
    {
        // Offer look: the try button plus a full-colour icon and level frame. Ownership and trial
        // state are not changed.
        Btn_tryUse.gameObject.SetActive(true);
        Active.SetActive(false);
        Gray.SetActive(false);
        Img_skin.material = null;

        GameObject[] levels = new GameObject[] { Defalut1, Defalut2, Defalut3, Defalut4 };
        int level = int.Parse(skinConfig[9]);

        for (int f = 0; f < levels.Length; f++)
        {
            levels[f].SetActive(false);
            if (f == level - 1)
            {
                levels[f].SetActive(true);
            }
        }
    }

    void TryUsing_Click()
    {
        SoundManager.PlaySound("tap_button");
        UMManager.Instance.Event("tap_freeskin");

        // Without a ready rewarded video, a network tips panel is shown and nothing else happens.
        if (!AdManager.Instance.IsReady("RewardVideo"))
        {
            PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
            return;
        }

        // The trial skin switches to this one only once the video has been watched.
        XXEngine.UnitySingleton<AdManager>.Instance.ShowAd("RewardVideo", () =>
        {
            // The panel reads this id in TryUsingAdsCallBack to find the cell, so it has to be set
            // before that call.
            CommonData.tryUsingSkinId = id;
            PanelRoot.WinPanel.GetChildPanel<UiSkinPanel>().TryUsingAdsCallBack();
        });
    }

    public void TryUsingCallBack_Click()
    {
        // Gives the same in-use look SwitchSkin gives a selected cell, and also hides the try
        // button.
        Img_skin.material = null;
        Obj_using.SetActive(true);
        Btn_tryUse.gameObject.SetActive(false);
        Defalut1.SetActive(false);
        Defalut2.SetActive(false);
        Defalut3.SetActive(false);
        Defalut4.SetActive(false);
        Active.SetActive(true);
        Gray.SetActive(false);

        if (id == 23 || id == 24 || id == 25)
        {
            TipsState(true);
        }
    }

    public void ResetTrySkin()
    {
        // Returns the cell to the locked grey look; the panel uses this when it closes while this
        // offer was not taken.
        Active.SetActive(false);
        Gray.SetActive(true);
        Img_skin.material = skinPanel.greyMat;
        Btn_tryUse.gameObject.SetActive(false);
    }

    public void CurSkinChange()
    {
        // Sets the not-in-use look with the level frame and no grey. This is used for earlier
        // trial items, and for the saved skin when a new trial starts.
        int level = int.Parse(skinConfig[9]);
        GameObject[] levels = new GameObject[] { Defalut1, Defalut2, Defalut3, Defalut4 };
        Obj_using.SetActive(false);

        for (int f = 0; f < levels.Length; f++)
        {
            levels[f].SetActive(false);
            if (f == level - 1)
            {
                levels[f].SetActive(true);
            }   
        }
        Active.SetActive(false);
        Gray.SetActive(false);
        Img_skin.material = null;
    }

    #endregion

    // Update is called once per frame
    void Update()
    {

    }
}

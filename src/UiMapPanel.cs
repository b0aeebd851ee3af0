/*
 * Shows a scrollable map of cities and lets the player switch city. Show fills each grid item's
 * tip with either the best result or the unlock progress. The arrow buttons page a ScrollTools
 * view, and Btn_Close applies the choice. The map id at Show time is kept in _curMapId and
 * compared on close with the scroll view's Cur_MapId. Only a different, owned city changes
 * UserData.CurMapId and loads its scene; otherwise the menu panel is shown again. DicBtnCtrl
 * updates arrow visibility after arrow clicks and when the "MapScroll" event is dispatched.
 */
using BlackHole;
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

public class UiMapPanel : UiPanel
{
    //关卡
    public Transform Tr_Bg1;
    public GameObject Obj_grid;

    //左右
    public Button Btn_left;
    public Button Btn_right;


    private ScrollTools st;
    private int _curMapId;

    protected override void Awake()
    {
        base.Awake();
        //背景
        Tr_Bg1 = UIComponents["Tr_Bg1"] as Transform;
        Obj_grid = UIComponents["Obj_grid"] as GameObject;
        //左右
        Btn_left = UIComponents["Btn_left"] as Button;
        Btn_right = UIComponents["Btn_right"] as Button;
        // ScrollTools supplies the current page (cur_index, Cur_MapId) and the paging calls. It is
        // looked up by child name, so the prefab needs a "ScrollView" child.
        st = transform.GetChildByName("ScrollView").GetComponent<ScrollTools>();
        EventControl.AddListener(this, "MapScroll", DicBtnCtrl);
    }

    public override void Show()
    {
       
        base.Show();
        UMManager.Instance.Event("tap_map");
        _curMapId = HoleDataMgr.UserData.CurMapId;
        for (int i = 0; i < Obj_grid.transform.childCount; i++)
        {
            // Each grid child must be named with its integer city id, which keys both UserData and
            // ScenesConfig; a non-numeric name makes int.Parse throw.
            int cityId = int.Parse(Obj_grid.transform.GetChild(i).name);
            GameObject objTip = Obj_grid.transform.GetChild(i).GetChildByName("Obj_Tip").gameObject;
            if (HoleDataMgr.UserData.IsBuyCity(cityId))
            {
                objTip.transform.GetChildByName("Image").gameObject.SetActive(false);
                Text labDesc = objTip.GetTextByName("LabDesc");
                string classic = MultiLanguageMgr.GetText(10007);
                string lowskill = MultiLanguageMgr.GetText(10008);
                // GameModel 1 or 2 shows the best score; any other value shows the best progress
                // percentage.
                if (HoleDataMgr.UserData.GameModel == 1 || HoleDataMgr.UserData.GameModel == 2)
                {
                    labDesc.text = classic + "：" + HoleDataMgr.UserData.GetMaxScore(cityId);
                }
                else
                {
                    labDesc.text = lowskill + "：" + HoleDataMgr.UserData.GetMaxProgress(cityId) + "%";
                }
            }
            else
            {
                Text labDesc = objTip.GetTextByName("LabDesc");
                string[] cityData = ConfigMgr.ScenesConfig[cityId.ToString()];
                // Column 12 of the city's config row is the required count, and column 0 offsets
                // the text id; for example, a column 0 value of 2 gives text id 11103.
                int needNum = int.Parse(cityData[12]);
                int textId = 11101 + int.Parse(cityData[0]);
                int curNum = 0;
                // The progress counter depends on the city id; an id outside 1 to 5 leaves curNum
                // at 0.
                if (cityId == 2 || cityId == 4)
                {
                    curNum = HoleDataMgr.UserData.FirstClaModel;
                }
                else if (cityId == 3)
                {
                    curNum = HoleDataMgr.UserData.UnlockSkinCount;
                }
                else if (cityId == 1)
                {
                    curNum = HoleDataMgr.UserData.LoignCount;
                }
                else if (cityId == 5)
                {
                    curNum = HoleDataMgr.UserData.FinishSingleModel;
                }

                // Clamped so the label never exceeds the goal; for example, 7 logins against a
                // need of 5 prints (5/5).
                if (curNum > needNum)
                {
                    curNum = needNum;
                }

                labDesc.text = MultiLanguageMgr.GetText(textId) + "(" + curNum + "/" + needNum + ")";
            }
        }
    }


    public override void BtnClick(GameObject btn)
    {

        base.BtnClick(btn);
        SoundManager.PlaySound("tap_button");
        if (btn.name == "Btn_Close")
        {
            // The city is switched only when the page has moved away from the city active at Show
            // and that page's city is owned. A locked page falls through to a plain return to the
            // menu.
            if (_curMapId != st.Cur_MapId && HoleDataMgr.UserData.IsBuyCity(st.Cur_MapId))
            {
                HoleDataMgr.UserData.CurMapId = st.Cur_MapId;
                // The analytics name is one-based; for example, city id 2 sends "tap_map3".
                UMManager.Instance.Event("tap_map" + (HoleDataMgr.UserData.CurMapId + 1).ToString());

                string sceneName = ConfigMgr.ScenesConfig[HoleDataMgr.UserData.CurMapId.ToString()].WH_SceneName;
                CommonData.SceneName = sceneName;
                Hide();

                //Panel tips loading
                PanelRoot.TipsPanel.NewChildPanel<UiSceneLoadPanel>("UI/UiTips/UiSceneLoadPanel")
                    .Set(() => { PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show(); });

                // The loading panel and its callback, which reopens the menu, are set up before
                // LoadScene is called.
                UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
                
            }
            else
            {
                Hide();
                PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
            }
        }

        if (btn.name == "Btn_left")
        {
            // Running tweens are killed first, without completing them, so rapid clicks do not
            // stack press animations.
            Btn_left.transform.DOKill(false);
            Btn_left.transform.DOScale(new Vector3(0.85f, 0.85f, 1f), 0.1f)
                .OnComplete(() => { Btn_left.transform.DOScale(Vector3.one, 0.1f); });
            st.TurnLeft();
            DicBtnCtrl();
        }

        if (btn.name == "Btn_right")
        {
            Btn_right.transform.DOKill(false);
            // The right arrow keeps a negative x scale, so its press and rebound tweens use -0.85
            // and -1 to stay mirrored.
            Btn_right.transform.DOScale(new Vector3(-0.85f, 0.85f, 1f), 0.1f).OnComplete(() =>
            {
                Btn_right.transform.DOScale(new Vector3(-1f, 1f, 1f), 0.1f);
            });
            st.TurnRight();
            DicBtnCtrl();
        }
    }

    /// <summary>
    /// 滚动时按钮的控制
    /// </summary>
    void DicBtnCtrl()
    {
        // Index 5 is treated as the last page and 0 as the first, so the arrow pointing past
        // either end is hidden.
        if (st.cur_index == 5)
        {
            Btn_right.gameObject.SetActive(false);
        }
        else
        {
            Btn_right.gameObject.SetActive(true);
        }

        if (st.cur_index == 0)
        {
            Btn_left.gameObject.SetActive(false);
        }
        else
        {
            Btn_left.gameObject.SetActive(true);
        }
    }
}

/*
 * Lists the maps in a grid, lets the player select owned maps and offers one locked map as an
 * ad-funded trial. Show stores the map id active at open time in tempCurMapId, may pick a random
 * locked map into tempTryMap, then calls Refresh. Refresh sets each item's scale, label, overlays
 * and button state, and remembers the trial item in tempObjItem. Clicking an owned map changes
 * UserData.CurMapId at once, and BigSmall animates the scales. Clicking the trial map plays a
 * "RewardVideo" ad whose callback, Jiesuoditu, adds and selects the city. Btn_Close compares
 * CurMapId with tempCurMapId to choose between loading the new scene and returning to the menu.
 */
using System;
using BlackHole;
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UiMapsPanel : UiPanel
{
    //Area list 地图
    public Transform Tr_grid;

    //Current map
    private int tempCurMapId;
    //试玩地图
    private int tempTryMap;
    //试玩地图节点
    private GameObject tempObjItem;

    protected override void Awake()
    {
        base.Awake();
        //Area list 地图
        Tr_grid = (Transform) UIComponents["Tr_grid"];
    }

    public override void Show()
    {
        base.Show();
        tempCurMapId = HoleDataMgr.UserData.CurMapId;
        // A trial is offered only while fewer than 6 cities are owned, the "FullScreenVideo" ad is
        // ready and no trial map is recorded. Otherwise tempTryMap keeps its current value, which
        // is 0 until first set.
        if (HoleDataMgr.UserData.CityList.Count < 6 && XXEngine.UnitySingleton<AdManager>.Instance.IsReady("FullScreenVideo")
                                                   && HoleDataMgr.UserData.tryMapId == 0)
        {
            tempTryMap = RandomUnlockMap();
        }
        Refresh();
    }

    private int RandomUnlockMap()
    {
        var unLockList = new System.Collections.Generic.List<int>();
        // Candidates are ids 1 to 5 only, so map 0 is never chosen as a trial.
        for (int i = 1; i < 6; i++)
        {
            if (!HoleDataMgr.UserData.IsBuyCity(i))
            {
                unLockList.Add(i);
            }
        }
        // The int overload of Random.Range excludes its upper bound, so each locked id has an
        // equal chance; for example, with locked ids 2 and 5 the index is 0 or 1.
        return unLockList[Random.Range(0, unLockList.Count)];

    }
    
    void Refresh()
    {
        for (int i = 0; i < Tr_grid.childCount; ++i)
        {
            Transform child = Tr_grid.GetChild(i);
            // Grid children must be named with their integer map id, which also names the "Btn_bg"
            // button inside each item.
            int mapId = Convert.ToInt32(child.name);
            string[] cityData = ConfigMgr.ScenesConfig[mapId.ToString()];
            Text labUnlock = child.gameObject.GetTextByName("Lab_unlock");
            Button btnBG = child.gameObject.GetButtonByName("Btn_bg" + mapId);
            // The selected map is drawn at full size and every other map at 0.9, the same rule
            // BigSmall later animates.
            if (HoleDataMgr.UserData.CurMapId == mapId)
            {
                btnBG.transform.localScale = Vector3.one;
            }
            else
            {
                btnBG.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            }

            if (HoleDataMgr.UserData.IsBuyCity(mapId))
            {
                btnBG.enabled = true;
                child.gameObject.GetChildByName("Obj_Tips").SetActive(false);
                child.gameObject.GetChildByName("Obj_unlock").SetActive(false);
                
                string classic = MultiLanguageMgr.GetText(10007);
                string lowskill = MultiLanguageMgr.GetText(10008);
                if (HoleDataMgr.UserData.GameModel == 1 || HoleDataMgr.UserData.GameModel == 2)
                {
                    labUnlock.text = classic + "：" + HoleDataMgr.UserData.GetMaxScore(mapId);
                }
                else
                {
                    labUnlock.text = lowskill + "：" + HoleDataMgr.UserData.GetMaxProgress(mapId) + "%";
                }
            }
            else
            {
                int needNum = int.Parse(cityData[12]);
                int textId = 11101 + int.Parse(cityData[0]);
                int curNum = 0;
                // The counter is chosen per map id; unlike UiMapPanel, map 2 uses PlayGameCount.
                if (mapId == 1)
                {
                    curNum = HoleDataMgr.UserData.LoignCount;
                }
                else if(mapId == 2)
                {
                    curNum = HoleDataMgr.UserData.PlayGameCount;
                }
                else if (mapId == 3)
                {
                    curNum = HoleDataMgr.UserData.UnlockSkinCount;
                }
                else if (mapId == 4)
                {
                    curNum = HoleDataMgr.UserData.FirstClaModel;
                }
                else if (mapId == 5)
                {
                    curNum = HoleDataMgr.UserData.FinishSingleModel;
                }

                // Clamped to the goal; for example, 12 games against a need of 10 shows (10/10).
                if (curNum > needNum)
                {
                    curNum = needNum;
                }
                labUnlock.text = MultiLanguageMgr.GetText(textId) + "(" + curNum + "/" + needNum + ")";
                child.gameObject.GetChildByName("Obj_unlock").SetActive(true);

                //试玩
                GameObject objTips = child.gameObject.GetChildByName("Obj_Tips");
                // Among locked maps, only the chosen trial map keeps its button enabled, so it is
                // the single locked item that can be clicked.
                if (tempTryMap != 0 && mapId == tempTryMap)
                {
                    UMManager.Instance.Event("show_trymap");
                    objTips.SetActive(true);
                    // Stored so Jiesuoditu can hide this item's overlays after the ad.
                    tempObjItem = child.gameObject;
                    btnBG.enabled = true;
                }
                else
                {
                    objTips.SetActive(false);
                    btnBG.enabled = false;
                }
            }
        }
    }

    private void BigSmall()
    {
        for (int i = 0; i < Tr_grid.childCount; ++i)
        {
            int mapId = Convert.ToInt32(Tr_grid.GetChild(i).name);
            if (HoleDataMgr.UserData.CurMapId == mapId)
            {
                Tr_grid.GetChild(i).gameObject.GetButtonByName("Btn_bg" + mapId).transform.DOScale(Vector3.one, .2f).SetEase(Ease.Linear);
            }
            else
            {
                Tr_grid.GetChild(i).gameObject.GetButtonByName("Btn_bg" + mapId).transform
                    .DOScale(new Vector3(0.9f, 0.9f, 0.9f), .2f).SetEase(Ease.Linear);
            }
        }
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        int tempData = -1;
        // Names Btn_bg0 to Btn_bg5 map to ids 0 to 5. Any other button leaves tempData at -1,
        // which matches neither branch below.
        if (btn.name == "Btn_bg0")
        {
            tempData = 0;
        }

        if (btn.name == "Btn_bg1")
        {
            tempData = 1;
        }

        if (btn.name == "Btn_bg2")
        {
            tempData = 2;
        }

        if (btn.name == "Btn_bg3")
        {
            tempData = 3;
        }

        if (btn.name == "Btn_bg4")
        {
            tempData = 4;
        }

        if (btn.name == "Btn_bg5")
        {
            tempData = 5;
        }

        Log.Error(tempData + " , tempCurMapId == " + tempCurMapId);
        // An owned map is selected at once; the scene decision waits for Btn_Close.
        if (tempData != -1 && HoleDataMgr.UserData.IsBuyCity(tempData))
        {
            HoleDataMgr.UserData.CurMapId = tempData;
            BigSmall();
        }
        else if (tempTryMap != 0 && tempData == tempTryMap)
        {
            // If no "RewardVideo" is ready, the network tip panel is shown and the method returns
            // early.
            if (!XXEngine.UnitySingleton<AdManager>.Instance.IsReady("RewardVideo"))
            {
                PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                return;
            }

            UMManager.Instance.Event("tap_trymap");
            // Jiesuoditu is passed as the ad callback, and the trial map is granted only there.
            XXEngine.UnitySingleton<AdManager>.Instance.ShowAd("RewardVideo", Jiesuoditu);
        }
        

        if (btn.name == "Btn_Close")
        {
            // The scene is loaded only when the selection has moved away from the map active at
            // Show and the new map is owned; a trial map counts once Jiesuoditu has added it.
            if (tempCurMapId != HoleDataMgr.UserData.CurMapId && HoleDataMgr.UserData.IsBuyCity(HoleDataMgr.UserData.CurMapId))
            {
                // The analytics name is one-based; for example, map id 4 sends "tap_map5".
                UMManager.Instance.Event("tap_map" + (HoleDataMgr.UserData.CurMapId + 1).ToString());
                string sceneName = ConfigMgr.ScenesConfig[HoleDataMgr.UserData.CurMapId.ToString()].WH_SceneName;
                CommonData.SceneName = sceneName;
                Hide();
                PanelRoot.TipsPanel.NewChildPanel<UiSceneLoadPanel>("UI/UiTips/UiSceneLoadPanel").Set(() =>
                {
                    PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
                });
                UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
            }
            else
            {
                Hide();
                PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
            }
         
        }
    }

    private void Jiesuoditu()
    {
        UMManager.Instance.Event("success_trymap");
        tempObjItem.GetChildByName("Obj_unlock").SetActive(false);
        tempObjItem.GetChildByName("Obj_Tips").SetActive(false);
        HoleDataMgr.UserData.AddCity(tempTryMap,false,false);
        HoleDataMgr.UserData.CurMapId = tempTryMap;
        // Storing the trial id makes tryMapId nonzero, which stops Show from offering another
        // trial.
        HoleDataMgr.UserData.tryMapId = tempTryMap;
        // Rescales the grid so the newly selected trial map grows to full size and the previous
        // map shrinks.
        BigSmall();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}

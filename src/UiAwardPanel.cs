/*
 * A gacha-style prize panel. It draws a random skin by rarity tier, plays a four-second spin
 * animation and then reveals the prize. A prize the player already owns is paid out as coins with
 * a flying-coin effect. There are three ways to start a spin: a coin-paid or free single spin, a
 * free spin after a rewarded ad (from the menu or from the result screen), and a five-skin draw on
 * a 12-hour cooldown. The single prize is rolled by AwardSkin before the player taps, and the
 * reveal only shows it. Flags such as isResult, isfiveNd, watchAdsAward and isFreeNdCount carry
 * state between the tap, the ad callback, the delayed Invoke and the claim button, and Hide resets
 * most of them.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using BlackHole;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;
using XXEngine;

public class UiAwardPanel : UiPanel
{
    public Transform Tr_Bg1;
    public Text Lab_coin;
    public Text Lab_cost;
    public Animator anim;
    public GameObject Obj_Skin;
    public GameObject Obj_free;
    public GameObject Obj_cost;
    public Transform Tr_effect;
    public Button Btn_click;
    public Image Img_Skin;
    public GameObject Obj_skinGet;
    public GameObject Obj_own;
    public Text Lab_own;
    public Image Img_yellow;
    public Image Img_gray;
    public GameObject Obj_uckyspin;
    public GameObject Obj_freeIcon;
    public RectTransform RectTr_Free;
    public Transform Tr_FlyCoinIcon;
    public  Button Btn_get;
    public  Button Btn_Close;
    public Button Btn_continue;
    public GameObject Obj_tips;
    public GameObject Obj_restips;
    public Button Btn_wuClick;
    public GameObject Obj_wuyellow;
    public GameObject Obj_wugray1;
    public GameObject Obj_wugray2;
    public Text Lab_timerFree;
    public GameObject Obj_wuSkin;
    public Transform Tr_fiveSkins;
    public GameObject Obj_wuskinGet;
    public GameObject Obj_wuown;
    public Text Lab_wuown;
    public Button Btn_wuGet;
    public Transform Tr_wuRotate;

    /// <summary>
    /// Coins paid for the current single prize when it is already owned. AwardSkin sets it by tier,
    /// and the Btn_get owned branch credits it.
    /// </summary>
    int fenjie = 0;
    int fiveFenjie = 0; //五个礼包粉碎获得的总碎片
    private int[] skinIds = new int[0]; //五连抽获得的皮肤
    /// <summary>
    /// Id of the pending single prize. AwardSkin rolls it before the spin, so the reveal, the claim
    /// and the equip in ResultPanel all use this value.
    /// </summary>
    int skinId = 0;
    /// <summary>
    /// 1 means stage one is free and unclaimed, 5 means the stage-five ad spin is available, and 0
    /// means neither. RefreshUI recomputes it on each call.
    /// </summary>
    int freeStep = 0;
    bool isResult = false; //点击 免费扭蛋打开结算
    bool continueShow = true; //免费扭蛋继续显示
    /// <summary>
    /// Set when a free spin is revealed, so that claiming it with Btn_get counts one use toward the
    /// limit of three.
    /// </summary>
    bool isFreeNdCount = false;
    bool isfiveNd = false; //五连击扭蛋计算领取
    
    /// <summary>
    /// Set by the ad-reward callbacks so that RefreshUI keeps the free layout hidden until Hide
    /// clears it.
    /// </summary>
    bool watchAdsAward = false;

    protected override void Awake()
    {
        base.Awake();

        // Every widget is looked up by name in UIComponents and cast. A missing key or a wrong
        // component type fails here, when the panel wakes.
        Tr_Bg1 = (Transform) UIComponents["Tr_Bg1"];
        Lab_coin = (Text) UIComponents["Lab_coin"];
        Obj_Skin = (GameObject) UIComponents["Obj_Skin"];
        Tr_effect = (Transform) UIComponents["Tr_effect"];
        Obj_free = (GameObject) UIComponents["Obj_free"];
        Obj_cost = (GameObject) UIComponents["Obj_cost"];
        Lab_cost = (Text) UIComponents["Lab_cost"];
        Btn_click = (Button) UIComponents["Btn_click"];
        Img_Skin = (Image) UIComponents["Img_Skin"];
        Obj_skinGet = (GameObject) UIComponents["Obj_skinGet"];
        Obj_own = (GameObject) UIComponents["Obj_own"];
        Lab_own = (Text) UIComponents["Lab_own"];
        Img_yellow = (Image) UIComponents["Img_yellow"];
        Img_gray = (Image) UIComponents["Img_gray"];
        Obj_uckyspin = (GameObject) UIComponents["Obj_uckyspin"];
        Obj_freeIcon = (GameObject) UIComponents["Obj_freeIcon"];
        RectTr_Free = (RectTransform) UIComponents["RectTr_Free"];
        Tr_FlyCoinIcon = (Transform) UIComponents["Tr_FlyCoinIcon"];
        Btn_get = (Button) UIComponents["Btn_get"];
        Btn_Close = (Button) UIComponents["Btn_Close"];
        Btn_continue = (Button) UIComponents["Btn_continue"];
        Obj_tips = (GameObject) UIComponents["Obj_tips"];
        Obj_restips = (GameObject) UIComponents["Obj_restips"];
        Btn_wuClick = (Button) UIComponents["Btn_wuClick"];
        Obj_wuyellow = (GameObject) UIComponents["Obj_wuyellow"];
        Obj_wugray1 = (GameObject) UIComponents["Obj_wugray1"];
        Obj_wugray2 = (GameObject) UIComponents["Obj_wugray2"];
        Lab_timerFree = (Text) UIComponents["Lab_timerFree"];
        Obj_wuSkin = (GameObject) UIComponents["Obj_wuSkin"];
        Tr_fiveSkins = (Transform) UIComponents["Tr_fiveSkins"];
        Obj_wuskinGet = (GameObject) UIComponents["Obj_wuskinGet"];
        Obj_wuown = (GameObject) UIComponents["Obj_wuown"];
        Lab_wuown = (Text) UIComponents["Lab_wuown"];
        Btn_wuGet = (Button) UIComponents["Btn_wuGet"];
        Tr_wuRotate = (Transform) UIComponents["Tr_wuRotate"];

        // The Animator on the spin object plays "an" during a spin and "stand" at the reveal.
        anim = Obj_uckyspin.GetComponent<Animator>();
      
    }

    public override void Show()
    {
        base.Show();

        // Multi-touch stays off while the panel is open. The close paths turn it back on.
        Input.multiTouchEnabled = false;
        Obj_uckyspin.layer = LayerMask.NameToLayer("robot19");

        // When entering from the result screen, ResultInit has already laid out the controls.
        // Skipping RefreshUI keeps that layout.
        if (!isResult)
        {
            Obj_restips.SetActive(false);
            Btn_click.gameObject.SetActive(true);
            Btn_Close.gameObject.SetActive(true);
            RefreshUI();
        }

        // Rolls the next single prize on every show, so the spin that follows only reveals an
        // already-chosen skinId.
        AwardSkin();
    }

    /// <summary>
    /// 奖励界面打开界面，从结果界面跳转进来的标志，首次打开结果界面调用
    /// </summary>
    public void ResultInit()
    {
        // isResult must be set before Show is called at the end. Show checks it to skip RefreshUI,
        // and later clicks check it to route the spin through the ad and the result-screen exit.
        UMManager.Instance.Event("show_endegg");
        HoleDataMgr.UserData.showResultAward++;
        continueShow = true;
        isResult = true;
        Btn_continue.gameObject.SetActive(false);
        Obj_tips.SetActive(false);
        Obj_free.SetActive(true);
        Obj_freeIcon.SetActive(true);
        Obj_cost.SetActive(false); 
        // This is the same offset RefreshUI uses when the free icon is visible.
        RectTr_Free.anchoredPosition = new Vector2( 21.4f, 6.9f); 
        Lab_coin.text = HoleDataMgr.UserData.CurCoin.ToString();
        Img_yellow.gameObject.SetActive(true);
        Img_gray.gameObject.SetActive(false);
        Obj_restips.SetActive(true);
        Btn_wuClick.gameObject.SetActive(false);

        Show();
    }

    /// <summary>
    /// 结果扭蛋 是否继续游戏
    /// </summary>
    void BtnContinueState()
    {
        // The continue button appears only while continueShow is true. Taking the result-screen ad
        // clears it.
        if (continueShow)
        {
            Btn_continue.gameObject.SetActive(true);
            AnimMgr.Enlarge(Btn_continue.transform.GetComponentInChildren<Text>().transform, 1, 0.5f, null);
        }
    }

    public void FreeStep(int _index)
    {
        // A value set here lasts only until the next RefreshUI, which recomputes freeStep from
        // saved progress.
        Log.Error(_index + " === FreeStep");
        freeStep = _index;
    }
    /// <summary>
    /// 免费和付费 扭蛋价格
    /// </summary>
    void RefreshUI(bool refreashCoin = true)
    {
        if (refreashCoin)
        {
            Lab_coin.text = HoleDataMgr.UserData.CurCoin.ToString();//付费扭蛋价格
        }
        // The five-draw is offered only when a full-screen video is ready, and only 12 hours after
        // the last draw time stored in timesNdwu. An empty timesNdwu means the draw has never been
        // used, so it is available at once.
        if (AdManager.Instance.IsReady("FullScreenVideo"))
        {
            string timeLogin = TimeTools.GetTimeStamp(DateTime.Now);
            if (HoleDataMgr.UserData.timesNdwu == string.Empty
                || ( TimeTools.ConvertStringToDateTime(timeLogin) - TimeTools.ConvertStringToDateTime(HoleDataMgr.UserData.timesNdwu)).TotalHours >= 12)
            {
                Obj_wuyellow.SetActive(true);
                Obj_wugray1.SetActive(false);
                Obj_wugray2.SetActive(false);
                Btn_wuClick.enabled = true;
                UMManager.Instance.Event("show_5spin");
            }
            else
            {
                Obj_wuyellow.SetActive(false);
                Obj_wugray1.SetActive(false);
                Obj_wugray2.SetActive(true);
                Btn_wuClick.enabled = false;
                Log.Error("  timeLogin ========= " + (int)(TimeTools.ConvertStringToDateTime(timeLogin) - TimeTools.ConvertStringToDateTime(HoleDataMgr.UserData.timesNdwu)).TotalHours);
                if (MultiLanguageMgr.LType == MultiLanguageMgr.MulLangType.Chinese)
                {
                    // The remaining time is 12 minus the whole hours elapsed. For example, 5.4
                    // hours elapsed truncates to 5 and shows 7 hours.
                    Lab_timerFree.text = (12 - (int)(TimeTools.ConvertStringToDateTime(timeLogin) - TimeTools.ConvertStringToDateTime(HoleDataMgr.UserData.timesNdwu)).TotalHours).ToString() + "小时后免费";
                    
                }
                else
                {
                    Lab_timerFree.text = "Free in " + (12 - (int)(TimeTools.ConvertStringToDateTime(timeLogin) - TimeTools.ConvertStringToDateTime(HoleDataMgr.UserData.timesNdwu)).TotalHours) + " hours";
                }
            }
        }
        else
        {
            Btn_wuClick.enabled = false;
            Obj_wuyellow.SetActive(false);
            Obj_wugray1.SetActive(true);
            Obj_wugray2.SetActive(false);
        }

        // The ad-backed free spin is allowed until three have been claimed, since freeAwardCount
        // is incremented on claim in BtnClick.
        bool freeNiudan =  HoleDataMgr.UserData.freeAwardCount < 3 && AdManager.Instance.IsReady("FullScreenVideo") ; //免费扭蛋是否开启

        // Stage one takes precedence. Stage five needs stage one claimed (or TimerCount below
        // zero), awardStep5 still false, and TimerCount of at least 2700.
        if (!HoleDataMgr.UserData.awardStep1 && HoleDataMgr.UserData.TimerCount >= 0) //第一阶段免费
        {
            freeStep = 1;
        }
        else if (!HoleDataMgr.UserData.awardStep5 && HoleDataMgr.UserData.TimerCount >= 2700) //第五阶段有视频免费
        {
            freeStep = 5;
        }
        else
        {
            freeStep = 0;
        }
        bool ndState = AdManager.Instance.IsReady("FullScreenVideo") ; //是否为有免费扭蛋的状态

        Log.Error("  RefreshUI ===== " + freeStep + " ," + CommonData.freeAward.ToString());

        // Free is shown when a staged free spin is pending (stage five also needs a ready video)
        // or the ad free spin is allowed. After any ad reward on this visit, watchAdsAward keeps
        // it off.
        Obj_free.SetActive(((CommonData.freeAward && freeStep == 1) || (CommonData.freeAward && freeStep == 5 && ndState) || freeNiudan) && !watchAdsAward);
        Log.Error(watchAdsAward + " , ===== watchAdsAward");
        
        if (Obj_free.activeInHierarchy) //免费状态
        {
            if (freeStep == 1)
            {
                Obj_freeIcon.SetActive(false);
            }
            else if(freeStep == 5 && ndState)
            {   
                Obj_freeIcon.SetActive(true);
            }else if (freeNiudan)
            {
                Obj_freeIcon.SetActive(true);
            }
            else
            {
                Obj_freeIcon.SetActive(false);
            }

            if (freeStep == 5 )
            {
                if (ndState)
                {
                    UMManager.Instance.Event("show_stage4");
                }
            }

            // Layout: when the free icon is showing, the free label shifts right to make room for
            // it. Stage one has no icon, so it stays at x 0.
            if (((freeStep == 5 && ndState) || freeNiudan) && freeStep != 1)
            {
                RectTr_Free.anchoredPosition = new Vector2(21.4f, 6.9f);
            }
            else
            {
                RectTr_Free.anchoredPosition = new Vector2(0f, 6.9f);
            }
        }

        Obj_cost.SetActive(!Obj_free.activeInHierarchy); //付费扭蛋可用状态
        // The paid price rises by 10 per paid spin. With awardCount 3, the cost is 80 + 30 = 110
        // coins.
        int cost = 80 + 10 * HoleDataMgr.UserData.awardCount; //是否能扭蛋判定标准
        Lab_cost.text = cost.ToString();

        if (( CommonData.freeAward && freeStep == 1 )
            || (CommonData.freeAward && freeStep == 5 && ndState )
            || HoleDataMgr.UserData.CurCoin >= cost
            || freeNiudan
            )
        {
            Img_yellow.gameObject.SetActive(true);
            Img_gray.gameObject.SetActive(false);
        }
        else
        {
            Img_yellow.gameObject.SetActive(false);
            Img_gray.gameObject.SetActive(true);
        }

        // This runs after the combined check above. Even if a free condition lit the yellow
        // button, the paid layout with too few coins stays gray.
        if (Obj_cost.activeInHierarchy && HoleDataMgr.UserData.CurCoin < cost)
        {
            Img_yellow.gameObject.SetActive(false);
            Img_gray.gameObject.SetActive(true);
        }
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        SoundManager.PlaySound("tap_button");

        // Buttons are matched by GameObject name. Each branch below tests a different name, so at
        // most one runs per click.
        if (btn.name == "Btn_Close") //右上角空白处关闭，并打开菜单界面
        {
            Input.multiTouchEnabled = true;

            Btn_continue.gameObject.SetActive(false);
            Obj_tips.SetActive(true);
            Btn_Close.gameObject.SetActive(true);
            Hide();
            // Cancels any pending reveal or coin Invoke, so nothing fires on the hidden panel.
            base.CancelInvoke();
             
            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
            isResult = false;
        }

        if (btn.name == "Btn_click") //打开扭蛋 
        {
            UMManager.Instance.Event("tap_spin");

            // A free spin from a staged reward or from the result screen. It needs the free layout
            // to be visible, so a stale flag alone does not trigger it.
            if ((CommonData.freeAward || isResult) && Obj_free.activeInHierarchy) //免费扭蛋触发
            {
                Log.Error(" CommonData.freeAward ===== " + CommonData.freeAward.ToString());
                if (freeStep == 1 && !isResult) //第一阶段免费
                {
                    // Claiming stage one keeps freeAward raised only if stage five is already
                    // reachable, so the free button carries over to it on the next RefreshUI.
                    if (HoleDataMgr.UserData.TimerCount >= 2700 && !HoleDataMgr.UserData.awardStep5)
                    {
                        CommonData.freeAward = true;
                    }
                    else
                    {
                        CommonData.freeAward = false;
                    }
                    HoleDataMgr.UserData.awardStep1 = true;
                    Log.Error(" awardStep1 == " + HoleDataMgr.UserData.awardStep1);
                }
                else 
                { 
                    if(isResult)
                    {
                        UMManager.Instance.Event("tap_endegg");
                    }else
                    {
                        if (freeStep != 5)
                        {
                            Log.Error(" 没有免费的扭蛋可抽取 ====");
                            RefreshUI();
                            return;
                        }
                        UMManager.Instance.Event("tap_stage4");
                    }

                    // Reset before every ad-driven spin. The continue button increments
                    // closeNdResult.
                    CommonData.closeNdResult = 0;
                    // A rewarded video must be ready. Otherwise the network tip panel shows and no
                    // spin starts.
                    if (!AdManager.Instance.IsReady("RewardVideo"))
                    {
                        PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                        return;
                    }

                    // After the bonus ad is taken from the result screen, the continue button is
                    // no longer offered, and the spin is the result screen's, not stage five's.
                    if (isResult)
                    {
                        continueShow = false;
                        // ResultNDAward checks its flag argument, so the lambda passes true.
                        AdManager.Instance.ShowAd("RewardVideo", () => ResultNDAward("RewardVideo", true));
                        return;
                    }
                    AdManager.Instance.ShowAd("RewardVideo", NiudanAward);
                    return;
                }
            }
            else if (HoleDataMgr.UserData.freeAwardCount < 3 && AdManager.Instance.IsReady("FullScreenVideo") && Obj_free.activeInHierarchy)
            {
                UMManager.Instance.Event("tap_freespin");
                if (!AdManager.Instance.IsReady("RewardVideo"))
                {
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                    return;
                }
                AdManager.Instance.ShowAd("RewardVideo", FreeAward);
                return;
            }
            else if (Obj_cost.activeInHierarchy)
            {
                int cost = 80 + 10 * HoleDataMgr.UserData.awardCount;

                // Not enough coins opens the coin tip panel and leaves the balance and awardCount
                // unchanged.
                if (HoleDataMgr.UserData.CurCoin < cost)
                {
                   UiTipsCoinPanel ucp = PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel");
                   ucp.Init(string.Empty, true, null);
                    Btn_click.enabled = true;
                    return;
                }

                // Paying raises the next price. With awardCount 2, the cost is 100: a balance of
                // 150 drops to 50, and the next spin costs 110.
                HoleDataMgr.UserData.awardCount++;
                HoleDataMgr.UserData.CurCoin = HoleDataMgr.UserData.CurCoin - cost;
            }
            else
            {
                Log.Error("状态显示不正常");
                return;
            }

            // Hides every control so no second spin or close can start while the reveal is
            // pending. SkinAward or the claim buttons bring them back. This spin uses the single
            // prize, so its claim rolls the next one even after a five-pull.
            isfiveNd = false;
            Btn_click.gameObject.SetActive(false);
            Btn_wuClick.gameObject.SetActive(false);
            Btn_Close.gameObject.SetActive(false);
            Lab_coin.text = HoleDataMgr.UserData.CurCoin.ToString();
            anim.Play("an");
            SoundManager.PlaySound("spin");
            // The reveal is timed to the four-second spin animation. Hide and the close paths
            // cancel it through CancelInvoke.
            Invoke("SkinAward", 4f);

        }

        if (btn.name == "Btn_get") //打开获得的皮肤
        {
            // Obj_skinGet is active only when AwardSkin found the prize not yet owned. Obj_own
            // covers the owned case.
            if (Obj_skinGet.activeInHierarchy) //新皮肤
            {
                HoleDataMgr.UserData.UnlockSkinCount++;
                HoleDataMgr.UserData.UpdateSkin(skinId, true);
                if(skinId == 23)
                {
                    UMManager.Instance.Event("unlock_skin23");
                }else if(skinId == 24)
                {
                    UMManager.Instance.Event("unlock_skin24");
                }else if(skinId == 25)
                {
                    UMManager.Instance.Event("unlock_skin25");
                }
                Btn_click.gameObject.SetActive(true);
                Btn_Close.gameObject.SetActive(true);
                Btn_wuClick.gameObject.SetActive(true);
                Obj_Skin.SetActive(false);

                if (!isResult)
                {
                    // Outside the result screen the next prize is rolled at once. From the result
                    // screen the panel closes and equips the new skin.
                    AwardSkin();
                    RefreshUI();
                }
                else
                {
                    ResultPanel(true);
                }
                
            }
            else if (Obj_own.activeInHierarchy)
            {
                Btn_get.gameObject.SetActive(false);
                // The Btn_get control is hidden until CoinEffectInvoke restores it three seconds
                // later, so the coins cannot be claimed twice.
                CoinFlyEffect(fenjie);
                Invoke("CoinEffectInvoke", 3f);
            }
            // This counts after either claim branch, so a free spin uses up one of its three uses
            // only when claimed.
            if (isFreeNdCount)//是免费扭蛋
            {
                HoleDataMgr.UserData.freeAwardCount++;
                isFreeNdCount = false;
            }
        }

        if (btn.name == "Btn_continue") //继续游戏
        {
            // Leaving through continue closes without equipping, because ResultPanel gets its
            // default false.
            CommonData.closeNdResult++;
            ResultPanel();
        }

        if (btn.name == "Btn_AdsClick")
        {
            UMManager.Instance.Event("tap_freespin");
            if (!AdManager.Instance.IsReady("FullScreenVideo"))
            {
                PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                return;
            }
            AdManager.Instance.ShowAd("FullScreenVideo");
        }

        if (btn.name == "Btn_wuClick")
        {
            UMManager.Instance.Event("5chou");
            if (!AdManager.Instance.IsReady("RewardVideo"))
            {
                PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                return;
            }
            // The five-draw runs only after the rewarded video's callback invokes WuLianChou.
            AdManager.Instance.ShowAd("RewardVideo", WuLianChou);
        }

        if (btn.name == "Btn_wuGet")
        {
            if (Obj_wuskinGet.activeInHierarchy) //新皮肤
            {
                // This branch is only reached when none of the five was owned; a skin that came up
                // twice is one unlock.
                HoleDataMgr.UserData.UnlockSkinCount += skinIds.Distinct().Count();
                for (int i = 0; i < skinIds.Length; i++)
                {
                    HoleDataMgr.UserData.UpdateSkin(skinIds[i], true);
                    if (skinIds[i] == 23)
                    {
                        UMManager.Instance.Event("unlock_skin23");
                    }
                    else if (skinIds[i] == 24)
                    {
                        UMManager.Instance.Event("unlock_skin24");
                    }
                    else if (skinIds[i] == 25)
                    {
                        UMManager.Instance.Event("unlock_skin25");
                    }
                }

                Btn_click.gameObject.SetActive(true);
                Btn_Close.gameObject.SetActive(true);
                Btn_wuClick.gameObject.SetActive(true);
                Obj_wuSkin.SetActive(false);

                if (!isResult)
                {
                    RefreshUI();
                }
                else
                    ResultPanel();
            }
            else if (Obj_wuown.activeInHierarchy)
            {
                int newSkinCount = 0;
                // Owned and new skins are mixed here. Only those IsGetSkin reports as not owned
                // when checked are added to UnlockSkinCount, and all five are still passed to
                // UpdateSkin.
                for (int i = 0; i < skinIds.Length; i++)  //有已拥有皮肤 碎片是否获得
                {
                    if (!HoleDataMgr.UserData.IsGetSkin(skinIds[i]))
                    {
                        newSkinCount++;
                    }
                    HoleDataMgr.UserData.UpdateSkin(skinIds[i], true);

                    if (skinIds[i] == 23)
                    {
                        UMManager.Instance.Event("unlock_skin23");
                    }
                    else if (skinIds[i] == 24)
                    {
                        UMManager.Instance.Event("unlock_skin24");
                    }
                    else if (skinIds[i] == 25)
                    {
                        UMManager.Instance.Event("unlock_skin25");
                    }
                }
                HoleDataMgr.UserData.UnlockSkinCount += newSkinCount;

                Btn_wuGet.gameObject.SetActive(false);
                // fiveFenjie is the sum WuLianChou computed over the owned draws.
                CoinFlyEffect(fiveFenjie);
                Invoke("CoinEffectInvoke", 3f);
            }
        }

    }

    void AdsBtnState()
    {

    }

    /// <summary>
    /// 结果界面进来
    /// </summary>
    /// <param name="isGetNewSkin"></param>
    void ResultPanel(bool isGetNewSkin = false)
    {
        // Clears the result-screen mode before hiding, so the next normal Show runs RefreshUI
        // again.
        isResult = false;
        Input.multiTouchEnabled = true;
        Btn_continue.gameObject.SetActive(false);
        Obj_tips.SetActive(true);
        Btn_Close.gameObject.SetActive(true);
        Hide();
        base.CancelInvoke();

        // A new skin won by the bonus spin becomes the equipped skin.
        if (isGetNewSkin)
        {
            // skinId is the single prize, so only the single-spin claim path passes true.
            HoleDataMgr.UserData.CurSkin = skinId;
        }
        UiPanel.PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
    }
    //皮肤fly 结束
    void CoinEffectInvoke()
    {
      
        // Runs three seconds after a coin payout and brings back every control hidden during the
        // spin and the claim.
        Btn_get.gameObject.SetActive(true);
        Btn_wuGet.gameObject.SetActive(true);
        Btn_click.gameObject.SetActive(true);
        Btn_Close.gameObject.SetActive(true);
        Btn_wuClick.gameObject.SetActive(true);
        Obj_Skin.SetActive(false);
        Obj_wuSkin.SetActive(false);

        if (!isResult)
        {
            // After a five-draw the single prize rolled earlier is still pending, so it is not
            // rerolled.
            if (!isfiveNd)
            {
                AwardSkin();
            }
            // Passes false so Lab_coin is left to the rolling count that CoinFlyEffect starts,
            // instead of jumping to the final balance.
            RefreshUI(false);
        }
        else
        {
            ResultPanel(false);
        }
    }

    void NiudanAward()
    {
        // Marks that an ad reward was taken on this visit, so RefreshUI hides the free layout
        // until Hide.
        watchAdsAward = true;
        isfiveNd = false; 
        UMManager.Instance.Event("reward_stage4");
        // After stage five is taken, freeAward stays raised only while stage one is still
        // unclaimed, so that stage keeps its free button.
        if (HoleDataMgr.UserData.TimerCount >= 0 && !HoleDataMgr.UserData.awardStep1)
        {
            CommonData.freeAward = true;
        }
        else
        {
            CommonData.freeAward = false;
        }
        HoleDataMgr.UserData.awardStep5 = true;
        Btn_Close.gameObject.SetActive(false);
        Btn_click.gameObject.SetActive(false); 
        Btn_wuClick.gameObject.SetActive(false);
        Lab_coin.text = HoleDataMgr.UserData.CurCoin.ToString();
        anim.Play("an");
        SoundManager.PlaySound("spin");
        Invoke("SkinAward", 4f);
    }

    /// <summary>
    /// 开始的 结束 视频播放结束反馈
    /// </summary>
    void ResultNDAward(string name, bool state)
    {
        // Starts the spin only when the ad reports success. The reveal is SkinAward, which skips
        // the spin counters because isResult is set.
        if (state)
        {
            isfiveNd = false;
            UMManager.Instance.Event("reward_endegg");
            Btn_Close.gameObject.SetActive(false);
            Btn_click.gameObject.SetActive(false);
            Btn_continue.gameObject.SetActive(false);
            Btn_wuClick.gameObject.SetActive(false);
            anim.Play("an");
            SoundManager.PlaySound("spin");
            Invoke("SkinAward", 4f);
        }
    }

    void AwardSkin()
    {
        skinId = RandomSkin();
        
        string[] info = ConfigMgr.SkinConfig[skinId.ToString()];
        GameObject go = null;
        // Ids below 6 load a prefab named by the id itself. Others take the prefab name from the
        // skin's config row.
        if(skinId >= 6)
        {
            go = Resources.Load<GameObject>("Prefabs/UiSkins/" + info[(int)SkinConfig.ic]);
        }
        else
        {
            go = Resources.Load<GameObject>("Prefabs/UiSkins/" + skinId);
        }
        
        Img_Skin.sprite = go.GetComponent<Image>().sprite;
        Img_Skin.SetNativeSize();

        fenjie = 0;
        // Column 9 of the config row is the rarity tier. Tiers 1 to 4 pay 15, 20, 40 and 100 coins
        // when the skin is already owned, and any other value pays 0.
        int attr = int.Parse(info[9]);
        switch (attr)
        {
            case 1:
                fenjie = 15;
                break;
            case 2:
                fenjie = 20;
                break;
            case 3:
                fenjie = 40;
                break;
            case 4:
                fenjie = 100;
                break;
        }
        if (HoleDataMgr.UserData.IsGetSkin(skinId))
        {
            Obj_skinGet.SetActive(false);
            Obj_own.SetActive(true);
            Lab_own.text = "+" + fenjie;
        }
        else
        {
            Obj_skinGet.SetActive(true);
            Obj_own.SetActive(false);
        }

        // Picks one of the first three children of the spin object at random and shows only it.
        // The object needs at least three children.
        int card = UnityEngine.Random.Range(0, 3);
        for (int i = 0; i < 3; i++)
        {
            if (i == card)
            {
                Obj_uckyspin.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
                Obj_uckyspin.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    int RandomSkin()
    {
        // rand is 1 to 100. Values 1 to 4 (4%) give tier 4, 5 to 29 (25%) give tier 3, 30 to 59
        // (30%) give tier 2, and 60 to 100 (41%) give tier 1. Every tier must have at least one
        // skin for the final index to exist.
        int rand = UnityEngine.Random.Range(1, 101);

        List<int> ids = null;
        if (rand < 5)
        {
            ids = SkinAttr(4);
        }
        else if (rand < 30)
        {
            ids = SkinAttr(3);
        }
        else if (rand < 60)
        {
            ids = SkinAttr(2);
        }
        else if (rand < 101)
        {
            ids = SkinAttr(1);
        }

        return ids[UnityEngine.Random.Range(0, ids.Count)];
    }

    /// <param name="_attr">1,普通2,稀有3,史诗4,神皮</param>
    List<int> SkinAttr(int _attr)
    {
        List<int> ids = new List<int>();

        // Config keys are read as "0" up to Count minus 1, so skin ids are expected to be
        // contiguous from 0.
        for (int i = 0; i < ConfigMgr.SkinConfig.Count; i++)
        {
            int attr = int.Parse(ConfigMgr.SkinConfig[i.ToString()][9]);
            if (_attr == attr)
            {
                ids.Add(i);
            }
        }

        return ids;
    }

    void SkinAward()
    {
        SoundManager.PlaySound("skin_reward");
        anim.Play("stand");
        Obj_Skin.SetActive(true); //这个状态也进入家结算状态
        // Counters advance only outside the result screen. The ad free spin reveals through
        // FreeAwardInvoke and skips them as well.
        if (!isResult) //不是结算状态的扭蛋，扭蛋次数加
        {
            HoleDataMgr.UserData.niudanCount_N++;
            HoleDataMgr.UserData.niudanCount++;
            // Sends spin_use1 through spin_use7 when the count reaches exactly 1 to 7. Counts 8 to
            // 10 send nothing, and every count above 10 sends spin_use10.
            for (int i = 1; i < 8; i++)
            {
                if (HoleDataMgr.UserData.niudanCount == i)
                {
                    UMManager.Instance.Event("spin_use" + i);
                }
            }
            if (HoleDataMgr.UserData.niudanCount > 10)
            {
                UMManager.Instance.Event("spin_use10");
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        if (Obj_Skin.activeInHierarchy)
        {
            // Spins the glow behind the revealed skin at 90 degrees per second, independent of
            // frame rate.
            Tr_effect.Rotate(Vector3.back * Time.deltaTime * 90);
        }

        if (Obj_wuSkin.activeInHierarchy)
        {
            for (int i = 0; i < Tr_wuRotate.childCount; i++)
            {
                Tr_wuRotate.GetChild(i).Rotate(Vector3.back * Time.deltaTime * 90);

            } 
        }
    }

    public void CoinFlyEffect(int addNum)
    {
        FlyMove flyMove = Tr_FlyCoinIcon.GetComponent<FlyMove>();
        // The balance is credited at once. startCoin and resultCoin only drive the label animation
        // that runs after the tip panel and the fly finish.
        int startCoin = HoleDataMgr.UserData.CurCoin;
        int resultCoin = HoleDataMgr.UserData.CurCoin + addNum;
        HoleDataMgr.UserData.CurCoin += addNum;
        // Randomly mirrors the fly target's x position, so the coin path alternates sides. The
        // mirrored value is kept for the next call.
        flyMove.pos2.localPosition = UnityEngine.Random.Range(0, 2) != 0 ? new Vector3( -flyMove.pos2.localPosition.x,flyMove.pos2.localPosition.y,flyMove.pos2.localPosition.z) : flyMove.pos2.localPosition;
        UiTipsCoinPanel ucp = PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel");
        ucp.Init("+" + addNum, false,
            () =>
            {
                // Saves the icon's start position, so the fly's end callback can put it back for
                // the next payout.
                Vector3 iconPos = Tr_FlyCoinIcon.localPosition;
                Tr_FlyCoinIcon.gameObject.SetActive(true);

                flyMove.isFly = true;
                flyMove.callBack = () =>
                {
                    // Auto-kill is off, so the roll sequence kills itself once it completes.
                    Sequence seq = DOTween.Sequence();
                    seq.SetAutoKill(false);
                    seq.OnComplete(() => seq.Kill());
                    AnimMgr.ChangeRollNum(seq, Lab_coin, startCoin, resultCoin, 1.5f);  
                    Tr_FlyCoinIcon.gameObject.SetActive(false);
                    Tr_FlyCoinIcon.localPosition = iconPos;
                };
            });
    }

    void WuLianChou()
    {
        UMManager.Instance.Event("success_5spin");
        // The total is reset before each draw and accumulated only for skins already owned. For
        // example, owned tier-1 and tier-3 skins give 15 + 40 = 55, shown as "+55".
        fiveFenjie = 0;
        skinIds = new int[5];
        for (int i = 0; i < skinIds.Length; i++)
        {
            skinIds[i] = RandomSkin();

            string[] info = ConfigMgr.SkinConfig[skinIds[i].ToString()];
            GameObject go = null;
            if (skinIds[i] >= 6)
            {
                go = Resources.Load<GameObject>("Prefabs/UiSkins/" + info[(int)SkinConfig.ic]);
            }
            else
            {
                go = Resources.Load<GameObject>("Prefabs/UiSkins/" + skinIds[i]);
            }
            // The five results fill the first five children of Tr_fiveSkins in draw order.
            Tr_fiveSkins.GetChild(i).GetComponent<Image>().sprite = go.GetComponent<Image>().sprite;
            Tr_fiveSkins.GetChild(i).GetComponent<Image>().SetNativeSize();

            if (HoleDataMgr.UserData.IsGetSkin(skinIds[i]))
            {
                int attr = int.Parse(info[9]);
                switch (attr)
                {
                    case 1:
                        fiveFenjie += 15;
                        break;
                    case 2:
                        fiveFenjie += 20;
                        break;
                    case 3:
                        fiveFenjie += 40;
                        break;
                    case 4:
                        fiveFenjie += 100;
                        break;
                }
            }
        }
        if(fiveFenjie > 0)
        {
            Obj_wuskinGet.SetActive(false);
            Obj_wuown.SetActive(true);
            Lab_wuown.text = "+" + fiveFenjie;
        }
        else
        {
            Obj_wuskinGet.SetActive(true);
            Obj_wuown.SetActive(false);
        }
        
        int card = UnityEngine.Random.Range(0, 3);
        for (int i = 0; i < 3; i++)
        {
            if (i == card)
            {
                Obj_uckyspin.transform.GetChild(i).gameObject.SetActive(true);
            }
            else
                Obj_uckyspin.transform.GetChild(i).gameObject.SetActive(false);
        }

        isfiveNd = true;
        // Stamps the draw time that RefreshUI measures its 12-hour cooldown from.
        HoleDataMgr.UserData.timesNdwu = TimeTools.GetTimeStamp(DateTime.Now);    
        Btn_Close.gameObject.SetActive(false);
        Btn_click.gameObject.SetActive(false);
        Btn_continue.gameObject.SetActive(false);
        Btn_wuClick.gameObject.SetActive(false);
        anim.Play("an");
        SoundManager.PlaySound("spin");
        // Reveals after the same four-second spin. Claiming is handled by Btn_wuGet.
        Invoke("FiveAwardInvoke", 4f);


    }

    void FiveAwardInvoke()
    {
        SoundManager.PlaySound("skin_reward");
        anim.Play("stand");
        Obj_wuSkin.SetActive(true);
    }

    void FreeAward()
    {
        UMManager.Instance.Event("reward_freespin");
       
        watchAdsAward = true;
        // This spin reveals the single prize already rolled by AwardSkin, so after its claim
        // CoinEffectInvoke or Btn_get rolls the next one.
        isfiveNd = false;

        Btn_Close.gameObject.SetActive(false);
        Btn_click.gameObject.SetActive(false);
        Btn_continue.gameObject.SetActive(false);
        Btn_wuClick.gameObject.SetActive(false);
        anim.Play("an");
        SoundManager.PlaySound("spin");
        Invoke("FreeAwardInvoke", 4f);
    }

    void FreeAwardInvoke()
    {
        SoundManager.PlaySound("skin_reward");
        anim.Play("stand");
        Obj_Skin.SetActive(true);

        // The use is not counted here. Btn_get counts it when the player claims.
        isFreeNdCount = true;
    }

    public override void Hide()
    {
        base.Hide();
        // Stops any pending reveal or coin Invoke, so closing mid-spin leaves nothing to fire
        // later.
        CancelInvoke();
        // Resets the per-visit flags: the continue button is offered again, and free spins may
        // show after an ad was taken.
        continueShow = true;
        isfiveNd = false;
        watchAdsAward = false;
    }
}

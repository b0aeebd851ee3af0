/*
 * Online-time reward panel with five slots that unlock as the player's accumulated online seconds
 * pass 420, 900, 1800 and 2700. Show pops the panel in, logs an analytics event and calls
 * TimerCounts at once. It then schedules TimerCounts every second, and Hide cancels that.
 * TimerCounts compares TimerCount and the awardStep flags to set each slot's material, label,
 * colour and button state. Slots 0 and 4 open a separate UiAwardPanel. Slots 1–3 play a
 * full-screen ad whose callback sets the flag, refreshes the slots and runs CoinFlyEffect, which
 * credits the coins and animates them. Show also draws the level badge and experience bar.
 */
using System;
using BlackHole;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// UI
/// </summary>
public class UiOlineAwardPanel : UiPanel
{
    public UnityEngine.UI.Text Lab_Times;
    public Button Btn_get0;
    public Button Btn_get1;
    public Button Btn_get2;
    public Button Btn_get3;
    public Button Btn_get4;

    public Text Lab_get0;
    public Text Lab_get1;
    public Text Lab_get2;
    public Text Lab_get3;
    public Text Lab_get4;

    /// <summary>
    /// Taken from each button's own GameObject, so swapping the material changes the look of the
    /// button itself.
    /// </summary>
    public Image Image_get0;
    public Image Image_get1;
    public Image Image_get2;
    public Image Image_get3;
    public Image Image_get4;

    /// <summary>
    /// Parallel arrays indexed 0–4 by slot; TimerCounts loops over their tails to lock the slots
    /// not yet reached.
    /// </summary>
    public Button[] buttons;
    public Image[] images;
    public Text[] texts;

    /// <summary>
    /// Found under the key "Tr_Bedge"; it holds one child per badge group, which SetDuanweiAndXing
    /// toggles.
    /// </summary>
    public Transform TrBedge;
    /// <summary>
    /// Found under the key "Img_Exp" and used as a fill bar.
    /// </summary>
    public Image ExpSlider;
    public Text Lab_Coin;
    /// <summary>
    /// Must carry a FlyMove component, which CoinFlyEffect fetches and dereferences.
    /// </summary>
    public Transform Tr_FlyCoinIcon;
    public Transform Tr_Bg;
    public GameObject Obj_Anchor_LeftUp;
    /// <summary>
    /// 灰色材质
    /// </summary>
    public Material greyMat;

    protected override void Awake()
    {
        base.Awake();
        greyMat = Resources.Load<Material>("Shader/UIGrey");
        Lab_Times = UIComponents["Lab_Times"] as Text;
        Btn_get0 = UIComponents["Btn_get0"] as Button;
        Btn_get1 = UIComponents["Btn_get1"] as Button;
        Btn_get2 = UIComponents["Btn_get2"] as Button;
        Btn_get3 = UIComponents["Btn_get3"] as Button;
        Btn_get4 = UIComponents["Btn_get4"] as Button;

        Lab_get0 = UIComponents["Lab_get0"] as Text;
        Lab_get1 = UIComponents["Lab_get1"] as Text;
        Lab_get2 = UIComponents["Lab_get2"] as Text;
        Lab_get3 = UIComponents["Lab_get3"] as Text;
        Lab_get4 = UIComponents["Lab_get4"] as Text;

        // Reads the Btn_get fields, so these lines have to stay after the button lookups above.
        Image_get0 = Btn_get0.gameObject.GetComponent<Image>();
        Image_get1 = Btn_get1.gameObject.GetComponent<Image>();
        Image_get2 = Btn_get2.gameObject.GetComponent<Image>();
        Image_get3 = Btn_get3.gameObject.GetComponent<Image>();
        Image_get4 = Btn_get4.gameObject.GetComponent<Image>();

        Obj_Anchor_LeftUp = UIComponents["Obj_Anchor_LeftUp"] as GameObject;

        // Built after the individual fields are assigned; moved earlier, the arrays would hold
        // nulls.
        images = new Image[] { Image_get0, Image_get1, Image_get2, Image_get3, Image_get4 };
        texts = new Text[] { Lab_get0, Lab_get1, Lab_get2, Lab_get3, Lab_get4 };
        buttons = new Button[] { Btn_get0, Btn_get1, Btn_get2, Btn_get3, Btn_get4 };

        TrBedge = UIComponents["Tr_Bedge"] as Transform;
        ExpSlider = UIComponents["Img_Exp"] as Image;
        Lab_Coin = UIComponents["Lab_Coin"] as Text;
        Tr_FlyCoinIcon = UIComponents["Tr_FlyCoinIcon"] as Transform;
        Tr_Bg = UIComponents["Tr_Bg"] as Transform;
    }
    protected override void Start()
    {
        base.Start();
    }
    public override void Show()
    {
        base.Show();
        UMManager.Instance.Event("show_onlinereward");
        Tr_Bg.localScale = new Vector3(0, 0, 0);
        Tr_Bg.DOScale(1, 0.3f).SetEase(Ease.OutExpo);
        // Resets slot 0 to its normal, claimable look before TimerCounts applies the real state.
        Image_get0.material = null;
        Lab_get0.text = "领取";
        Btn_get0.enabled = true;
        // The direct call fills the labels on the first frame. InvokeRepeating finds the method by
        // its string name, so renaming TimerCounts breaks the schedule silently.
        TimerCounts();
        InvokeRepeating("TimerCounts", 1f, 1f);

        // If the level has no config entry, maxExp falls back to CurExp and the bar shows full.
        // int.Parse throws when LT_Exp is not an integer string.
        int maxExp = HoleDataMgr.UserData.CurExp;
        if (BlackHole.ConfigMgr.UserLevelConfig.ContainsKey(HoleDataMgr.UserData.Level.ToString()))
        {
            maxExp = int.Parse(BlackHole.ConfigMgr.UserLevelConfig[HoleDataMgr.UserData.Level.ToString()].LT_Exp);
        }
        UpdatePlayerInfo(HoleDataMgr.UserData.Level, HoleDataMgr.UserData.CurExp, maxExp);
    }
    void TimerCounts()
    {
        // Every language other than LanguageType.中文 gets the English strings.
        string receive_string = MultiLanguageMgr.LType == LanguageType.中文 ? "领取" : "Claim";
        string unreceive_string = MultiLanguageMgr.LType == LanguageType.中文 ? "未领取" : "UnClaim";
        string receive_finish = MultiLanguageMgr.LType == LanguageType.中文 ? "已领取" : "Received";

        if (MultiLanguageMgr.LType == LanguageType.中文)
        {
            Lab_Times.text = "当前在线" + FormatTime(HoleDataMgr.UserData.TimerCount);
        }
        else
        {
            Lab_Times.text = "OnlineTimeById" + FormatTime(HoleDataMgr.UserData.TimerCount);
        }

        // Tier 1 (1–419 s): only slot 0 can be claimable, and slots 1–4 are locked. A TimerCount
        // of 0 or below matches no branch, so the slots keep their previous state. Flag
        // awardStep(n+1) always drives slot n.
        if (HoleDataMgr.UserData.TimerCount > 0 && HoleDataMgr.UserData.TimerCount < 420)
        {
            if (!HoleDataMgr.UserData.awardStep1)
            {
                Image_get0.material = null;
                Lab_get0.text = receive_string;
                Lab_get0.color = Color.white;
                Btn_get0.enabled = true;
            }
            else
            {
                Image_get0.material = greyMat;
                Lab_get0.text = receive_finish;
                Lab_get0.color = "868686".ConvertToColor();
                Btn_get0.enabled = false;
            }

            for (int i = 1; i < images.Length; i++)
            {
                images[i].material = greyMat;
                texts[i].text = unreceive_string;
                texts[i].color = "868686".ConvertToColor();
                buttons[i].enabled = false;
            }
        }
        else if (HoleDataMgr.UserData.TimerCount >= 420 && HoleDataMgr.UserData.TimerCount < 900)
        {
            for (int i = 2; i < images.Length; i++)
            {
                images[i].material = greyMat;
                texts[i].text = unreceive_string;
                texts[i].color = "868686".ConvertToColor();
                buttons[i].enabled = false;
            }
            if (!HoleDataMgr.UserData.awardStep1)
            {
                Image_get0.material = null;
                Lab_get0.text = receive_string;
                Lab_get0.color = Color.white;
                Btn_get0.enabled = true;
            }
            else
            {
                Image_get0.material = greyMat;
                Lab_get0.text = receive_finish;
                Lab_get0.color = "868686".ConvertToColor();
                Btn_get0.enabled = false;
            }
            if (!HoleDataMgr.UserData.awardStep2)
            {
                Image_get1.material = null;
                Lab_get1.text = receive_string;
                Lab_get1.color = Color.white;
                Btn_get1.enabled = true;
            }
            else
            {
                Image_get1.material = greyMat;
                Lab_get1.text = receive_finish;
                Lab_get1.color = "868686".ConvertToColor();
                Btn_get1.enabled = false;
            }
        }
        else if (HoleDataMgr.UserData.TimerCount >= 900 && HoleDataMgr.UserData.TimerCount < 1800)
        {
            for (int i = 3; i < images.Length; i++)
            {
                images[i].material = greyMat;
                texts[i].text = unreceive_string;
                texts[i].color = "868686".ConvertToColor();
                buttons[i].enabled = false;
            }
            if (!HoleDataMgr.UserData.awardStep1)
            {
                Image_get0.material = null;
                Lab_get0.text = receive_string;
                Lab_get0.color = Color.white;
                Btn_get0.enabled = true;
            }
            else
            {
                Image_get0.material = greyMat;
                Lab_get0.text = receive_finish;
                Lab_get0.color = "868686".ConvertToColor();
                Btn_get0.enabled = false;
            }
            if (!HoleDataMgr.UserData.awardStep2)
            {
                Image_get1.material = null;
                Lab_get1.text = receive_string;
                Lab_get1.color = Color.white;
                Btn_get1.enabled = true;
            }
            else
            {
                Image_get1.material = greyMat;
                Lab_get1.text = receive_finish;
                Lab_get1.color = "868686".ConvertToColor();
                Btn_get1.enabled = false;
            }
            if (!HoleDataMgr.UserData.awardStep3)
            {
                Image_get2.material = null;
                Lab_get2.text = receive_string;
                Lab_get2.color = Color.white;
                Btn_get2.enabled = true;
            }
            else
            {
                Image_get2.material = greyMat;
                Lab_get2.text = receive_finish;
                Lab_get2.color = "868686".ConvertToColor();
                Btn_get2.enabled = false;
            }
        }
        else if (HoleDataMgr.UserData.TimerCount >= 1800 && HoleDataMgr.UserData.TimerCount < 2700)
        {
            images[4].material = greyMat;
            texts[4].text = unreceive_string;
            texts[4].color = "868686".ConvertToColor();
            Btn_get4.enabled = false;

            if (!HoleDataMgr.UserData.awardStep1)
            {
                Image_get0.material = null;
                Lab_get0.text = receive_string;
                Lab_get0.color = Color.white;
                Btn_get0.enabled = true;
            }
            else
            {
                Image_get0.material = greyMat;
                Lab_get0.text = receive_finish;
                Lab_get0.color = "868686".ConvertToColor();
                Btn_get0.enabled = false;
            }
            if (!HoleDataMgr.UserData.awardStep2)
            {
                Image_get1.material = null;
                Lab_get1.text = receive_string;
                Lab_get1.color = Color.white;
                Btn_get1.enabled = true;
            }
            else
            {
                Image_get1.material = greyMat;
                Lab_get1.text = receive_finish;
                Lab_get1.color = "868686".ConvertToColor();
                Btn_get1.enabled = false;
            }
            if (!HoleDataMgr.UserData.awardStep3)
            {
                Image_get2.material = null;
                Lab_get2.text = receive_string;
                Lab_get2.color = Color.white;
                Btn_get2.enabled = true;
            }
            else
            {
                Image_get2.material = greyMat;
                Lab_get2.text = receive_finish;
                Lab_get2.color = "868686".ConvertToColor();
                Btn_get2.enabled = false;
            }
            if (!HoleDataMgr.UserData.awardStep4)
            {
                Image_get3.material = null;
                Lab_get3.text = receive_string;
                Lab_get3.color = Color.white;
                Btn_get3.enabled = true;
            }
            else
            {
                Image_get3.material = greyMat;
                Lab_get3.text = receive_finish;
                Lab_get3.color = "868686".ConvertToColor();
                Btn_get3.enabled = false;
            }
        }
        else if (HoleDataMgr.UserData.TimerCount >= 2700)
        {
            if (!HoleDataMgr.UserData.awardStep1)
            {
                Image_get0.material = null;
                Lab_get0.text = receive_string;
                Lab_get0.color = Color.white;
                Btn_get0.enabled = true;
            }
            else
            {
                Image_get0.material = greyMat;
                Lab_get0.text = receive_finish;
                Lab_get0.color = "868686".ConvertToColor();
                Btn_get0.enabled = false;
            }
            if (!HoleDataMgr.UserData.awardStep2)
            {
                Image_get1.material = null;
                Lab_get1.text = receive_string;
                Lab_get1.color = Color.white;
                Btn_get1.enabled = true;
            }
            else
            {
                Image_get1.material = greyMat;
                Lab_get1.text = receive_finish;
                Lab_get1.color = "868686".ConvertToColor();
                Btn_get1.enabled = false;
            }
            if (!HoleDataMgr.UserData.awardStep3)
            {
                Image_get2.material = null;
                Lab_get2.text = receive_string;
                Lab_get2.color = Color.white;
                Btn_get2.enabled = true;
            }
            else
            {
                Image_get2.material = greyMat;
                Lab_get2.text = receive_finish;
                Lab_get2.color = "868686".ConvertToColor();
                Btn_get2.enabled = false;
            }
            if (!HoleDataMgr.UserData.awardStep4)
            {
                Image_get3.material = null;
                Lab_get3.text = receive_string;
                Lab_get3.color = Color.white;
                Btn_get3.enabled = true;
            }
            else
            {
                Image_get3.material = greyMat;
                Lab_get3.text = receive_finish;
                Lab_get3.color = "868686".ConvertToColor();
                Btn_get3.enabled = false;
            }
            if (!HoleDataMgr.UserData.awardStep5)
            {
                Image_get4.material = null;
                Lab_get4.text = receive_string;
                Lab_get4.color = Color.white;
                Btn_get4.enabled = true;
            }
            else
            {
                Image_get4.material = greyMat;
                Lab_get4.text = receive_finish;
                Lab_get4.color = "868686".ConvertToColor();
                Btn_get4.enabled = false;
            }

        }
    }
    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        // The tap sound plays for every button, including ones not handled here.
        SoundManager.PlaySound("tap_button");
        if (btn.name == "Btn_Close")
        {
            // Hide also stops the per-second refresh. Copying CurCoin into the menu's label shows
            // coins earned here once back in the menu.
            Hide();
            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
        }
        if (btn.name == "Btn_get0")
        {
            // Slot 0 hides this panel and the menu, then opens UiAwardPanel at step 1; slot 4
            // follows the same path with step 5.
            Hide();
            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Hide();
            UiAwardPanel uiAward = PanelRoot.WinPanel.NewChildPanel<UiAwardPanel>("UI/UiMenu/SecondPanel/UiAwardPanel");
            uiAward.FreeStep(1);
            uiAward.Show();
        }
        if (btn.name == "Btn_get1" || btn.name == "Btn_get2" || btn.name == "Btn_get3")
        {
            // When no full-screen ad is ready, it shows the network tip and returns, so nothing is
            // claimed.
            if (!AdManager.Instance.IsReady("FullScreenVideo"))
            {
                PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                return;
            }
            // Each ad slot sets its own flag: slot 1 through OnlineAward2 (awardStep2, 50), slot 2
            // through OnlineAward3 (awardStep3, 50) and slot 3 through OnlineAward4 (awardStep4, 80).
            Action claim = OnlineAward3;
            if (btn.name == "Btn_get1")
            {
                claim = OnlineAward2;
            }
            else if (btn.name == "Btn_get3")
            {
                // The lambda adapts OnlineAward4's two-parameter signature to Action and passes
                // true, so its state guard passes.
                claim = () => OnlineAward4(ADType.FullScreenVideo, true);
            }
            AdManager.Instance.ShowAd("FullScreenVideo", claim);
        }
        if (btn.name == "Btn_get4")
        {
            Hide();
            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Hide();
            UiAwardPanel uiAward = PanelRoot.WinPanel.NewChildPanel<UiAwardPanel>("UI/UiMenu/SecondPanel/UiAwardPanel");
            uiAward.FreeStep(5);
            uiAward.Show();
        }
    }

    public void CoinFlyEffect(int addNum)
    {
        FlyMove flyMove = Tr_FlyCoinIcon.GetComponent<FlyMove>();
        // Both totals are captured before CurCoin is increased, so the roll animation counts from
        // the old balance to the new one.
        int startCoin = HoleDataMgr.UserData.CurCoin;
        int resultCoin = HoleDataMgr.UserData.CurCoin + addNum;
        // The coins are credited at once, before any animation runs.
        HoleDataMgr.UserData.CurCoin += addNum;
        // Random.Range(0, 2) returns 0 or 1, so half the time the target's x is negated. The
        // stored value is overwritten, so each flip mirrors the previous position.
        flyMove.pos2.localPosition = UnityEngine.Random.Range(0, 2) != 0 ? new Vector3(-flyMove.pos2.localPosition.x, flyMove.pos2.localPosition.y,
                    flyMove.pos2.localPosition.z) : flyMove.pos2.localPosition;
        PanelRoot.TipsPanel.NewChildPanel<UiTipsCoinPanel>("UI/UiTips/UiTipsCoinPanel").Init("+" + addNum, false, () =>
        {
            // The icon's starting position is saved here and restored after the flight, so the
            // next effect starts from the same place.
            Vector3 localPos = Tr_FlyCoinIcon.localPosition;
            Tr_FlyCoinIcon.gameObject.SetActive(true);
            flyMove.isFly = true;
            flyMove.callBack = () =>
            {
                var flySequence = DOTween.Sequence();
                // DOTween keeps a sequence with auto-kill off alive after it completes.
                flySequence.SetAutoKill(false);
                // The last argument uses integer division. For example, adding 50 coins to 100
                // rolls the label from 100 to 150 with 50/20 = 2; any addNum below 20 passes 0.
                AnimMgr.ChangeRollNum(flySequence, Lab_Coin, startCoin, resultCoin, addNum / 20);
                Tr_FlyCoinIcon.gameObject.SetActive(false);
                Tr_FlyCoinIcon.localPosition = localPos;
            };
        });
    }
    public void UpdatePlayerInfo(int level, int curExp, int maxExp)
    {
        // Levels above 21 return early and leave the badge, bar and coin label unchanged.
        if (level > 21)
        {
            return;
        }
        SetDuanweiAndXing(TrBedge, level);
        // The float cast avoids integer division. For example, 30 of 120 gives 0.25, not 0.
        ExpSlider.fillAmount = (float)curExp / maxExp;
        Lab_Coin.text = HoleDataMgr.UserData.CurCoin.ToString();
    }
    void SetDuanweiAndXing(Transform trParent, int level)
    {
        // Levels 1–6 use three stars per group. Level 5 gives group (4/3)+1 = 2 and star (4%3)+1 =
        // 2. Above level 6 there are five stars per group starting at group 3. Level 7 gives group
        // 3 with 1 star, and level 21 gives (14/5)+3 = 5 with (14%5)+1 = 5 stars.
        int duanweiId, xingId;
        if (level <= 6)
        {
            duanweiId = (level - 1) / 3 + 1;
            xingId = (level - 1) % 3 + 1;
        }
        else
        {
            duanweiId = (level - 6 - 1) / 5 + 3;
            xingId = (level - 6 - 1) % 5 + 1;
        }

        trParent.HideAllChild();
        Transform trLevel = trParent.Find(duanweiId.ToString());
        // With no matching group child, every badge stays hidden.
        if (trLevel == null)
        {
            return;
        }
        trLevel.gameObject.SetActive(true);
        trLevel.HideAllChild();
        // Turns on the first xingId children, so the group needs at least that many children.
        for (int i = 0; i < xingId; i++)
        {
            trLevel.GetChild(i).gameObject.SetActive(true);
        }
    }
    public void OnlineAward4(string name, bool state)
    {
        // Only a true state grants slot 3's reward.
        if (state)
        {
            UMManager.Instance.Event("reward_stage3");
            HoleDataMgr.UserData.awardStep4 = true;
            TimerCounts();
            CoinFlyEffect(80);
        }
    }
    public void OnlineAward2()
    {
        UMManager.Instance.Event("reward_stage1");
        // The flag is set before TimerCounts, so the refresh already shows the slot as received;
        // the coins are added afterwards.
        HoleDataMgr.UserData.awardStep2 = true;
        TimerCounts();
        CoinFlyEffect(50);
    }
    public void OnlineAward3()
    {
        UMManager.Instance.Event("reward_stage2");
        HoleDataMgr.UserData.awardStep3 = true;
        TimerCounts();
        CoinFlyEffect(50);
    }

    public override void Hide()
    {
        base.Hide();
        // Cancelling by name stops the per-second refresh that Show started.
        CancelInvoke("TimerCounts");
    }

    public override void Close(bool assetBundle = true)
    {
        base.Close(assetBundle);
    }

    private string FormatTime(int s)
    {
        // s / 60 is already integer division, so FloorToInt changes nothing. Each part is padded
        // to two digits: 125 gives "02:05". Minutes are not capped: 6000 gives "100:00".
        int minute = Mathf.FloorToInt(s / 60);
        s = Mathf.FloorToInt(s % 60);

        string minuteStr = minute >= 10 ? minute + "" : "0" + minute;
        string sStr = s >= 10 ? s + "" : "0" + s;

        return minuteStr + ":" + sStr;
    }
}

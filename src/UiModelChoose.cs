/*
 * Lets the player pick one of three game modes from a popup. Mode 1 is selected directly. Modes 2
 * and 3 respond only while their ads count is below 3. While their free count is positive and
 * their ad has not been watched, they also require a reward video, and its callback ADSjiesuomoshi
 * applies the pending mode. Refresh sets tips and remaining-count labels from
 * HoleDataMgr.UserData, BtnEffect enlarges the chosen mode's button, and every Hide reopens the
 * menu panel.
 */
using BlackHole;
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;


public class UiModelChoose : UiPanel
{
    public Transform TrContent;

    public Transform Tr_Bg1;
   
    public Button Btn_Tr1;
    public Button Btn_Tr2;
    public Button Btn_Tr3;
    /// <summary>
    /// Ordered so that index i-1 belongs to mode i, which BtnEffect relies on.
    /// </summary>
    Button[] btns;

    public GameObject Obj_freetips2;
    public GameObject Obj_adstips2;

    public GameObject Obj_freetips3;
    public GameObject Obj_adstips3;

    public Text Lab_remainDes2;
    public Text Lab_remainDes3;

    public Text Lab_FreeChan2;
    public Text Lab_FreeChan3;

    bool adsCanOpen;
    /// <summary>
    /// Mode waiting for its reward video; read by ADSjiesuomoshi.
    /// </summary>
    int gameModel; 
    protected override void Awake()
    {
        base.Awake();
        adsCanOpen = true;
        TrContent = UIComponents["Tr_Content"] as Transform;
        Tr_Bg1 = UIComponents["Tr_Bg1"] as Transform;
        Btn_Tr1 = UIComponents["Btn_Tr1"] as Button;
        Btn_Tr2 = UIComponents["Btn_Tr2"] as Button;
        Btn_Tr3 = UIComponents["Btn_Tr3"] as Button;

        Obj_freetips2 = UIComponents["Obj_freetips2"] as GameObject;
        Obj_adstips2 = UIComponents["Obj_adstips2"] as GameObject;

        Obj_freetips3 = UIComponents["Obj_freetips3"] as GameObject;
        Obj_adstips3 = UIComponents["Obj_adstips3"] as GameObject;

        Lab_remainDes2 = UIComponents["Lab_remainDes2"] as Text;
        Lab_remainDes3 = UIComponents["Lab_remainDes3"] as Text;

        Lab_FreeChan2 = UIComponents["Lab_FreeChan2"] as Text;
        Lab_FreeChan3 = UIComponents["Lab_FreeChan3"] as Text;

        btns = new Button[] { Btn_Tr1, Btn_Tr2, Btn_Tr3 };
    }

    public override void Show()
    {
        base.Show();

        UMManager.Instance.Event("tap_mode");
        BlackHole.HoleDataMgr.UserData.lastOperate = "last_mode";
        // Zeroing the scale first makes every Show pop the background in from nothing over 0.3 s.
        Tr_Bg1.localScale = new Vector3(0, 0, 0);
        Tr_Bg1.DOScale(1, 0.3f).SetEase(Ease.OutExpo);
        BtnEffect();

        Refresh();
    }
    void Refresh()
    {
       
        // Free tips show once the free count is used up. Ad tips show only while the ad is
        // unwatched, the free count is positive and the ads count is still 0.
        Obj_freetips2.SetActive(HoleDataMgr.UserData.challengeFreeCount <= 0);

        Obj_adstips2.SetActive(!HoleDataMgr.UserData.watchChallengeAds && HoleDataMgr.UserData.challengeFreeCount > 0 && HoleDataMgr.UserData.challengeAdsCount == 0);

        Obj_freetips3.SetActive(HoleDataMgr.UserData.personalFreeCount <= 0);

        Obj_adstips3.SetActive(!HoleDataMgr.UserData.watchPersonalAds && HoleDataMgr.UserData.personalFreeCount > 0 && HoleDataMgr.UserData.personalAdsCount == 0);

       
        if (MultiLanguageMgr.LType == LanguageType.Chinese)
        {
            // Remaining is 3 minus the ads count, so challengeAdsCount 1 shows 2. Only Chinese and
            // English set these texts.
            Lab_remainDes2.text = "今日剩余挑战次数：" + (3 - HoleDataMgr.UserData.challengeAdsCount) + "次";

            Lab_remainDes3.text = "今日剩余挑战次数：" + (3 - HoleDataMgr.UserData.personalAdsCount) + "次";
            Lab_FreeChan2.text = "免费\n挑战";
            Lab_FreeChan3.text = "免费\n挑战";
        }
        else if (MultiLanguageMgr.LType == LanguageType.English)
        {
            Lab_remainDes2.text = "Remain Challenge：" + (3 - HoleDataMgr.UserData.challengeAdsCount);

            Lab_remainDes3.text = "Remain Challenge：" + (3 - HoleDataMgr.UserData.personalAdsCount);

            Lab_FreeChan2.text = "Free";
            Lab_FreeChan3.text = "Free";

        }
        // Remaining-count labels are visible only while the matching free count is positive.
        Lab_remainDes2.gameObject.SetActive(HoleDataMgr.UserData.challengeFreeCount > 0);
        Lab_remainDes3.gameObject.SetActive(HoleDataMgr.UserData.personalFreeCount > 0);

        if (Obj_adstips2.activeInHierarchy)
        {
            UMManager.Instance.Event("show_trymode");
        }
    }
    void BtnEffect()
    {
        for (int i = 1; i <= btns.Length; i++)
        {
            // With GameModel 2, for example, btns[1]'s parent tweens to full size and the other
            // two tween to 0.75.
            if (HoleDataMgr.UserData.GameModel == i)
            {
                btns[i - 1].transform.parent.DOScale(1, 0.3f).SetEase(Ease.OutExpo);
            }
            else
            {
                btns[i - 1].transform.parent.DOScale(0.75f, 0.3f).SetEase(Ease.OutExpo);
            }
        }
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        SoundManager.PlaySound("tap_button");
        bool isSelect = false;
        if (btn.name == "Btn_Bg0" || btn.name == "Btn_Close")
        {
            Hide();
        }
        if (btn.name == "Btn_Tr1")
        {
            HoleDataMgr.UserData.GameModel = 1;
            CommonData.SetGameMode(1);
            isSelect = true;
        }
        // At a challengeAdsCount of 3 or more, clicking mode 2 does nothing beyond the sound.
        if (btn.name == "Btn_Tr2" && HoleDataMgr.UserData.challengeAdsCount < 3)
        {
            if (HoleDataMgr.UserData.challengeFreeCount > 0 && !HoleDataMgr.UserData.watchChallengeAds)
            {
                UMManager.Instance.Event("tap_trymode");
                // Without a ready video, the network tips panel opens and the mode stays
                // unchanged.
                if (!AdManager.Instance.IsReady("RewardVideo"))
                {
                    PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                    return;
                }
                // The mode is stored and applied by the ad callback; isSelect stays false, so the
                // panel remains open meanwhile.
                gameModel = 2;
                AdManager.Instance.ShowAd("RewardVideo", ADSjiesuomoshi);
            }
            else
            {
                HoleDataMgr.UserData.GameModel = 2;
                CommonData.SetGameMode(2);
                isSelect = true;
            }
        }

        if (btn.name == "Btn_Tr3")
        {
            // Mirrors mode 2 with the personal counters, but "tap_single" is logged on every
            // click, even at the limit.
            UMManager.Instance.Event("tap_single");
            if (HoleDataMgr.UserData.personalAdsCount < 3)
            {
                if (HoleDataMgr.UserData.personalFreeCount > 0 && !HoleDataMgr.UserData.watchPersonalAds)
                {
                    UMManager.Instance.Event("tap_trymode");
                    if (!AdManager.Instance.IsReady("RewardVideo"))
                    {
                        PanelRoot.TipsPanel.NewChildPanel<UiTipsNetPanel>("UI/UiTips/UiTipsNetPanel").Show();
                        return;
                    }
                    gameModel = 3;
                    AdManager.Instance.ShowAd("RewardVideo", ADSjiesuomoshi);
                }
                else
                {
                    HoleDataMgr.UserData.GameModel = 3;
                    CommonData.SetGameMode(3);
                    isSelect = true;
                }
            }
        }
        if (isSelect)
        {

            BtnEffect();

            // The 0.5 s delay outlasts the 0.3 s button tween.
            Invoke("Hide", 0.5f);
        }
    }

    void ADSjiesuomoshi()
    {
        // Setting the watched flag sends later clicks on this mode to the direct-selection branch,
        // and Refresh then hides its ad tip.
        if (gameModel == 2)
        {
            HoleDataMgr.UserData.GameModel = 2;
            CommonData.SetGameMode(2);
            HoleDataMgr.UserData.watchChallengeAds = true;
        }
        if (gameModel == 3)
        {
            HoleDataMgr.UserData.GameModel = 3;
            CommonData.SetGameMode(3);
            HoleDataMgr.UserData.watchPersonalAds = true;
        }
        UMManager.Instance.Event("success_trymode");
        BtnEffect();
        Refresh();
        Invoke("Hide", 0.5f);
    }

    public override void Hide()
    {
        base.Hide();
        // Every hide, including the delayed one after a selection, shows the menu panel again.
        PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Show();
    }
}

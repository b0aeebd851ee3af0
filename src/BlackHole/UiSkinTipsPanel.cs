/*
 * Tip bubble for a skin item. ShowSkinTips binds it to an item transform and fills its labels from
 * the skin config and user data. Each frame, Update keeps the bubble horizontally over that item
 * and shrinks it as it moves away from the centre.
 */
using BlackHole;
using DG.Tweening;
using SoulEngine.UI;

using SoulEngine;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
public class UiSkinTipsPanel : UiPanel
{
    public Transform TrCurItem;
    public Text LabContent;
    public Text LabCurProgress;

    protected override void Awake()
    {
        base.Awake();

        // Index 0 draws it beneath its sibling UI elements.
        gameObject.GetRectTransform().SetSiblingIndex(0);

        LabContent = (Text)UIComponents["Lab_Content"];
        LabCurProgress = (Text)UIComponents["Lab_CurProgress"];
    }

    protected override void Update()
    {
        base.Update();

        if (TrCurItem != null)
        {
            transform.position = new Vector3(TrCurItem.transform.position.x, transform.position.y, transform.position.z);
            // Scale is (360 - |local x| / 2) / 360, so x 0 gives 1, x 180 gives 0.75 and x 720
            // gives 0.
            transform.localScale = Vector3.one * (360 - Mathf.Abs(transform.localPosition.x) / 2) / 360;
        }
    }
    public void ShowSkinTips(Transform trItem, string key)
    {
        Show();
        // The item is tracked even when the key is missing; in that case the labels keep their old
        // text.
        TrCurItem = trItem;

        if (!ConfigMgr.SkinConfig.ContainsKey(key)) { return; }

        string[] skinInfo = ConfigMgr.SkinConfig[key];
        UserData UserData = HoleDataMgr.UserData;
        LabContent.text = skinInfo[3];


        string curProgress = string.Empty;
        // The key must be integer text. Keys without a case here, and key 11, leave the progress
        // label empty; the others wrap a value from user data in a rich-text color tag whose hex
        // value comes from column 2.
        switch (int.Parse(key))
        {
            case 8:
                curProgress = string.Format("<color=#{0}>{1}</color>", skinInfo[2].Trim(), "连续登陆：" + UserData.LoignCount +" 天");
                break;
            case 9:
            case 10:
                curProgress = string.Format("<color=#{0}>{1}</color>", skinInfo[2].Trim(), "当前段位：" + ConfigMgr.UserLevelConfig[UserData.Level.ToString()].LT_Icon);
                break;
            case 11:
                break;
            case 12:
                curProgress = string.Format("<color=#{0}>{1}</color>", skinInfo[2].Trim(), "最高分：" + UserData.EateLouMaxCount);
                break;
            case 13:
                curProgress = string.Format("<color=#{0}>{1}</color>", skinInfo[2].Trim(), "最高分：" + UserData.EateCarMaxCount);
                break;
            case 14:
                curProgress = string.Format("<color=#{0}>{1}</color>", skinInfo[2].Trim(), "最高分：" + UserData.EatePeopleMaxCount);

                break;
            case 15:
                curProgress = string.Format("<color=#{0}>{1}</color>", skinInfo[2].Trim(), "最高分：" + UserData.EatePoliceMaxCount);

                break;
            case 16:
                curProgress = string.Format("<color=#{0}>{1}</color>", skinInfo[2].Trim(), "最高分：" + UserData.KillMaxCount);
                break;
        }
        LabCurProgress.text = curProgress;

        // Resets scale and position; Update re-aligns x to the item on the next frame.
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;

    }
}
}

/*
 * Shows a tip for a map found in the scene config. The message is built from a language-table text
 * and an unlock value. The panel then slides down from Y 200 to 0, holds, slides back up, and
 * finally runs the caller's callback.
 */
using DG.Tweening;
using SoulEngine.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

using SoulEngine;
using XXEngine;

namespace BlackHole
{
    public class UiMapUnlockTipsPanel : UiPanel
{
    public Text  Lab_unlock, Lab_Content;

    protected override void Awake()
    {
        base.Awake();

        Lab_unlock = transform.GetTextByName("Lab_unlock");
        Lab_Content = transform.GetTextByName("Lab_Content");
    }

    public override void Show()
    {
        base.Show();
    }
    public void ShowTips(int mapId, Action callback)
    {
        Show();

        // With no config row, the panel stays shown where it is and callback is never called.
        if (!ConfigMgr.ScenesConfig.ContainsKey(mapId.ToString())) { return; }

        string[] config = ConfigMgr.ScenesConfig[mapId.ToString()];

        int tipsId = 11101 + int.Parse(config[0]);
        int unlockValue = int.Parse(config[12]);
        Lab_Content.text = MultiLanguageMgr.GetText(tipsId) + "(" + unlockValue +"/"+ unlockValue + ")";


        transform.localPosition = new Vector3(0, 200, 0);
        transform.DOLocalMoveY(0, 0.2f, false).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            // Tweens Y from 0 to 0 over one second, which acts as a hold between the two slides.
            transform.DOLocalMoveY(0, 1).OnComplete(() =>
            {
                transform.DOLocalMoveY(200, 0.2f, false).SetEase(Ease.InExpo).OnComplete(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            });

        });
    }

    
}
}

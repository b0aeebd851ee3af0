/*
 * Shows a skin-unlock banner. It looks up the skin's config row and copies the sprite from a
 * prefab loaded from Resources. It then slides the panel down from y=200, holds it, slides it back
 * up, and finally fires the caller's callback.
 */
using System;
using DG.Tweening;
using SoulEngine;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiSkinUnlockTipsPanel : SoulEngine.UI.UiPanel
    {
        public Image SkinImage;
        public Text ContentLab;

        protected override void Awake()
        {
            base.Awake();

            SkinImage = transform.GetImageByName("Image_Skin");
            ContentLab = transform.GetTextByName("Lab_Content");
        }

        public override void Show()
        {
            base.Show();
        }

        public void ShowSkinUnLockTips(int skinId, Action callback)
        {
            Show();

            // An unknown id returns here, after the panel is already shown, so no tween runs and
            // the callback is not invoked.
            if (!ConfigMgr.SkinConfig.ContainsKey(skinId.ToString()))
                return;

            var skinInfo = ConfigMgr.SkinConfig[skinId.ToString()];
            var skinGo = Resources.Load<GameObject>("Prefabs/UiSkins/" + skinInfo[(int)SkinConfig.ic]);

            SkinImage.sprite = skinGo.GetComponent<Image>().sprite;
            SkinImage.SetNativeSize();
            transform.localPosition = new Vector3(0, 200, 0);
            transform.DOLocalMoveY(0, 0.2f).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                // Tweening from 0 to 0 over one second moves nothing and acts as a one-second
                // hold.
                transform.DOLocalMoveY(0, 1f).OnComplete(() =>
                {
                    // The callback runs only after the exit slide completes, and a null callback
                    // is skipped.
                    transform.DOLocalMoveY(200, 0.2f).SetEase(Ease.InExpo).OnComplete(() => { if (callback != null) callback.Invoke(); });
                });
            });

        }

    }
}

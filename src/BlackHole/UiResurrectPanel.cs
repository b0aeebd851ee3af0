/*
 * Resurrection prompt with a countdown bar; when time runs out, it hides itself and runs a stored
 * callback. Set shows the panel and stores the duration, callback and message. Show resets the
 * timer and pauses the game through CommonData.IsPause, and Hide clears the pause. Tapping the
 * prompt logs a mode-specific analytics event and requests a rewarded video. The completion
 * callback, AdsContinueDone, revives the player in a way that depends on the game mode, using the
 * parent cast to UiPlayPanel to reach its Mediator.
 */
using System;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;
using XXEngine;

namespace BlackHole
{
    public class UiResurrectPanel : UiPanel
    {
        //最大计时时间
        private float _maxTime = 5;

        //已经计时时间
        private float _curTime;

        //自动隐藏完毕后执行操作
        private Action _finishAction;

        public UiResurrectPanel()
        {
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            if (CommonData.GameMode == 1)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("show_fuhuo_jd");
            }
            else if (CommonData.GameMode == 2)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("show_fuhuo_gj");
            }
            else if (CommonData.GameMode == 3)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("show_fuhuo_dr");
            }

            // Resetting here restarts the countdown each time the prompt is shown, and the game
            // stays paused until Hide runs.
            _curTime = 0;
            CommonData.IsPause = true;
        }

        public override void Hide()
        {
            base.Hide();
            // Every hide, whether from the timeout or after a finished ad, unpauses the game.
            CommonData.IsPause = false;
        }


        public void Set(float time, string content, Action callback)
        {
            // Show runs first and resets the timer. The new duration and callback are stored right
            // after it, so the countdown uses the values passed here.
            Show();
            _maxTime = time;
            _finishAction = callback;
            ((Text) UIComponents["Lab_Content"]).text = content;
        }

        protected override void Update()
        {
            base.Update();
            // The fill grows from 0 to 1 over the duration. With _maxTime at 5, the bar is 0.4
            // full after 2 s.
            _curTime += Time.deltaTime;
            ((Image) UIComponents["Img_Time"]).fillAmount = _curTime / _maxTime;
            // The panel is hidden and the game unpaused before the callback runs.
            if (_curTime >= _maxTime)
            {
                Hide();
                if (_finishAction != null) _finishAction.Invoke();
            }
        }

        public override void BtnClick(GameObject btn)
        {
            base.BtnClick(btn);
            if (CommonData.GameMode == 1)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("tap_fuhuo_jd");
            }
            else if (CommonData.GameMode == 2)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("tap_fuhuo_gj");
            }
            else if (CommonData.GameMode == 3)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("tap_fuhuo_dr");
            }

            
            // The revive is applied in AdsContinueDone, which is passed as the ad's completion
            // callback.
            XXEngine.UnitySingleton<AdManager>.Instance.ShowAd("RewardVideo", AdsContinueDone);
        }

        private void AdsDone(string name, bool state)
        {
            CommonData.siwangfuhuoAds = true;// 假定   观看完毕
            ((UiPlayPanel) ParentPanel).Mediator.AdResurrectCount++;
            Log.Warning(" UiResurrectPanel AdsContinueDone: " + name);
            if (CommonData.GameMode == 1)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("success_fuhuo_jd");
                PlayerPool.Player.AddScore(PlayerPool.Player.UpLevelExp);
            }
            else if (CommonData.GameMode == 2)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("success_fuhuo_gj");
                PlayerPool.Player.gameObject.SetActive(true);
                PlayerPool.Player.Resurrection();
            }
            else if (CommonData.GameMode == 3)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("success_fuhuo_dr");
                ParentPanel.GetMediator<UiPlayMediator>().DownTime(10);
            }
            Hide();
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Mode 2 counts into AdResurrectCount2 and mode 3 into AdResurrectCount. Mode 1 increments
        /// neither counter.
        /// </summary>
        private void AdsContinueDone()
        {
            CommonData.siwangfuhuoAds = true;// 假定   观看完毕
            Log.Warning(" UiResurrectPanel AdsContinueDone: ");
            // Mode 1 revives by granting the player's UpLevelExp as score. Mode 2 reactivates the
            // player object and calls Resurrection. Mode 3 calls the mediator's DownTime with 10.
            if (CommonData.GameMode == 1)
            {
                XXEngine.UnitySingleton<UMManager>.Instance.Event("success_fuhuo_jd");
                PlayerPool.Player.AddScore(PlayerPool.Player.UpLevelExp);
            }
            else if (CommonData.GameMode == 2)
            {
                ((UiPlayPanel) ParentPanel).Mediator.AdResurrectCount2++;
                XXEngine.UnitySingleton<UMManager>.Instance.Event("success_fuhuo_gj");
                // The player object is re-enabled before Resurrection is called on it.
                PlayerPool.Player.gameObject.SetActive(true);
                PlayerPool.Player.Resurrection();
            }
            else if (CommonData.GameMode == 3)
            {
                ((UiPlayPanel) ParentPanel).Mediator.AdResurrectCount++;
                XXEngine.UnitySingleton<UMManager>.Instance.Event("success_fuhuo_dr");
                ParentPanel.GetMediator<UiPlayMediator>().DownTime(10);
            }
            Hide();
        }
    }
}

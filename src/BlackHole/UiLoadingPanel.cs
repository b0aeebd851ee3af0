// View UI/UiLoading/UiLoadingPanel: Lab_Map (Text: the map's name), Lab_Mode (Text: the mode's name),
// Img_Progress (Image, filled: the loading bar), Lab_Progress (Text: the percent).
using System;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// The loading screen between the menu and a round: shows the map and mode, fills its bar for the
    /// given seconds, then hides and calls back. It stays on PopPanel for the next rounds.
    /// </summary>
    public class UiLoadingPanel : UiPanel
    {
        private Action _onDone;
        private float _seconds;
        private float _time;
        private bool _loading;

        public void Set(int mapId, int gameMode, float seconds, Action onDone)
        {
            Show();
            _onDone = onDone;
            _seconds = seconds;
            _time = 0;
            _loading = true;
            ((Text)UIComponents["Lab_Map"]).text = MultiLanguageMgr.GetText(80001 + mapId);
            ((Text)UIComponents["Lab_Mode"]).text = MultiLanguageMgr.GetText(10500 + gameMode);
            ShowProgress(0);
        }

        protected override void Update()
        {
            base.Update();
            if (!_loading)
            {
                return;
            }
            _time += Time.deltaTime;
            ShowProgress(_seconds > 0 ? Math.Min(1f, _time / _seconds) : 1f);
            if (_time >= _seconds)
            {
                _loading = false;
                Hide();
                Action done = _onDone;
                _onDone = null;
                if (done != null) done();
            }
        }

        private void ShowProgress(float progress)
        {
            ((Image)UIComponents["Img_Progress"]).fillAmount = progress;
            ((Text)UIComponents["Lab_Progress"]).text = (int)(progress * 100) + "%";
        }
    }
}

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
            transform.SetAsLastSibling();
            _onDone = onDone;
            _seconds = seconds;
            _time = 0;
            _loading = true;
            SetText("Lab_Map", MultiLanguageMgr.GetText(80001 + mapId));
            SetText("Lab_Mode", MultiLanguageMgr.GetText(10500 + gameMode));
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
            if (UIComponents.TryGetValue("Img_Progress", out var image) && image is Image)
            {
                ((Image)image).fillAmount = progress;
            }
            SetText("Lab_Progress", (int)(progress * 100) + "%");
        }

        private void SetText(string key, string text)
        {
            if (UIComponents.TryGetValue(key, out var label) && label is Text)
            {
                ((Text)label).text = text;
            }
        }
    }
}

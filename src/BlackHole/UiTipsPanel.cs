using System.Collections.Generic;
using SoulEngine;

namespace BlackHole
{
    public class UiTipsPanel : SoulEngine.UI.UiPanel
    {
        private List<int> _unLockSkinBuffer = new List<int>();
        private List<int> _unLockMapBuffer = new List<int>();

        /// <summary>
        /// One flag covers both queues, so a skin tip and a map tip never play at the same time.
        /// </summary>
        private bool isCanPlay = true;

        protected override void Awake()
        {
            base.Awake();
            isCanPlay = true;

            NewChildPanel<UiSkinUnlockTipsPanel>("UI/UiTips/UiSkinUnlockTipsPanel").Hide();

            NewChildPanel<UiUnlockMapPanel>("UI/UiTips/UiUnlockMapPanel").Hide();

            EventControl.AddListener<int>(this, "Skin_Unlock", SkinUnlock);
            EventControl.AddListener<int>(this, "Map_Unlock", MapUnlock);
        }

        private void SkinUnlock(int skinId)
        {
            _unLockSkinBuffer.Add(skinId);

            // Only the first queued id starts playback; later ids, and ids queued while a map tip
            // plays, wait until the running tip's callback takes them from the front.
            if (isCanPlay && _unLockSkinBuffer.Count == 1)
            {
                UnLockSkinTips(_unLockSkinBuffer[0]);
            }
        }

        public void UnLockSkinTips(int skinId)
        {
            isCanPlay = false;
            GetChildPanel<UiSkinUnlockTipsPanel>().ShowSkinUnLockTips(skinId, () =>
            {
                isCanPlay = true;
                // Removes the id only once its tip has finished, so index 0 stays the one playing;
                // duplicate ids are removed one per pass.
                _unLockSkinBuffer.Remove(skinId);
                if (_unLockSkinBuffer.Count > 0)
                {
                    UnLockSkinTips(_unLockSkinBuffer[0]);
                }
                else if (_unLockMapBuffer.Count > 0)
                {
                    UnLockMapTips(_unLockMapBuffer[0]);
                }
            });
        }

        private void MapUnlock(int mapId)
        {
            _unLockMapBuffer.Add(mapId);

            // When a skin tip is playing, a new map id waits in its buffer until that tip's
            // callback finds the skin queue empty and starts it.
            if (isCanPlay && _unLockMapBuffer.Count == 1)
            {
                UnLockMapTips(_unLockMapBuffer[0]);
            }
        }

        public void UnLockMapTips(int mapId)
        {
            isCanPlay = false;

            NewChildPanel<UiUnlockMapPanel>("UI/UiTips/UiUnlockMapPanel").ShowUnLockMap(mapId, () =>
            {
                isCanPlay = true;
                _unLockMapBuffer.Remove(mapId);
                if (_unLockMapBuffer.Count > 0)
                {
                    UnLockMapTips(_unLockMapBuffer[0]);
                }
                else if (_unLockSkinBuffer.Count > 0)
                {
                    UnLockSkinTips(_unLockSkinBuffer[0]);
                }
            });
        }

    }
}

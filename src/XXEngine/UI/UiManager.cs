/*
 * Holds the UI's design resolution as a shared, writable static value.
 */
using UnityEngine;

namespace XXEngine.UI
{
    public class UiManager
    {
        /// <summary>
        /// 界面的设计分辨率（竖屏 720 × 1280）。
        /// </summary>
        public static Vector2 FixedSize = new Vector2(720, 1280);
    }
}

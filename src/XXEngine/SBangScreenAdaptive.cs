/*
 * Once, in Start, shifts a UI element down in portrait or right in landscape by FixOffset scaled
 * by UiManager.FixedSize over the screen size. The shift happens only when the long side is more
 * than Odd times the short side, and equal sides take the landscape branch.
 */
using UnityEngine;
using UnityEngine.UI;
using XXEngine.UI;

namespace XXEngine
{
    public class SBangScreenAdaptive : MonoBehaviour
    {
        public float Offset;
        public float Odd;
        public const int FixOffset = 96;

        private void Start()
        {
            Odd = 1.8f;
            if (Screen.height > Screen.width)
            {
                var scale = UiManager.FixedSize.x / Screen.width;
                Offset = scale * FixOffset;
                // The 1.0f forces float division: 2436 by 1125 gives 2.17 and shifts, while 1920
                // by 1080 gives 1.78 and does not.
                if (1.0f * Screen.height / Screen.width > Odd)
                {
                    transform.localPosition -= new Vector3(0, Offset, 0);
                }
            }
            else
            {
                var scale = UiManager.FixedSize.y / Screen.height;
                Offset = scale * FixOffset;
                if (1.0f * Screen.width / Screen.height > Odd)
                {
                    transform.localPosition += new Vector3(Offset, 0, 0);
                }
            }
        }
    }
}

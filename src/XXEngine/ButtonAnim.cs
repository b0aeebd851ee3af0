/*
 * Moves an image to TargetPosition while the button is held and back to where it started on
 * release, both in the image's local space. StartPosition is captured in Start, replacing any
 * value set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace XXEngine
{
    public class ButtonAnim : MonoBehaviour
    {
        public Image MoveImg;

        public Vector3 TargetPosition;
        public Vector3 StartPosition;

        // Use this for initialization
        void Start()
        {
            StartPosition = MoveImg.transform.localPosition;
            UnityExtend.OnDown(gameObject, BtnOnDown);
            UnityExtend.OnUp(gameObject, BtnOnUp);
        }

        public void BtnOnDown(GameObject btn)
        {
            MoveImg.transform.localPosition = TargetPosition;
        }

        public void BtnOnUp(GameObject btn)
        {
            MoveImg.transform.localPosition = StartPosition;
        }
    }
}

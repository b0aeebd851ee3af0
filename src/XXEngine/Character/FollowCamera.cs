using UnityEngine;

namespace XXEngine.Character
{
    public class FollowCamera : MonoBehaviour
    {
        public Transform TrTarget;

        /// <summary>
        /// The screen is grey (the player's hole is dead).
        /// </summary>
        public bool IsGrey;


        // Update is called once per frame
        void Update()
        {
            if (TrTarget != null)
            {
                // An exact copy with no offset or smoothing.
                transform.position = TrTarget.position;
            }
        }

        public void ActiveGrey(bool state)
        {
            IsGrey = state;
        }

        /// <summary>
        /// Back to the menu's view: follows nothing, at its start pose.
        /// </summary>
        public void DefaultSetting()
        {
            TrTarget = null;
            transform.localPosition = Vector3.zero;
        }
    }
}

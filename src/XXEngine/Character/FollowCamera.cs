using UnityEngine;

namespace XXEngine.Character
{
    public class FollowCamera : MonoBehaviour
    {
        public Transform TrTarget;


        // Update is called once per frame
        void Update()
        {
            if (TrTarget != null)
            {
                // An exact copy with no offset or smoothing.
                transform.position = TrTarget.position;
            }
        }
    }
}

/*
 * Moves toward TrTarget at Speed units per second each frame and stands still when there is no
 * target. Awake adds a RoleTrigger and keeps it, so other code can hook its trigger callback.
 */
using UnityEngine;

namespace XXEngine.Character
{
    public class CharacterMove : MonoBehaviour
    {
        public Transform TrTarget;

        public float Speed;


        public RoleTrigger Trigger;

        private void Awake()
        {
            Trigger = gameObject.AddComponent<RoleTrigger>();
        }

        private void Update()
        {
            if (TrTarget != null)
            {
                transform.Translate((TrTarget.position - transform.position).normalized * Time.deltaTime * Speed, Space.World);
            }
        }
    }
}

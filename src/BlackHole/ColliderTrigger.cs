using System;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// The mouth of a hole: a building that touches it and is small enough for the hole's radius is
    /// marked as the hole's catch and starts to fall; BaseBuilding scores it once it is out of sight.
    /// </summary>
    public class ColliderTrigger : MonoBehaviour
    {
        private BasePlayer _owner;
        private Action<BaseBuilding> _onEat;

        public void Set(BasePlayer owner, Action<BaseBuilding> onEat)
        {
            _owner = owner;
            _onEat = onEat;
        }

        void OnTriggerEnter(Collider other)
        {
            Swallow(other);
        }

        /// <summary>
        /// Also while touching: a building too big at first fits once the hole has grown.
        /// </summary>
        void OnTriggerStay(Collider other)
        {
            Swallow(other);
        }

        private void Swallow(Collider other)
        {
            if (_owner == null || _owner.IsDead)
            {
                return;
            }
            BaseBuilding building = other.GetComponent<BaseBuilding>();
            if (building == null || building.IsEated || building.EatedSize > _owner.HoleRadius)
            {
                return;
            }
            Rigidbody body = building.GetComponent<Rigidbody>();
            // Already falling into a hole: it stays that hole's catch.
            if (body != null && !body.isKinematic)
            {
                return;
            }
            building.Set(_onEat, _owner.gameObject.layer);
            if (body != null)
            {
                body.isKinematic = false;
            }
        }
    }
}

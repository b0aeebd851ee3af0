/*
 * Moves its object in a straight line to pos2 over 0.5 s while isFly is true, then clears isFly
 * and calls callBack. Each time isFly turns on, the flight restarts from wherever the object
 * stands.
 */
using System;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// Flies its object to pos2 once isFly is set, then calls callBack once.
    /// </summary>
    public class FlyMove : MonoBehaviour
    {
        public Transform pos2;
        public bool isFly;
        public Action callBack;
        /// <summary>Seconds a flight lasts.</summary>
        private const float Duration = 0.5f;

        private bool _flying;
        private Vector3 _from;
        private float _time;

        void Update()
        {
            if (!isFly)
            {
                _flying = false;
                return;
            }
            if (!_flying)
            {
                _flying = true;
                _from = transform.position;
                _time = 0;
            }
            _time += Time.deltaTime;
            // Fraction of the flight, capped at 1; for example, after 0.3 s t is 0.6. pos2 is read
            // every frame, so a moving target is still reached.
            float t = Math.Min(1f, _time / Duration);
            transform.position = _from + (pos2.position - _from) * t;
            if (t >= 1f)
            {
                isFly = false;
                _flying = false;
                Action done = callBack;
                if (done != null) done();
            }
        }
    }
}

/*
 * A computer hole that, while the round runs and it is alive and unpaused, steps across the ground
 * plane toward the nearest object it can still swallow, or toward a random wander point when none
 * is listed. NearestFood refreshes ChaseBuildings from BuildingPool by the current HoleRadius and
 * keeps the closest one that passes IsFood. Moving happens before base.Update each frame.
 */
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// A computer hole: while the round runs it heads for the nearest thing it can swallow (its
    /// ChaseBuildings), and wanders to a random spot when there is none.
    /// </summary>
    public class RobotPlayer : BasePlayer
    {
        /// <summary>Seconds between two looks for the nearest target.</summary>
        private const float ThinkTime = 1f;

        private Transform _target;
        private Vector3 _wanderPoint;
        private float _thinkLeft;

        protected override void Update()
        {
            if (IsGameStart && !IsDead && !CommonData.IsPause && !CommonData.GameOver)
            {
                Move();
            }
            base.Update();
        }

        private void Move()
        {
            _thinkLeft -= Time.deltaTime;
            // Having no target also fails IsFood, so a hole with nothing to chase searches again
            // on every frame, not just once per ThinkTime.
            if (_thinkLeft <= 0 || !IsFood(_target))
            {
                _thinkLeft = ThinkTime;
                _target = NearestFood();
            }

            Vector3 goal = _target != null ? _target.position : _wanderPoint;
            Vector3 offset = new Vector3(goal.x - transform.position.x, 0, goal.z - transform.position.z);
            float distance = offset.magnitude;
            // Within 0.5 units of a wander point, a new point is drawn with integer Random.Range,
            // so -60..59 on each axis. Beside a target, the hole waits to swallow it.
            if (distance < 0.5f)
            {
                if (_target == null)
                {
                    _wanderPoint = new Vector3(Random.Range(-60, 60), 0, Random.Range(-60, 60));
                }
                return;
            }
            // The step is capped at the remaining distance so the hole does not overshoot: with
            // speed 10 and a frame of 0.1 s, the step is 1, but only 0.7 when the goal is 0.7
            // away.
            transform.position += offset.normalized * System.Math.Min(MoveSpeed * Time.deltaTime, distance);
        }

        private Transform NearestFood()
        {
            ChaseBuildings = BuildingPool.GetEateBuildings(HoleRadius);
            Transform nearest = null;
            float best = float.MaxValue;
            foreach (var building in ChaseBuildings)
            {
                if (!IsFood(building))
                {
                    continue;
                }
                float distance = Vector3.Distance(building.position, transform.position);
                if (distance < best)
                {
                    best = distance;
                    nearest = building;
                }
            }
            return nearest;
        }

        /// <summary>
        /// Still standing in the scene (not falling into a hole).
        /// </summary>
        private static bool IsFood(Transform building)
        {
            if (building == null || !building.gameObject.activeInHierarchy)
            {
                return false;
            }
            Rigidbody body = building.GetComponent<Rigidbody>();
            // An object with a non-kinematic Rigidbody no longer counts as food.
            return body == null || body.isKinematic;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            PlayerPool.RemovePlayer(this);
        }
    }
}

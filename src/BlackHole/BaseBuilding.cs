/*
 * Tracks one eatable scene object. Awake reads its size from its BoxCollider, takes its score from
 * ConfigMgr.ScoreConfig using the first four characters of its name, and records its start pose.
 * Enabling it registers it in BuildingPool and adds its score to BuildingPool.Sum. Once it has
 * fallen far enough it deactivates itself, and OnDisable treats that as being eaten: it credits
 * the player found by CurLayer and restarts any ship or dinosaur trigger on the object. In game
 * mode 2 it is then restored to its start pose after a 30-second wait. Set supplies the layer that
 * OnDisable uses to find the player to credit.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace BlackHole
{
    public class BaseBuilding : MonoBehaviour
    {
        public string Key;
        public int Score;
        public float Mass;

        public Vector3 StartPosition;
        public Vector3 StartEulerAngles;

        public bool IsEated;
        public Action<BaseBuilding> EatedAction;
        public float EatedSize;
        public float High;
        public int CurLayer;
        public bool IsDestroy;
        public int Layer = 8;

        void Awake()
        {
            BoxCollider box = gameObject.GetComponent<BoxCollider>();
            High = box.size.y;
            // EatedSize is the smaller horizontal side of the collider. For example, a size of (4,
            // 10, 6) gives 4. BuildingPool.GetEateBuildings compares this value with a hole's
            // radius.
            EatedSize = box.size.x < box.size.z ? box.size.x : box.size.z;
            SetLayer(Layer);
            // Substring throws if the name is shorter than four characters. The key also indexes
            // ScoreConfig, whose fourth column is parsed as the score.
            Key = gameObject.name.Substring(0, 4);
            Score = int.Parse(ConfigMgr.ScoreConfig[Key][3]);
            Mass = EatedSize;
            StartPosition = transform.localPosition;
            StartEulerAngles = transform.localEulerAngles;
        }

        void FixedUpdate()
        {
            // Deactivates once the object is deeper than its own height plus 5 below y = 0. For
            // example, with High 3 this happens below -8.
            if (transform.position.y < -1.0f * High - 5)
            {
                gameObject.SetActive(false);
            }
        }

        void OnEnable()
        {
            BuildingPool.AddBuilding(transform);
            BuildingPool.Sum += Score;
        }

        /// <summary>
        /// Skipped on game over or scene teardown so that destroying objects grants no score: only
        /// deactivating the object itself counts as eaten, since OnDestroy (IsDestroy) runs after
        /// OnDisable.
        /// </summary>
        void OnDisable()
        {
            if (CommonData.GameOver || IsDestroy || gameObject.activeSelf)
            {
                return;
            }

            IsEated = true;

            BasePlayer player = PlayerPool.GetPlayer(CurLayer);
            if (player != null)
            {
                player.AddScore(this);
            }

            ShipTrigger ship = gameObject.GetComponent<ShipTrigger>();
            if (ship != null)
            {
                ship.ReStart();
            }

            DinosaurTrigger dt = gameObject.GetComponent<DinosaurTrigger>();
            if (dt != null)
            {
                dt.ReStart();
            }

            // In mode 2, eaten objects respawn, except those carrying CarActor or PersonActor.
            if (CommonData.GameMode == 2)
            {
                if (gameObject.GetComponent<CarActor>() != null || gameObject.GetComponent<PersonActor>() != null || CommonData.GameOver)
                {
                    return;
                }

                // The 30-second DOScale tween toward Vector3.one serves as the respawn delay, and
                // OnComplete does the restore.
                transform.DOScale(Vector3.one, 30).OnComplete(delegate ()
                {
                    // The object may be destroyed during the wait. Unity's overloaded == reports a
                    // destroyed object as null.
                    if (gameObject == null)
                    {
                        return;
                    }

                    gameObject.SetActive(true);
                    IsEated = false;
                    gameObject.GetComponent<Rigidbody>().isKinematic = true;
                    transform.localPosition = StartPosition;
                    transform.localEulerAngles = StartEulerAngles;
                });
            }
        }

        void OnCollisionEnter(Collision collision)
        {
            if (transform.position.y < 1.0f)
            {
                return;
            }
        }

        /// <summary>
        /// Stores the eat callback and the eater's layer. CurLayer is the value OnDisable passes to
        /// PlayerPool.GetPlayer.
        /// </summary>
        public void Set(Action<BaseBuilding> callback, int playerLayer)
        {
            EatedAction = callback;
            CurLayer = playerLayer;
        }

        /// <summary>
        /// GetComponentsInChildren includes the root, so this object and every descendant get the
        /// layer.
        /// </summary>
        public void SetLayer(int layer)
        {
            Transform[] childTransform = transform.GetComponentsInChildren<Transform>();
            foreach (var child in childTransform)
            {
                child.gameObject.layer = layer;
            }
        }

        void OnDestroy()
        {
            IsDestroy = true;
        }
    }
}

/*
 * Holds one static list of building transforms shared by every hole. InitPool seeds the list from
 * tagged objects with a BoxCollider, BaseBuilding.OnEnable adds to it, and GetEateBuildings reads
 * it to find targets for a hole size. Sum adds a building's score each time that building is
 * enabled, including respawns.
 */
using System.Collections.Generic;
using DG.Tweening;
using SoulEngine;
using UnityEngine;

namespace BlackHole
{
    public class BuildingPool
    {
        private static List<Transform> BuildingBuffer = new List<Transform>();

        public static int Sum = 0;

        public static void InitPool(Transform[] array)
        {
            // Re-seeding discards the previous scene's entries.
            BuildingBuffer.Clear();

            foreach (Transform tr in array)
            {
                if (tr.gameObject.tag != "building")
                {
                    continue;
                }

                if (tr.gameObject.GetComponent<BoxCollider>() == null)
                {
                    continue;
                }

                BuildingBuffer.Add(tr);
            }
        }

        /// <summary>
        /// Returns active buildings whose EatedSize is at most size and whose y is below the scene
        /// player's HoleLevel + 5; level 3, for example, allows y &lt; 8. The height cut uses the
        /// scene player's level whichever hole asks. Inactive entries are pruned as the loop goes,
        /// and entries without BaseBuilding are kept but never returned.
        /// </summary>
        public static List<Transform> GetEateBuildings(int size)
        {
            var list = new List<Transform>();

            for (int i = 0; i < BuildingBuffer.Count; i++)
            {
                var tr = BuildingBuffer[i];
                BaseBuilding building = tr.GetComponent<BaseBuilding>();

                if (building != null)
                {
                    if (tr.gameObject.activeInHierarchy)
                    {
                        if (building.EatedSize <= size && !list.Contains(tr))
                        {
                            if (tr.position.y < SceneMgr.Instance.Player.HoleLevel + 5)
                            {
                                list.Add(tr);
                            }
                        }
                    }
                    else
                    {
                        BuildingBuffer.Remove(tr);
                        // Removing shifts later items down, so i-- keeps the next one from being
                        // skipped.
                        i--;
                    }
                }
            }

            return list;
        }

        public static void AddBuilding(Transform tr)
        {
            if (!BuildingBuffer.Contains(tr))
            {
                BuildingBuffer.Add(tr);
            }
        }

        public static void RemoveBuilding(Transform tr)
        {
            if (BuildingBuffer.Contains(tr))
            {
                BuildingBuffer.Remove(tr);
            }
        }
    }
}

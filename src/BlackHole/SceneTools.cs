// What a map scene must hold for the game (SceneMgr finds it on every scene load):
//   one object with SceneTools, with the children
//     "SphereBoundary"      centre of the round border of the Haidao map (BasePlayer.MoveLimit)
//     "Light" (optional)    the scene's light, off at the low graphics setting (SceneMgr.ActiveLight)
//     "Shadows" (optional)  groups of shadow objects, each named by a hole level N: shown until the
//                           player's hole reaches level N (OffShadowCast)
//   and the map's buildings, cars and people: tag "building", a name starting with its 4-digit ScoreConfig
//   key, BoxCollider, kinematic Rigidbody, BaseBuilding, layer 8 (CarActor / PersonActor /
//   DinosaurTrigger / ShipTrigger as they move).
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// The scene's own fixtures: the border centre, the light and the shadows.
    /// </summary>
    public class SceneTools : MonoBehaviour
    {
        public Transform SphereBoundary;
        private GameObject _sceneLight;
        private Transform _shadows;

        void Awake()
        {
            SphereBoundary = transform.Find("SphereBoundary");
            Transform sceneLight = transform.Find("Light");
            _sceneLight = sceneLight != null ? sceneLight.gameObject : null;
            _shadows = transform.Find("Shadows");
            if (SphereBoundary == null)
            {
                SphereBoundary = transform;
            }
        }

        /// <summary>
        /// Switches off the shadows of the groups whose level the hole has reached (a bigger hole sees
        /// more of the map, the small shadows go).
        /// </summary>
        public void OffShadowCast(int level)
        {
            if (_shadows == null)
            {
                return;
            }
            for (int i = 0; i < _shadows.childCount; i++)
            {
                Transform group = _shadows.GetChild(i);
                int offLevel;
                if (int.TryParse(group.name, out offLevel))
                {
                    group.gameObject.SetActive(level < offLevel);
                }
            }
        }

        public void ActiveLight(bool state)
        {
            if (_sceneLight != null)
            {
                _sceneLight.SetActive(state);
            }
        }
    }
}

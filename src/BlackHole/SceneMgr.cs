using System.Collections.Generic;
using SoulEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using XXEngine.Character;

namespace BlackHole
{
    /// <summary>
    /// Kept across scenes: finds each loaded map's SceneTools and buildings, starts a round on
    /// "GameStart" (the player's hole and, in modes 1 and 2, the computer holes that fill the seven
    /// rows of the leaderboard) and clears it again. Also holds the follow camera, the parent of the
    /// menu's preview hole and the light setting.
    /// </summary>
    public class SceneMgr : SoulEngine.UnitySingleton<SceneMgr>
    {
        /// <summary>Computer holes of a classic or survival round: seven holes in all.</summary>
        private const int RobotCount = 6;

        private static readonly string[] RobotNames =
        {
            "Luna", "Milo", "Nova", "Kiki", "Rex", "Yuki", "Bobo", "Zed", "Pip", "Coco", "Tao", "Mika",
        };

        /// <summary>The player's own hole, as PlayerPool has it.</summary>
        public Player Player
        {
            get { return PlayerPool.Player; }
        }

        public GameObject SceneCanvas;
        public SceneTools SceneTools;
        public FollowCamera FollowCamera;
        public bool LightOn = true;

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);
            SceneCanvas = new GameObject("SceneCanvas");
            SceneCanvas.transform.SetParent(transform);
            FollowCamera = new GameObject("FollowCamera").AddComponent<FollowCamera>();
            FollowCamera.transform.SetParent(transform);
            LightOn = HoleDataMgr.UserData.setting.GraphicLevel == 5;

            SceneManager.sceneLoaded += OnSceneLoaded;
            EventControl.AddListener<int>(this, "GameStart", arg => StartRound());
            FindScene();
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            CommonData.SceneName = scene.name;
            FindScene();
        }

        /// <summary>
        /// Takes the scene's SceneTools and fills BuildingPool (and its total score) from the scene's
        /// buildings.
        /// </summary>
        private void FindScene()
        {
            SceneTools = FindObjectOfType<SceneTools>();
            var buildings = new List<Transform>();
            int sum = 0;
            foreach (BaseBuilding building in FindObjectsOfType<BaseBuilding>())
            {
                buildings.Add(building.transform);
                sum += building.Score;
            }
            BuildingPool.InitPool(buildings.ToArray());
            BuildingPool.Sum = sum;
            ActiveLight(LightOn);
        }

        /// <summary>
        /// The player's hole (equipped or trial skin, the typed name, the account level) in the middle,
        /// the computer holes around it, each hole on its own layer at hole level 1.
        /// </summary>
        private void StartRound()
        {
            ResetScene();
            if (SceneTools == null)
            {
                FindScene();
            }
            Vector3 centre = CommonData.SceneName == "Haidao" && SceneTools != null ? SceneTools.SphereBoundary.position : Vector3.zero;
            centre.y = 0;

            var userData = HoleDataMgr.UserData;
            int skinId = CommonData.IsTryUsingSkin && CommonData.tryUsingSkinId != -1 ? CommonData.tryUsingSkinId : userData.CurSkin;
            CreateHole<Player>(skinId, "Player", "player", userData.UserName, userData.Level, centre);
            FollowCamera.TrTarget = Player.transform;
            if (CommonData.GameMode == 3)
            {
                return;
            }

            var skins = new List<int>();
            foreach (var key in ConfigMgr.SkinConfig.Keys)
            {
                if (key != skinId.ToString())
                {
                    skins.Add(int.Parse(key));
                }
            }
            var names = new List<string>(RobotNames);
            names.Remove(userData.UserName);
            for (int i = 1; i <= RobotCount; i++)
            {
                int skin = skins.Count > 0 ? skins[Random.Range(0, skins.Count)] : skinId;
                skins.Remove(skin);
                string robotName = names[Random.Range(0, names.Count)];
                names.Remove(robotName);
                int level = Random.Range(1, System.Math.Min(21, userData.Level + 2) + 1);
                float angle = (float)(i * 2 * System.Math.PI / RobotCount);
                Vector3 position = centre + new Vector3(Mathf.Sin(angle), 0, Mathf.Cos(angle)) * 40;
                CreateHole<RobotPlayer>(skin, "Robot" + i, "robot" + i, robotName, level, position);
            }
        }

        private T CreateHole<T>(int skinId, string objectName, string layerName, string playerName, int level, Vector3 position) where T : BasePlayer
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Hole/" + ConfigMgr.SkinConfig[skinId.ToString()][6]);
            GameObject go = Instantiate(prefab);
            go.name = objectName;
            go.transform.position = position;
            T hole = go.AddComponent<T>();
            hole.PlayerName = playerName;
            hole.PlayerLevel = level;
            hole.SetLayer(LayerMask.NameToLayer(layerName));
            PlayerPool.AddPlayer(hole);
            hole.ChangeSkin(skinId);
            hole.SetHole(1);
            return hole;
        }

        /// <summary>
        /// Ends the round's holes; the map itself comes back with the next scene load.
        /// </summary>
        public void ResetScene()
        {
            foreach (BasePlayer hole in PlayerPool.GetAllPlayers())
            {
                hole.gameObject.SetActive(false);
                Destroy(hole.gameObject);
            }
            PlayerPool.Clear();
            FollowCamera.TrTarget = null;
            CommonData.IsPause = false;
        }

        /// <summary>
        /// Saves the profile.
        /// </summary>
        public void Record()
        {
            HoleDataMgr.Save();
        }

        public void ActiveLight(bool state)
        {
            LightOn = state;
            if (SceneTools != null)
            {
                SceneTools.ActiveLight(state);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SceneManager.sceneLoaded -= OnSceneLoaded;
            EventControl.RemoveListener(this);
        }
    }
}

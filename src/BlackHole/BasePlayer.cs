/*
 * Drives one hole, whether player or AI: it grows by eating buildings and smaller holes and is
 * held inside the scene's bounds. Each frame, Update compares it with every living hole in
 * PlayerPool, and when the flat distance between their centres is under half their radius
 * difference, the bigger hole kills the smaller. Points from buildings and from kills pass through
 * the two AddScore overloads into the exp bar and UpLevel. UpLevel then calls SetHole, which reads
 * thresholds and radius from ConfigMgr.HoleLevelConfig. Building points count only after
 * GameStart, 3 seconds after Start, and stop when the GameOver event is dispatched.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using SoulEngine;
using UnityEngine;

namespace BlackHole
{
    public class BasePlayer : MonoBehaviour
    {
        public HoleSkin Skin;
        public BasePlayerInfo BaseInfo;

        public string PlayerName;
        public int PlayerLevel;

        public int HoleLevel;
        public int HoleRadius;
        public float MoveSpeed;
        public int Score;

        public int EateBuildingScore;

        /// <summary>
        /// CurLevelExp is the score at which the current level began, and UpLevelExp is the score
        /// needed for the next level. The exp bar fills over the span between them.
        /// </summary>
        public int CurLevelExp;
        public int UpLevelExp;

        private Transform _trTongzi;

        public GameObject HuangguanObj;
        public GameObject BlackHole;
        public ColliderTrigger ColliderTrigger;

        /// <summary>
        /// Buildings small and low enough for this hole. SetHole refreshes this list on every level
        /// change.
        /// </summary>
        public List<Transform> ChaseBuildings;

        public string HoleColor;
        public Color SkinColor;

        public bool IsTrail;

        public BasePlayer AttackPlayer;
        private float _distance;
        private float radians;

        private int _addScore;
        private AudioSource eat_building;
        /// <summary>
        /// Eat-sound cooldown. After a sound starts, soundTimer makes Update count coldSoundPlay up
        /// until it reaches soundLimit seconds.
        /// </summary>
        private float coldSoundPlay = 0;
        private bool soundTimer = false;
        private float soundLimit = 0.25f;

        public bool IsGameStart { get; private set; }
        public bool IsDead { get; private set; }
        protected bool IsPlayer
        {
            // True only when this object sits on the layer named "player".
            get { return gameObject.layer == LayerMask.NameToLayer("player"); }
        }

        protected virtual void Awake()
        {
            // Each hole gets its own HoleSkin and BasePlayerInfo, added here rather than taken
            // from the prefab.
            Skin = gameObject.AddComponent<HoleSkin>();
            BaseInfo = gameObject.AddComponent<BasePlayerInfo>();
            IsGameStart = false;
            HoleLevel = 1;
            HoleRadius = 2;
            IsDead = false;
            MoveSpeed = 10;

            // Only _trTongzi is later checked for null. The other three children are used directly
            // and must exist under this hole.
            _trTongzi = gameObject.transform.GetChildByName("Tongzi");
            HuangguanObj = gameObject.transform.GetChildByName("Huangguan").gameObject;
            BlackHole = gameObject.transform.GetChildByName("BlackHole").gameObject;
            BlackHole.SetActive(true);
            ColliderTrigger = gameObject.transform.GetChildByName("ColliderTrigger").gameObject.AddComponent<ColliderTrigger>();
            // Hands this hole and its AddScore to the trigger, so contacts seen by the trigger are
            // credited here.
            ColliderTrigger.Set(this, AddScore);

            // The listener stops scoring at game over. OnDestroy removes it.
            EventControl.AddListener(this, "GameOver", () =>
            {
                IsGameStart = false;
            });
        }

        protected virtual void Start()
        {
            Invoke("GameStart", 3.0f);
        }

        void GameStart()
        {
            IsGameStart = true;
        }

        protected virtual void Update()
        {
            if (!IsDead)
            {
                foreach (var player in PlayerPool.GetPlayers())
                {
                    if (player == this)
                    {
                        continue;
                    }

                    if (player.IsDead)
                    {
                        continue;
                    }

                    // The distance is flat: the other hole's position is lifted to this hole's
                    // height before measuring.
                    this._distance = Vector3.Distance(new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z), transform.position);

                    // HoleRadius is an int. For example, radii 6 and 2 give |6 - 2| / 2.0 = 2, so
                    // the smaller hole dies once the centres are under 2 units apart. Equal radii
                    // give 0, so neither kills the other.
                    if (this._distance < Math.Abs(player.HoleRadius - this.HoleRadius) / 2.0f)
                    {
                        if (player.HoleRadius > this.HoleRadius)
                        {
                            // A dead hole is killed once and kills nothing more this frame.
                            this.IsKilled(player);
                            break;
                        }
                        else
                        {
                            // Here this hole is the larger one. It kills the other, counts the
                            // kill and re-checks skin unlocks.
                            player.IsKilled(this);
                            BaseInfo.KillCount++;
                            HoleDataMgr.UnLockNewSkinAndNotice();
                        }
                    }
                }
            }

            // Bounds are enforced whether or not the hole is dead.
            MoveLimit();

            if (soundTimer)
            {
                coldSoundPlay += Time.deltaTime;
                if (coldSoundPlay >= soundLimit)
                {
                    soundTimer = false;
                }
            }
        }

        /// <summary>
        /// Clamps the hole inside the current scene's area after it has moved; clamping also sets y
        /// to 0. Square scenes limit x and z to the scene's half-size minus HoleRadius / 2, while
        /// Haidao pulls the hole back onto a circle of radius 206 around SphereBoundary. Scene
        /// names not listed here are not limited.
        /// </summary>
        private void MoveLimit()
        {
            if (CommonData.GameOver)
            {
                return;
            }

            if (CommonData.SceneName == "City")
            {
                if (Math.Abs(transform.position.x) >= 124.5f - HoleRadius / 2f)
                {
                    // Example: in City with HoleRadius 4 the limit is 124.5 - 2 = 122.5, so x =
                    // -123 becomes -(122.5 - 0.05) = -122.45. Dividing by the absolute value keeps
                    // the sign, and the 0.05 puts the hole just inside the limit.
                    float x = (124.5f - HoleRadius / 2f - 0.05f) * transform.position.x / Math.Abs(transform.position.x);
                    transform.position = new Vector3(x, 0, transform.position.z);
                }

                if (Math.Abs(transform.position.z) >= 124.5f - HoleRadius / 2f)
                {
                    float z = (124.5f - HoleRadius / 2f - 0.05f) * transform.position.z / Math.Abs(transform.position.z);
                    transform.position = new Vector3(transform.position.x, 0, z);
                }
            }

            if (CommonData.SceneName == "Haidao")
            {
                if (Vector3.Distance(transform.position, SceneMgr.Instance.SceneTools.SphereBoundary.position) >= 206)
                {
                    var d = transform.position - SceneMgr.Instance.SceneTools.SphereBoundary.position;
                    // Atan2(d.x, d.z) measures the angle from +z toward +x, matching Sin for x and
                    // Cos for z. The hole lands on the circle and is then stepped 0.1 inward.
                    radians = Mathf.Atan2(d.x, d.z);
                    transform.position = new Vector3(Mathf.Sin(radians) * 206, 0, Mathf.Cos(radians) * 206) + SceneMgr.Instance.SceneTools.SphereBoundary.position - d.normalized * 0.1f;
                }
            }

            if (CommonData.SceneName == "Jurassic")
            {
                if (Math.Abs(transform.position.x) >= 165f - HoleRadius / 2f)
                {
                    float x = (165f - HoleRadius / 2f - 0.05f) * transform.position.x / Math.Abs(transform.position.x);
                    transform.position = new Vector3(x, 0, transform.position.z);
                }

                if (Math.Abs(transform.position.z) >= 165f - HoleRadius / 2f)
                {
                    float z = (165f - HoleRadius / 2f - 0.05f) * transform.position.z / Math.Abs(transform.position.z);
                    transform.position = new Vector3(transform.position.x, 0, z);
                }
            }

            if(CommonData.SceneName == "Changan")
            {
                if (Math.Abs(transform.position.x) >= 114f - HoleRadius / 2f)
                {
                    float x = (114f - HoleRadius / 2f - 0.05f) * transform.position.x / Math.Abs(transform.position.x);
                    transform.position = new Vector3(x, 0, transform.position.z);
                }

                if (Math.Abs(transform.position.z) >= 114f - HoleRadius / 2f)
                {
                    float z = (114f - HoleRadius / 2f - 0.05f) * transform.position.z / Math.Abs(transform.position.z);
                    transform.position = new Vector3(transform.position.x, 0, z);
                }
            }

            // Christmas is rectangular, with 120 along x and 165 along z.
            if (CommonData.SceneName == "Christmas")
            {
                if (Math.Abs(transform.position.x) >= 120f - HoleRadius / 2f)
                {
                    float x = (120f - HoleRadius / 2f - 0.05f) * transform.position.x / Math.Abs(transform.position.x);
                    transform.position = new Vector3(x, 0, transform.position.z);
                }

                if (Math.Abs(transform.position.z) >= 165f - HoleRadius / 2f)
                {
                    float z = (165f - HoleRadius / 2f - 0.05f) * transform.position.z / Math.Abs(transform.position.z);
                    transform.position = new Vector3(transform.position.x, 0, z);
                }
            }

            if (CommonData.SceneName == "Candyworld")
            {
                if (Math.Abs(transform.position.x) >= 130f - HoleRadius / 2f)
                {
                    float x = (130f - HoleRadius / 2f - 0.05f) * transform.position.x / Math.Abs(transform.position.x);
                    transform.position = new Vector3(x, 0, transform.position.z);
                }

                if (Math.Abs(transform.position.z) >= 130f - HoleRadius / 2f)
                {
                    float z = (130f - HoleRadius / 2f - 0.05f) * transform.position.z / Math.Abs(transform.position.z);
                    transform.position = new Vector3(transform.position.x, 0, z);
                }
            }
        }

        /// <summary>
        /// Reads the colour from the third column and the trail flag from the sixth ("1" means on).
        /// An index missing from SkinConfig is logged, and the previous HoleColor is still
        /// converted and applied.
        /// </summary>
        public void ChangeSkin(int index)
        {
            if (ConfigMgr.SkinConfig.ContainsKey(index.ToString()))
            {
                HoleColor = ConfigMgr.SkinConfig[index.ToString()][2];
                IsTrail = ConfigMgr.SkinConfig[index.ToString()][5] == "1";
            }
            else
            {
                Log.Error("ChangeSkin: " + index);
            }

            SkinColor = HoleColor.ConvertToColor();
            Skin.Change(index);
        }

        /// <summary>
        /// Marks this hole dead, hides its hole, skin and label, and rewards the killer. Game mode
        /// then decides the aftermath: mode 1 revives after 5 seconds, and mode 2 deactivates the
        /// object.
        /// </summary>
        public virtual void IsKilled(BasePlayer player)
        {
            this.AttackPlayer = player;

            IsDead = true;
            BlackHole.SetActive(false);
            Skin.SkinObj.SetActive(false);
            BaseInfo.ObjPlayerInfo.SetActive(false);

            // The killer's reward grows with the victim's level, e.g. a level 3 victim gives 20; it
            // fills the killer's exp bar and can level it up like eaten buildings.
            _addScore = HoleLevel * 5 + 5;
            player.AddScore(_addScore);

            // Score and kill events go out only when the killer is the human player.
            if (PlayerPool.IsPlayer(player))
            {
                EventControl.Dispatch<int>(this, "ScoreUpdate", _addScore);
                EventControl.Dispatch<int,BasePlayer>(this, "KillPlayer", _addScore, this);
            }

            // The camera turns grey only when the victim is the human player.
            if (PlayerPool.IsPlayer(this))
            {
                SceneMgr.Instance.FollowCamera.ActiveGrey(true);
            }

            if (CommonData.GameMode == 1)
            {
                Invoke("Resurrection", 5f);
            }

            if (CommonData.GameMode == 2)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Undoes IsKilled. An AI hole reappears at a random offset from where it died, using the
        /// integer Range of -30 to 29 on x and z. MoveLimit pulls it back inside the scene on the
        /// next Update.
        /// </summary>
        public virtual void Resurrection()
        {
            IsDead = false;
            BlackHole.SetActive(true);
            Skin.SkinObj.SetActive(true);
            BaseInfo.ObjPlayerInfo.SetActive(true);
            if (gameObject.name == SceneMgr.Instance.Player.gameObject.name)
            {
                SceneMgr.Instance.FollowCamera.ActiveGrey(false);
            } else
            {
                transform.position = new Vector3(transform.position.x + UnityEngine.Random.Range(-30, 30), 0, transform.position.z + UnityEngine.Random.Range(-30, 30));
            }
        }

        public void SetLayer(int layer)
        {
            Transform[] childTransform = transform.GetComponentsInChildren<Transform>();
            foreach (var child in childTransform)
            {
                // The child named ColliderTrigger stays on layer 9 while every other transform
                // gets the given layer.
                child.gameObject.layer = child.name == "ColliderTrigger" ? 9 : layer;
            }
        }

        /// <summary>
        /// Credits an eaten building only if it is tagged "building", its name has at least four
        /// characters, and the game has started. CalculateCount runs before the ScoreConfig check,
        /// so keys without a score still add to the eat tallies.
        /// </summary>
        public void AddScore(BaseBuilding building)
        {
            if (building.gameObject.tag == "building" && building.name.Length >= 4 && IsGameStart)
            {
                BaseInfo.CalculateCount(building.Key);

                if (!ConfigMgr.ScoreConfig.ContainsKey(building.Key))
                {
                    return;
                }

                Score += building.Score;
                EateBuildingScore += building.Score;
                // The sound and the ScoreUpdate event are only for the hole whose object name
                // matches the scene's player.
                if (gameObject.name == SceneMgr.Instance.Player.gameObject.name)
                {
                    // A new eat sound starts only if none has played yet, or if the last one has
                    // finished and the cooldown has passed.
                    if (eat_building == null || (!eat_building.isPlaying && coldSoundPlay>=soundLimit))
                    {
                        coldSoundPlay = 0;
                        soundTimer = true;
                        eat_building = SoundManager.PlaySound("eat_building");
                    }
                    EventControl.Dispatch<int>(this, "ScoreUpdate", building.Score);
                }

                // Example: with CurLevelExp 100, UpLevelExp 200 and Score 150, the fill is 0.5.
                // Reaching 200 gives 1, which is shown as 0 because the next level starts there.
                Skin.CurExpImage.fillAmount = (Score - CurLevelExp) * 1.0f / (UpLevelExp - CurLevelExp);

                if (Skin.CurExpImage.fillAmount >= 1f)
                {
                    Skin.CurExpImage.fillAmount = 0;
                }

                // Levels stop at 20. A single call gains at most one level, even if Score has
                // passed several thresholds.
                if (Score >= UpLevelExp && CurLevelExp < UpLevelExp && HoleLevel < 20)
                {
                    UpLevel();
                }
            }
        }

        /// <summary>
        /// Applies kill rewards with the same exp and level logic, but without the started check,
        /// tallies, sound or event.
        /// </summary>
        public void AddScore(int score)
        {
           
            Score += score;

            Skin.CurExpImage.fillAmount = (Score - CurLevelExp) * 1.0f / (UpLevelExp - CurLevelExp);

            if (Skin.CurExpImage.fillAmount >= 1f)
            {
                Skin.CurExpImage.fillAmount = 0;
            }

            if (Score >= UpLevelExp && CurLevelExp < UpLevelExp && HoleLevel < 20)
            {
                UpLevel();
            }
        }

        /// <summary>
        /// Advances one level. CurLevelExp takes the old threshold, and SetHole then re-reads
        /// thresholds and radius from config. MoveSpeed grows 0.5 per level, so level 5 moves at 10
        /// + 4 × 0.5 = 12.
        /// </summary>
        protected virtual void UpLevel()
        {
            HoleLevel++;
            CurLevelExp = UpLevelExp;
            SetHole(HoleLevel);

            MoveSpeed = 10.0f + (HoleLevel - 1) * 0.5f;

            if (_trTongzi != null)
            {
                // Moves the Tongzi child under the hole's centre, slightly below the ground.
                _trTongzi.transform.position = new Vector3(transform.position.x, -0.1f, transform.position.z);
            }
        }

        /// <summary>
        /// Config rows are keyed by the level as a string; column 1 is the score that ends that
        /// level and column 2 the radius. CurLevelExp comes from the previous row, so at level 1 it
        /// keeps its current value. A level missing from the config changes nothing.
        /// </summary>
        public void SetHole(int level)
        {
            var strLevel = level.ToString();
            if (!ConfigMgr.HoleLevelConfig.ContainsKey(strLevel))
            {
                return;
            }

            HoleLevel = level;

            if (HoleLevel > 1)
            {
                CurLevelExp = int.Parse(ConfigMgr.HoleLevelConfig[(level - 1).ToString()][1]);
            }

            var holeArr = ConfigMgr.HoleLevelConfig[strLevel];
            UpLevelExp = int.Parse(holeArr[1]);
            HoleRadius = int.Parse(holeArr[2]);

            // The object's scale is the radius, tweened over 0.2 seconds. ChaseBuildings is
            // refreshed with the new radius straight away, without waiting for the tween.
            transform.DOScale(Vector3.one * HoleRadius, 0.2f);

            ChaseBuildings = BuildingPool.GetEateBuildings(HoleRadius);
        }

        public void ActiveHuangguan(bool state)
        {
            HuangguanObj.SetActive(state);
        }

        protected virtual void OnDestroy()
        {
            eat_building = null;
            coldSoundPlay = 0;
            soundTimer = false;
            soundLimit = 0.8f;
            // Removes the GameOver listener added in Awake.
            EventControl.RemoveListener(this);
        }
    }
}

/*
 * Keeps the eat tallies and the floating name label for the BasePlayer on the same object. Start
 * spawns the PlayerInfo prefab as a child and fills in the name, colour and rank badge from the
 * player. Update keeps the label just above the ground under the hole. BasePlayer.AddScore calls
 * CalculateCount for each eaten building; it sorts the key into tallies and, for the human player,
 * pushes records to HoleDataMgr.
 */
using SoulEngine;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class BasePlayerInfo : MonoBehaviour
    {
        public BasePlayer Player;

        public int LouCount;
        public int CarCount;
        public int PeopleCount;

        public int PoliceCount;

        public int KillCount;

        public GameObject ObjPlayerInfo;

        protected bool IsPlayer
        {
            get { return gameObject.layer == LayerMask.NameToLayer("player"); }
        }

        void Start()
        {
            // The name, level and colour are read here, so they must be set on BasePlayer before
            // its first frame.
            Player = gameObject.GetComponent<BasePlayer>();
            ObjPlayerInfo = gameObject.CreateLocalChild(Resources.Load<GameObject>("Prefabs/PlayerInfo"));
            SetPlayerNameAndLevel(Player.PlayerName, Player.PlayerLevel, Player.SkinColor);
        }

        // Update is called once per frame
        void Update()
        {
            // ObjPlayerInfo stays null until Start has run.
            if (ObjPlayerInfo != null)
            {
                ObjPlayerInfo.transform.position = new Vector3(transform.position.x, 0.05f, transform.position.z);
            }
        }

        public void SetPlayerNameAndLevel(string playerName, int level, Color holeColor)
        {
            ObjPlayerInfo.GetTextByName("PlayerName").color = holeColor;
            ObjPlayerInfo.GetTextByName("PlayerName").text = playerName;
            SetDuanweiAndXing(ObjPlayerInfo.transform.GetChildByName("Tr_Bedge"), level);
        }

        /// <summary>
        /// Counts one eaten key into the matching tallies. A key can land in more than one: 1008
        /// counts as both police and people. Keys not listed change no tally but still reach the
        /// record updates.
        /// </summary>
        public void CalculateCount(string key)
        {
            if (key == "1008")
            {
                PoliceCount++;
            }

            if (key == "1005" || key == "1006" || key == "1007" || key == "1008" || key == "1009")
            {
                PeopleCount++;
            }

            if (key == "2013" || key == "3004" || key == "3005" || key == "3006" || key == "3007")
            {
                CarCount++;
            }

            if (key == "3011" || key == "3012" || key == "3013" || key == "3014" || key == "3015" || key == "3017" || key == "4002" || key == "4003" || key == "4004" || key == "4005" || key == "4006" || key == "4007" || key == "4009"
                || key == "5001" || key == "5002" || key == "5003" || key == "5004" || key == "5005" || key == "6001" || key == "6002" || key == "6003" || key == "6004" || key == "6005" || key == "6006")
            {
                LouCount++;
            }

            // Records are saved only for the object on the player layer, and the max score only in
            // mode 1.
            if (IsPlayer)
            {
                if (CommonData.GameMode == 1)
                {
                    HoleDataMgr.UserData.SetMaxScore(Player.Score, HoleDataMgr.UserData.CurMapId);
                }

                HoleDataMgr.SetEateMaxCount(this);
                HoleDataMgr.UnLockNewSkinAndNotice();
            }
        }

        /// <summary>
        /// Maps a level to a tier, which is the child named by that number, and to a star count.
        /// Levels 1 to 6 fill tiers 1 and 2 with three stars each, and higher levels fill tier 3
        /// onward with five each. Level 5 gives tier 2 with 2 stars; level 12 gives (12 - 7) / 5 +
        /// 3 = 4 with 5 % 5 + 1 = 1 star.
        /// </summary>
        public static void SetDuanweiAndXing(Transform trParent, int level)
        {
            int duanwei;
            int xing;

            if (level <= 6)
            {
                duanwei = (level - 1) / 3 + 1;
                xing = (level - 1) % 3 + 1;
            }
            else
            {
                duanwei = (level - 6 - 1) / 5 + 3;
                xing = (level - 6 - 1) % 5 + 1;
            }

            trParent.HideAllChild();
            var tr = trParent.Find(duanwei.ToString());
            // If there is no child for the tier, every badge stays hidden.
            if (tr == null)
            {
                return;
            }

            tr.gameObject.SetActive(true);
            tr.HideAllChild();
            // Stars are the tier's first xing children, so each tier needs at least that many.
            for (var i = 0; i < xing; i++)
            {
                tr.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
}

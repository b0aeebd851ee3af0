// What a hole prefab (Resources/Prefabs/Hole/<SkinConfig column 6>) must hold. The prefab carries no game
// script: the round adds Player or RobotPlayer (which add HoleSkin, BasePlayerInfo and ColliderTrigger),
// the menu's preview adds HoleSkin only. Scale 1 = radius 1 (the hole is scaled to its radius).
//   "BlackHole"        the dark disc (off while the hole is dead)
//   "Tongzi"           the tube below the disc
//   "Huangguan"        the leader's crown, inactive
//   "Skin"             the rim in the skin's colour (SkinObj, off while dead): every Image below it is tinted
//     "Trail" inactive the trail, shown for skins with SkinConfig column 5 = "1"
//   "Img_CurExp"       Image, fillAmount=0: the progress within the hole level (CurExpImage)
//   "ColliderTrigger"  BoxCollider isTrigger=true size=1,1,1: what it touches is swallowed
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// The looks of a hole: the skin's colour and trail (SkinConfig), the rim and the level bar.
    /// </summary>
    public class HoleSkin : MonoBehaviour
    {
        public GameObject SkinObj;
        public Image CurExpImage;
        public int SkinId = -1;

        private GameObject _trailObj;

        void Awake()
        {
            Transform skin = transform.GetChildByName("Skin");
            if (skin != null)
            {
                SkinObj = skin.gameObject;
                Transform trail = skin.GetChildByName("Trail");
                _trailObj = trail != null ? trail.gameObject : null;
            }
            Transform exp = transform.GetChildByName("Img_CurExp");
            CurExpImage = exp != null ? exp.GetComponent<Image>() : null;
        }

        /// <summary>
        /// Colour (column 2) and trail (column 5) of the skin; an unknown id changes nothing.
        /// </summary>
        public void Change(int skinId)
        {
            if (!ConfigMgr.SkinConfig.ContainsKey(skinId.ToString()))
            {
                return;
            }
            SkinId = skinId;
            ConfigRow row = ConfigMgr.SkinConfig[skinId.ToString()];
            Color skinColor = row[2].ConvertToColor();
            if (_trailObj != null)
            {
                _trailObj.SetActive(row[5] == "1");
            }
            if (SkinObj != null)
            {
                foreach (Image image in SkinObj.transform.GetComponentsInChildren<Image>())
                {
                    image.color = skinColor;
                }
            }
        }
    }
}

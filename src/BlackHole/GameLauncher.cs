using BlackHole.UI.UISplash;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BlackHole
{
    /// <summary>
    /// The start, on the first scene's object: loads config, texts and the saved profile, creates the
    /// managers and the UI root, shows the splash, loads the current map's scene and opens the menu.
    /// </summary>
    public class GameLauncher : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            ConfigMgr.Load();
            MultiLanguageMgr.Init();
            HoleDataMgr.Load();
            SceneMgr sceneMgr = SceneMgr.Instance;
            AdManager.Instance.Init();
            SDKManager.Instance.Init();
            UMManager.Instance.Init();

            PanelRoot.WinPanel = CreateLayer("WinPanel");
            PanelRoot.PopPanel = CreateLayer("PopPanel");
            PanelRoot.TipsPanel = Instantiate(Resources.Load<GameObject>("UI/UiTips/UiTipsPanel"), transform).GetComponent<UiTipsPanel>();
            PanelRoot.TipsPanel.NewChildPanel<UiSplashPanel>("UI/UISplash/UiSplashPanel").Show();

            UISettingPanel.SetGraphicLevel(HoleDataMgr.UserData.setting.GraphicLevel);
            CommonData.SceneName = ConfigMgr.ScenesConfig[HoleDataMgr.UserData.CurMapId.ToString()].WH_SceneName;
            SceneManager.LoadScene(CommonData.SceneName);
        }

        /// <summary>
        /// The scene loads at the next frame; the menu opens after it, so its preview hole lands in the new
        /// scene.
        /// </summary>
        void Start()
        {
            PanelRoot.WinPanel.NewChildPanel<UiMenuPanel>("UI/UiMenu/UiMenuPanel").Show();
        }

        private UiPanel CreateLayer(string layerName)
        {
            var layer = new GameObject(layerName);
            layer.transform.SetParent(transform);
            return layer.AddComponent<UiPanel>();
        }
    }
}

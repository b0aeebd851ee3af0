/*
 * Translates keys through a CSV table loaded by Init, choosing a column from the system language.
 * GetText falls back to the key itself, so before Init, or for a missing key, the key is shown.
 * UiLanguage uses a Text's authored content as the key and swaps in the translation on Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XXEngine.UI;

namespace XXEngine
{
    public enum LanguageType
    {
        Chinese,
        English,
        ChineseTraditional,
    }

    public class LanguageMgr
    {


        private static Dictionary<string, string[]> _languageConfig = new Dictionary<string, string[]>();
        public static LanguageType LType = LanguageType.Chinese;


        public static void Init(string path)
        {
            _languageConfig = CSVHelper.Read(path);


            // Languages other than the three listed keep the current LType, which is Chinese
            // unless changed.
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                    LType = LanguageType.Chinese;
                    break;
                case SystemLanguage.English:
                    LType = LanguageType.English;
                    break;
                case SystemLanguage.ChineseTraditional:
                    LType = LanguageType.ChineseTraditional;
                    break;
                default:
                    break;
            }
            Log.Info("MultiLanguageMgr: " + LType);
        }

        public static bool IsChinese()
        {
            // Only simplified Chinese counts; traditional Chinese returns false.
            return LType == LanguageType.Chinese;
        }

        public static string GetText(string key)
        {
            if (_languageConfig.ContainsKey(key))
            {
                // Columns 0, 1 and 2 hold simplified Chinese, English and traditional Chinese, so
                // a row needs at least three entries for traditional Chinese.
                switch (LType)
                {
                    case LanguageType.Chinese:
                        return _languageConfig[key][0];
                    case LanguageType.English:
                        return _languageConfig[key][1];
                    case LanguageType.ChineseTraditional:
                        return _languageConfig[key][2];
                }
            }

            return key;
        }
    }

    public class UiLanguage : MonoBehaviour
    {
        public Text lab;


        // Use this for initialization
        public void Start()
        {
            lab = gameObject.GetComponent<Text>();
            if (lab != null)
            {
                lab.text = LanguageMgr.GetText(lab.text);
            }

        }
    }
}

namespace BlackHole
{
    /// <summary>
    /// Texts by int id, read through XXEngine.LanguageMgr from Config/Language; the language follows
    /// the system language as LanguageMgr picks it.
    /// </summary>
    public static class MultiLanguageMgr
    {
        public static LanguageType LType = LanguageType.Chinese;

        /// <summary>
        /// The same values as LanguageType, under the name some panels use.
        /// </summary>
        public static class MulLangType
        {
            public const LanguageType Chinese = LanguageType.Chinese;
            public const LanguageType English = LanguageType.English;
            public const LanguageType ChineseTraditional = LanguageType.ChineseTraditional;
        }

        public static void Init()
        {
            XXEngine.LanguageMgr.Init("Config/Language");
            LType = (LanguageType)(int)XXEngine.LanguageMgr.LType;
        }

        /// <summary>
        /// An unknown id comes back as the id itself.
        /// </summary>
        public static string GetText(int id)
        {
            return XXEngine.LanguageMgr.GetText(id.ToString());
        }
    }
}

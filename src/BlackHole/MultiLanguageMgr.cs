namespace BlackHole
{
    /// <summary>
    /// Texts by int id, read through XXEngine.LanguageMgr from Config/Language; the language follows
    /// the system language as LanguageMgr picks it.
    /// </summary>
    public static class MultiLanguageMgr
    {
        /// <summary>
        /// LanguageMgr's language, as this game's LanguageType.
        /// </summary>
        public static LanguageType LType
        {
            get { return (LanguageType)(int)XXEngine.LanguageMgr.LType; }
        }

        /// <summary>
        /// The LanguageType value under the name a panel uses.
        /// </summary>
        public static class MulLangType
        {
            public const LanguageType Chinese = LanguageType.Chinese;
        }

        public static void Init()
        {
            XXEngine.LanguageMgr.Init("Config/Language");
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

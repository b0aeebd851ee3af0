namespace BlackHole
{
    /// <summary>
    /// The text languages of Config/Language (columns Chinese, English, ChineseTraditional); 中文 is
    /// another name of Chinese.
    /// </summary>
    public enum LanguageType
    {
        Chinese,
        English,
        ChineseTraditional,
        中文 = Chinese,
    }
}

namespace SoulEngine.UI
{
    /// <summary>
    /// 面板预制体的加载方式。界面都放在 Resources 下，同步读取。
    /// </summary>
    public enum LoadType
    {
        ResourcesSync,
    }
}

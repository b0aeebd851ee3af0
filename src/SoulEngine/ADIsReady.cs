namespace SoulEngine
{
    /// <summary>
    /// 广告类型的另一个名字，键与 ADType 相同。
    /// </summary>
    public class ADIsReady : ADType
    {
    }
}

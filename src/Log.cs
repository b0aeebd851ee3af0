/// <summary>
/// 分级日志，写到引擎的 Debug。SoulEngine.Log 和 XXEngine.Log 都转到这里。
/// </summary>
public static class Log
{
    /// <summary>
    /// Debug and Info both go to Debug.Log, so the console shows them at the same level. Only
    /// Warning and Error change the level.
    /// </summary>
    public static void Debug(object msg)
    {
        UnityEngine.Debug.Log(msg);
    }

    public static void Info(object msg)
    {
        UnityEngine.Debug.Log(msg);
    }

    public static void Warning(object msg)
    {
        UnityEngine.Debug.LogWarning(msg);
    }

    public static void Error(object msg)
    {
        UnityEngine.Debug.LogError(msg);
    }

    /// <summary>
    /// 关键流程（广告、统计、震动）的跟踪记录，不表示出错。
    /// </summary>
    public static void Critical(object msg)
    {
        // Critical is written at the normal log level.
        UnityEngine.Debug.Log(msg);
    }
}

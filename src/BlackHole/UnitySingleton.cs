using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// 同时引用 SoulEngine 和 XXEngine 的文件里用到的单例名，与两者共用同一个实例。
    /// </summary>
    public class UnitySingleton<T> : SoulEngine.UnitySingleton<T> where T : Component
    {
    }
}

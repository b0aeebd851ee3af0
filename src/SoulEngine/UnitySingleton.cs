using UnityEngine;

namespace SoulEngine
{
    /// <summary>
    /// 与 XXEngine.UnitySingleton 共用同一个实例（Instance 继承自它）。
    /// </summary>
    public class UnitySingleton<T> : XXEngine.UnitySingleton<T> where T : Component
    {
    }
}

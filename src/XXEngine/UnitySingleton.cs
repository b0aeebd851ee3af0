/*
 * Gives a component type one reachable instance: Instance finds or creates it, while Awake and
 * OnDestroy keep the cached reference in step.
 */
using UnityEngine;

namespace XXEngine
{
    /// <summary>
    /// 单例组件。Instance 先找场景里已有的 T，没有才新建一个以 T 命名的对象并跨场景保留。
    /// SoulEngine 和 BlackHole 的 UnitySingleton 都从这里派生，所以同一个 T 不论从哪个名字取都是同一个对象；
    /// 已销毁的实例按 null 处理，下次取时重新查找。
    /// </summary>
    public class UnitySingleton<T> : MonoBehaviour where T : Component
    {
        /// <summary>
        /// Each closed type T gets its own static field, so different singleton types never share
        /// an instance.
        /// </summary>
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        var go = new GameObject(typeof(T).Name);
                        _instance = go.AddComponent<T>();
                        DontDestroyOnLoad(go);
                    }
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                // A later T's Awake leaves an existing instance in place and does not destroy
                // itself, so both objects can coexist.
                _instance = this as T;
            }
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}

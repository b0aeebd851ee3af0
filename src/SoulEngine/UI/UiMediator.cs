/*
 * Base class for a panel's logic component. Awake fetches the UiPanel on the same object into
 * Panel; Start, Update and OnDestroy are empty hooks.
 */
using UnityEngine;

namespace SoulEngine.UI
{
    /// <summary>
    /// 面板的逻辑部分，由面板在自己的 Awake 里 AddComponent，此时面板的 UIComponents 已经填好。
    /// </summary>
    public class UiMediator : MonoBehaviour
    {
        public UiPanel Panel;

        /// <summary>
        /// An override that skips base.Awake leaves Panel null.
        /// </summary>
        protected virtual void Awake()
        {
            Panel = GetComponent<UiPanel>();
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }
}

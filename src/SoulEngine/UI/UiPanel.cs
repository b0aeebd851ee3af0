/*
 * In Awake a panel registers its named children and routes its buttons. It tracks the child panels
 * it opened, so NewChildPanel can hand back an existing one. Delayed actions run through
 * MonoBehaviour.Invoke under a single method name, so each run executes whichever pending action
 * is due earliest. Closing sets a flag and takes the panel out of its parent's list, after which
 * GetChildPanel and NewChildPanel treat that type as absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SoulEngine.UI
{
    /// <summary>
    /// 界面面板基类。Awake 时按名字前缀把视图里的所有子物体（包括未激活的）登记进 UIComponents，
    /// 并把视图里每个 Button 的点击转到 BtnClick。子面板用 NewChildPanel 从 Resources 加载并挂在本面板下。
    /// </summary>
    public class UiPanel : MonoBehaviour
    {
        /// <summary>
        /// 面板里直接写 PanelRoot.WinPanel（或 UiPanel.PanelRoot.WinPanel）时用到的名字，就是 SoulEngine.PanelRoot 的三个层。
        /// </summary>
        public class PanelRoot : SoulEngine.PanelRoot
        {
        }

        private class DelayedAction
        {
            /// <summary>
            /// Time is the absolute Time.time at which the action is due; RunDelayedAction compares
            /// it to pick the earliest entry.
            /// </summary>
            public float Time;
            public GameObject Target;
            public Action Action;
        }

        /// <summary>
        /// 名字前缀 → 登记的对象类型（Obj_ 登记 GameObject 本身，Tr_ 登记 Transform）。
        /// </summary>
        private static readonly KeyValuePair<string, Type>[] Prefixes =
        {
            new KeyValuePair<string, Type>("Lab_", typeof(Text)),
            new KeyValuePair<string, Type>("Btn_", typeof(Button)),
            new KeyValuePair<string, Type>("Img_", typeof(Image)),
            new KeyValuePair<string, Type>("Tr_", typeof(Transform)),
            new KeyValuePair<string, Type>("RectTr_", typeof(RectTransform)),
            new KeyValuePair<string, Type>("Obj_", typeof(GameObject)),
            new KeyValuePair<string, Type>("Tgl_", typeof(Toggle)),
            new KeyValuePair<string, Type>("Input_", typeof(InputField)),
            new KeyValuePair<string, Type>("Slider_", typeof(Slider)),
        };

        /// <summary>
        /// 同名的控件只登记第一个（按层级先序遍历的顺序）。
        /// </summary>
        public Dictionary<string, UnityEngine.Object> UIComponents = new Dictionary<string, UnityEngine.Object>();

        /// <summary>
        /// 用 NewChildPanel 创建本面板的那个面板。
        /// </summary>
        public UiPanel ParentPanel;

        /// <summary>
        /// Holds only panels created through NewChildPanel. Unregister takes them out, and
        /// GetChildPanel also skips any that are destroyed or closed.
        /// </summary>
        private List<UiPanel> _childPanels = new List<UiPanel>();
        private List<DelayedAction> _delayedActions = new List<DelayedAction>();
        /// <summary>
        /// Set by Unregister, which Close, CloseImmediate and OnDestroy all call; once set,
        /// GetChildPanel never returns this panel again.
        /// </summary>
        private bool _closed;

        protected virtual void Awake()
        {
            // NewChildPanel 把面板实例化在父面板下面，子类的 Awake 里就已经能用 ParentPanel。
            if (ParentPanel == null)
            {
                // Walks up from the direct parent and stops at the nearest UiPanel; a panel with
                // none above it keeps ParentPanel null.
                var parent = transform.parent;
                while (parent != null && ParentPanel == null)
                {
                    ParentPanel = parent.GetComponent<UiPanel>();
                    parent = parent.parent;
                }
            }
            UIComponents = new Dictionary<string, UnityEngine.Object>();
            // Collection starts at the panel's own root with button routing on.
            Collect(transform, true);
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnDestroy()
        {
            // A panel destroyed without Close is still marked closed and unlinked from its parent.
            Unregister();
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            // Moving the panel to the end of its parent's children makes the UI draw it above its
            // siblings.
            transform.SetAsLastSibling();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 关闭并销毁面板（帧末销毁），之后同类型的 NewChildPanel 会重新创建。
        /// assetBundle：是否连资源一起卸载；界面都从 Resources 读取，没有要卸载的包。
        /// </summary>
        public virtual void Close(bool assetBundle = true)
        {
            // Unregister runs before Destroy takes effect at the end of the frame, so
            // GetChildPanel stops returning this panel immediately.
            Unregister();
            Destroy(gameObject);
        }

        /// <summary>
        /// 同 Close，但立即销毁。
        /// </summary>
        public virtual void CloseImmediate(bool assetBundle = true)
        {
            Unregister();
            DestroyImmediate(gameObject);
        }

        /// <summary>
        /// Empty here; subclasses override it to handle the buttons that Collect routed.
        /// </summary>
        public virtual void BtnClick(GameObject btn)
        {
        }

        /// <summary>
        /// 加载 Resources 下 path 处的面板，挂在本面板下并返回；已有同类型的子面板时直接返回它（不改变显示状态）。
        /// </summary>
        public T NewChildPanel<T>(string path, LoadType loadType = LoadType.ResourcesSync) where T : UiPanel
        {
            // An open child of type T is returned as is, so path is then ignored and one parent
            // holds at most one open child of each type.
            var panel = GetChildPanel<T>();
            if (panel != null)
            {
                return panel;
            }
            var prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                global::Log.Error("UiPanel: no view at Resources/" + path);
            }
            // When the prefab is active, Instantiate runs the new panel's Awake before returning,
            // and its upward walk already finds this panel; the assignment below sets the same
            // link explicitly.
            var go = Instantiate(prefab, transform);
            // Removes the "(Clone)" suffix that Unity adds, so the object's name matches the
            // prefab.
            go.name = prefab.name;
            panel = go.GetComponent<T>();
            panel.ParentPanel = this;
            // 在自己的 Awake 里就关掉的面板不再登记。
            if (!panel._closed)
            {
                _childPanels.Add(panel);
            }
            return panel;
        }

        /// <summary>
        /// 本面板用 NewChildPanel 创建、尚未关闭的 T 类型子面板；没有时为 null。
        /// </summary>
        public T GetChildPanel<T>() where T : UiPanel
        {
            foreach (var child in _childPanels)
            {
                // The null check uses Unity's rules, so a destroyed child still in the list is
                // skipped. The first match in creation order wins, and a subclass of T also
                // matches.
                if (child != null && !child._closed && child is T)
                {
                    return (T)child;
                }
            }
            return null;
        }

        public T GetMediator<T>() where T : UiMediator
        {
            // Looks only on this panel's own GameObject and returns null when no T is there.
            return GetComponent<T>();
        }

        /// <summary>
        /// delay 秒后执行 action（go 已销毁时不执行）。走 MonoBehaviour 的 Invoke，所以 CancelInvoke() 也会取消它。
        /// </summary>
        public void Invoke(GameObject go, float delay, Action action)
        {
            // 没有待执行的调用说明之前的已被 CancelInvoke 取消，丢掉它们。
            if (!IsInvoking("RunDelayedAction"))
            {
                _delayedActions.Clear();
            }
            _delayedActions.Add(new DelayedAction { Time = Time.time + delay, Target = go, Action = action });
            // Each call schedules one more run of RunDelayedAction, which does not know which
            // action it was scheduled for. With actions due at 2s and then 1s, the first run takes
            // the 1s action and the second takes the 2s one.
            Invoke("RunDelayedAction", delay);
        }

        private void RunDelayedAction()
        {
            if (_delayedActions.Count == 0)
            {
                return;
            }
            var next = _delayedActions[0];
            foreach (var item in _delayedActions)
            {
                // Strict less-than keeps the earlier-added entry when two are due at the same
                // time.
                if (item.Time < next.Time)
                {
                    next = item;
                }
            }
            _delayedActions.Remove(next);
            // The entry is already removed, so the action of a destroyed target is dropped rather
            // than retried.
            if (next.Target != null)
            {
                next.Action();
            }
        }

        private void Collect(Transform tr, bool routeButtons)
        {
            // 视图里嵌着的其他面板自己处理自己的按钮。
            if (tr != transform && tr.GetComponent<UiPanel>() != null)
            {
                // The flag passes down through the whole nested subtree, but named children in it
                // are still registered in this panel.
                routeButtons = false;
            }
            var key = tr.name;
            if (!UIComponents.ContainsKey(key))
            {
                foreach (var prefix in Prefixes)
                {
                    if (!key.StartsWith(prefix.Key, StringComparison.Ordinal))
                    {
                        continue;
                    }
                    UnityEngine.Object value;
                    if (prefix.Value == typeof(GameObject))
                    {
                        value = tr.gameObject;
                    }
                    else
                    {
                        value = tr.GetComponent(prefix.Value);
                    }
                    if (value != null)
                    {
                        UIComponents.Add(key, value);
                    }
                    // Only the first prefix that matches is tried; if the object lacks that
                    // component, nothing is registered for the name and later prefixes are not
                    // checked.
                    break;
                }
            }
            if (routeButtons)
            {
                // Every Button in the view is routed, whether or not its name starts with Btn_.
                var button = tr.GetComponent<Button>();
                if (button != null)
                {
                    var go = tr.gameObject;
                    button.onClick.AddListener(() => BtnClick(go));
                }
            }
            for (int i = 0; i < tr.childCount; i++)
            {
                // Transform children include inactive objects, so hidden parts of the view are
                // registered too.
                Collect(tr.GetChild(i), routeButtons);
            }
        }

        private void Unregister()
        {
            // This can run twice, for example through Close and then OnDestroy; the second run
            // finds nothing to remove.
            _closed = true;
            if (ParentPanel != null)
            {
                ParentPanel._childPanels.Remove(this);
            }
        }
    }
}

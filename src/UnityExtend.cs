/*
 * Extension helpers for Unity objects: recursive child lookup with typed wrappers, hiding
 * children, spawning a child with a reset local transform, hex-to-Color parsing, delayed callbacks
 * and pointer callbacks. The delay and pointer helpers attach a helper component to the target on
 * first use and reuse it afterwards, so all callbacks for one object live in that component and
 * are destroyed with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Transform / GameObject 的查找与创建等扩展方法。
/// </summary>
public static class UnityExtend
{
    /// <summary>
    /// 按名字（也可以是 "a/b" 路径）在所有后代里找，包括未激活的；先看自己的直接路径，再逐层往下，返回找到的第一个，找不到为 null。
    /// </summary>
    public static Transform GetChildByName(this Transform tr, string name)
    {
        // Transform.Find only looks one level down, or along the levels a path names. So the
        // direct match is tried first, and the loop below covers deeper descendants depth-first in
        // child order.
        var found = tr.Find(name);
        if (found != null)
        {
            return found;
        }
        for (int i = 0; i < tr.childCount; i++)
        {
            // Each child repeats the same check on its own subtree, so a match under the first
            // child wins over a match under the second child.
            found = GetChildByName(tr.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static GameObject GetChildByName(this GameObject go, string name)
    {
        var found = GetChildByName(go.transform, name);
        return found != null ? found.gameObject : null;
    }

    public static Text GetTextByName(this Transform tr, string name)
    {
        return GetComponentByName<Text>(tr, name);
    }

    public static Text GetTextByName(this GameObject go, string name)
    {
        return GetComponentByName<Text>(go.transform, name);
    }

    public static Image GetImageByName(this Transform tr, string name)
    {
        return GetComponentByName<Image>(tr, name);
    }

    public static Button GetButtonByName(this Transform tr, string name)
    {
        return GetComponentByName<Button>(tr, name);
    }

    public static Button GetButtonByName(this GameObject go, string name)
    {
        return GetComponentByName<Button>(go.transform, name);
    }

    /// <summary>
    /// 隐藏所有直接子物体，自己保持原样。
    /// </summary>
    public static void HideAllChild(this Transform tr)
    {
        for (int i = 0; i < tr.childCount; i++)
        {
            tr.GetChild(i).gameObject.SetActive(false);
        }
    }

    public static void HideAllChild(this GameObject go)
    {
        HideAllChild(go.transform);
    }

    /// <summary>
    /// 在 parent 下实例化 prefab，本地位置、旋转、缩放归零/归一。
    /// </summary>
    public static GameObject CreateLocalChild(this GameObject parent, GameObject prefab)
    {
        // Whatever transform the prefab carries is overwritten by the next three lines, so the
        // copy sits at the parent's origin with the parent's rotation and scale.
        var go = UnityEngine.Object.Instantiate(prefab, parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public static RectTransform GetRectTransform(this GameObject go)
    {
        return go.GetComponent<RectTransform>();
    }

    /// <summary>
    /// delay 秒后在 go 上执行一次 action；go 销毁了就不再执行。
    /// </summary>
    public static void Invoke(this GameObject go, float delay, Action action)
    {
        GetTimer(go).Add(delay, 0, action);
    }

    /// <summary>
    /// delay 秒后执行 action，之后每 repeatRate 秒一次，直到 go 被销毁。
    /// </summary>
    public static void InvokeRepeating(this GameObject go, float delay, float repeatRate, Action action)
    {
        GetTimer(go).Add(delay, repeatRate, action);
    }

    /// <summary>
    /// "rrggbb" 或 "rrggbbaa"（可带 # 和首尾空格）转颜色。
    /// </summary>
    public static Color ConvertToColor(this string hex)
    {
        // Needs at least six hex digits after trimming, or Substring throws. For "#FF8000" this
        // gives r = 1, g = 128/255 ≈ 0.502, b = 0, and with fewer than eight digits a = 1.
        hex = hex.Trim().TrimStart('#');
        float r = Convert.ToInt32(hex.Substring(0, 2), 16) / 255f;
        float g = Convert.ToInt32(hex.Substring(2, 2), 16) / 255f;
        float b = Convert.ToInt32(hex.Substring(4, 2), 16) / 255f;
        float a = hex.Length >= 8 ? Convert.ToInt32(hex.Substring(6, 2), 16) / 255f : 1f;
        return new Color(r, g, b, a);
    }

    /// <summary>
    /// 按下 go 时回调 callback(go)。
    /// </summary>
    public static void OnDown(GameObject go, Action<GameObject> callback)
    {
        // Repeated calls add more handlers to the same component, so registering one callback
        // twice runs it twice per press.
        GetPointer(go).Down += callback;
    }

    /// <summary>
    /// 在 go 上抬起时回调 callback(go)。
    /// </summary>
    public static void OnUp(GameObject go, Action<GameObject> callback)
    {
        GetPointer(go).Up += callback;
    }

    private static T GetComponentByName<T>(Transform tr, string name) where T : Component
    {
        var found = GetChildByName(tr, name);
        return found != null ? found.GetComponent<T>() : null;
    }

    private static ActionTimer GetTimer(GameObject go)
    {
        var timer = go.GetComponent<ActionTimer>();
        return timer != null ? timer : go.AddComponent<ActionTimer>();
    }

    private static PointerEvents GetPointer(GameObject go)
    {
        var pointer = go.GetComponent<PointerEvents>();
        return pointer != null ? pointer : go.AddComponent<PointerEvents>();
    }

    /// <summary>
    /// 挂在物体上执行 Invoke / InvokeRepeating 的延时回调，随物体一起销毁。
    /// </summary>
    public class ActionTimer : MonoBehaviour
    {
        private class Entry
        {
            public float Time;
            public float Rate;
            public Action Action;
        }

        private readonly List<Entry> _entries = new List<Entry>();

        public void Add(float delay, float rate, Action action)
        {
            // Time holds the absolute due time on the game clock. For example, Add(1, 0.5, a) at
            // Time.time = 10 first fires at 11, then at 11.5, 12 and so on.
            _entries.Add(new Entry { Time = Time.time + delay, Rate = rate, Action = action });
        }

        private void Update()
        {
            // Iterates over a copy so callbacks may add or remove entries; entries added during
            // this pass wait for the next frame.
            foreach (var entry in _entries.ToArray())
            {
                // The 0.0001 s margin lets an entry that is due a hair later than this frame's
                // time fire now instead of one frame later.
                if (Time.time + 0.0001f < entry.Time)
                {
                    continue;
                }
                if (entry.Rate > 0)
                {
                    // A repeating entry advances by one period per firing, so after a long frame
                    // it fires once per frame until its due time catches up.
                    entry.Time += entry.Rate;
                }
                else
                {
                    // One-shot entries are removed before the call, so a callback that throws is
                    // not run again on the next frame.
                    _entries.Remove(entry);
                }
                entry.Action();
                // 回调里可能销毁了自己。
                if (this == null)
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 把按下 / 抬起转给 OnDown / OnUp 注册的回调。
    /// </summary>
    public class PointerEvents : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public event Action<GameObject> Down;
        public event Action<GameObject> Up;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (Down != null)
            {
                Down(gameObject);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (Up != null)
            {
                Up(gameObject);
            }
        }
    }
}

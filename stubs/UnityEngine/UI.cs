// Stand-in for the Unity engine's UI: UnityEngine.UI widgets, UnityEngine.Events, the pointer interfaces of UnityEngine.EventSystems, Canvas.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        /// <summary>Calls each listener; one that throws is reported like a script error and the others still run.</summary>
        public void Invoke()
        {
            foreach (var d in calls.ToArray())
                try { d(); } catch (Exception e) { EngineLoop.Report(e); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    /// <summary>
    /// Made without an EventSystem here; Unity's PointerEventData constructor takes one.
    /// </summary>
    public class PointerEventData
    {
        public GameObject pointerPress;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
    }

    public class Text : Graphic
    {
        string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public void SetNativeSize()
        {
            if (sprite != null && transform is RectTransform rt) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();

        /// <summary>Stand-in for a tap: OnPointerDown, then OnPointerUp to the object's handlers, then onClick (when the
        /// button is enabled). Nothing happens on an object not active in the hierarchy.</summary>
        public void SimulateClick()
        {
            if (gameObject == null || !gameObject.activeInHierarchy) return;
            var data = new PointerEventData { pointerPress = gameObject };
            foreach (var h in gameObject.GetComponents<IPointerDownHandler>()) Safe(() => h.OnPointerDown(data));
            foreach (var h in gameObject.GetComponents<IPointerUpHandler>()) Safe(() => h.OnPointerUp(data));
            if (isActiveAndEnabled) onClick.Invoke();
        }
        static void Safe(Action a) { try { a(); } catch (Exception e) { EngineLoop.Report(e); } }
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn { get; set; } = true;
    }

    public class Slider : MonoBehaviour
    {
        float v;
        /// <summary>
        /// Always clamped to 0..1 in this stub, which has no minValue, maxValue or onValueChanged;
        /// Unity clamps between minValue and maxValue.
        /// </summary>
        public float value { get => v; set => v = Mathf.Clamp01(value); }
    }

    public class InputField : MonoBehaviour
    {
        string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        /// <summary>
        /// Does nothing here; in Unity it brings the layout of every canvas up to date.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }
}

/*
 * Typed callbacks are stored in one untyped shape. Each AddListener overload records the parameter
 * types and wraps the callback in a lambda that casts the object array back. Each Dispatch
 * overload packs its values into an object array and hands it to Send. Send then checks every
 * matching listener's recorded types with Fits before calling it.
 */
using System;
using System.Collections.Generic;

namespace SoulEngine
{
    /// <summary>
    /// 按名字派发的全局事件。监听以（owner, 事件名）为键，同一个 owner 再次监听同名事件会替换旧的回调。
    /// Dispatch 调用该名字下所有参数能对上的监听：监听要的参数比派发的少时，只传前面对得上的那几个
    /// （"ChooseLevel" 以 &lt;int,bool&gt; 派发时，&lt;int&gt; 的监听收到 int；无参的监听什么都不收）；
    /// 类型对不上或参数不够的监听跳过，不会因形状不同而抛异常。派发过程中新加的监听不参与本次派发。
    /// owner 是已销毁的 Unity 对象时，它的监听随之作废（没在 OnDestroy 里 RemoveListener 的面板也不会再被调用）。
    /// </summary>
    public static class EventControl
    {
        /// <summary>
        /// Removed is set when a listener leaves the list, so a snapshot that Send has already
        /// taken can still tell the listener is gone.
        /// </summary>
        private class Listener
        {
            public object Owner;
            public string Name;
            public Type[] Params;
            public Action<object[]> Callback;
            public bool Removed;
        }

        /// <summary>
        /// The order of this list is the call order within a dispatch, and a replaced listener
        /// keeps the slot of the one it replaces.
        /// </summary>
        private static List<Listener> _listeners = new List<Listener>();

        public static void AddListener(object owner, string evt, Action cb)
        {
            Add(owner, evt, new Type[0], args => cb());
        }

        public static void AddListener<T>(object owner, string evt, Action<T> cb)
        {
            // The cast cannot fail here, because Send calls the callback only after Fits has
            // checked args[0] against T; null arrives only when T accepts null.
            Add(owner, evt, new[] { typeof(T) }, args => cb((T)args[0]));
        }

        public static void AddListener<T1, T2>(object owner, string evt, Action<T1, T2> cb)
        {
            Add(owner, evt, new[] { typeof(T1), typeof(T2) }, args => cb((T1)args[0], (T2)args[1]));
        }

        public static void Dispatch(object sender, string evt)
        {
            Send(evt, new object[0]);
        }

        /// <summary>
        /// 只带类型不带值（如 Dispatch&lt;GameObject&gt;(this, "ClearTrySkin")）：没有参数可传，只有无参监听收到。
        /// </summary>
        public static void Dispatch<T>(object sender, string evt)
        {
            Send(evt, new object[0]);
        }

        public static void Dispatch<T>(object sender, string evt, T arg)
        {
            Send(evt, new object[] { arg });
        }

        public static void Dispatch<T1, T2>(object sender, string evt, T1 arg1, T2 arg2)
        {
            Send(evt, new object[] { arg1, arg2 });
        }

        /// <summary>
        /// 去掉 owner 的全部监听。
        /// </summary>
        public static void RemoveListener(object owner)
        {
            // The loop runs from the end, so RemoveAt does not shift the entries still to be
            // checked. Owners are compared by reference, not by Equals.
            for (int i = _listeners.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(_listeners[i].Owner, owner))
                {
                    _listeners[i].Removed = true;
                    _listeners.RemoveAt(i);
                }
            }
        }

        private static void Add(object owner, string evt, Type[] paramTypes, Action<object[]> callback)
        {
            var listener = new Listener { Owner = owner, Name = evt, Params = paramTypes, Callback = callback };
            // Each add first sweeps out listeners whose Unity owner has been destroyed, so dead
            // panels do not pile up between dispatches.
            _listeners.RemoveAll(l => IsDestroyed(l.Owner));
            for (int i = 0; i < _listeners.Count; i++)
            {
                // A match on the same owner reference and the same name overwrites the entry in
                // place, keeping its position in call order.
                if (ReferenceEquals(_listeners[i].Owner, owner) && _listeners[i].Name == evt)
                {
                    _listeners[i] = listener;
                    return;
                }
            }
            _listeners.Add(listener);
        }

        private static void Send(string evt, object[] args)
        {
            // FindAll copies the matching entries into a new list, so callbacks can add or remove
            // listeners without disturbing this loop.
            var targets = _listeners.FindAll(l => l.Name == evt);
            foreach (var listener in targets)
            {
                // 派发途中被移除（例如回调里销毁了别的面板）的监听不再调用。
                if (listener.Removed)
                {
                    continue;
                }
                if (IsDestroyed(listener.Owner))
                {
                    // This drops every listener of the dead owner, for all event names, and not
                    // only the one being dispatched.
                    RemoveListener(listener.Owner);
                    continue;
                }
                if (Fits(listener.Params, args))
                {
                    listener.Callback(args);
                }
            }
        }

        private static bool IsDestroyed(object owner)
        {
            // This catches a destroyed Unity object: the reference is not null, but Unity's
            // overloaded == reports it equal to null. Plain C# owners are never treated as
            // destroyed.
            var unityObject = owner as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }

        private static bool Fits(Type[] paramTypes, object[] args)
        {
            // Extra dispatched values are allowed, but too few are not. With args {3, true}, an
            // <int> listener passes, while an <int,bool> listener with args {3} fails.
            if (paramTypes.Length > args.Length)
            {
                return false;
            }
            for (int i = 0; i < paramTypes.Length; i++)
            {
                var arg = args[i];
                // A null value fits reference types and Nullable<T>, but not a plain value type
                // such as int, because the wrapper's cast could not unbox it.
                if (arg == null)
                {
                    if (paramTypes[i].IsValueType && Nullable.GetUnderlyingType(paramTypes[i]) == null)
                    {
                        return false;
                    }
                }
                else if (!paramTypes[i].IsInstanceOfType(arg))
                {
                    return false;
                }
            }
            return true;
        }
    }
}

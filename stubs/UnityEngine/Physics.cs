// Stand-in for the Unity engine's physics, reduced to what the game needs: collider bounds, triggers, gravity, MovePosition; layers.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The box takes the scale but not the rotation into account, so a turned box keeps its
        /// unrotated extents; Unity's bounds grow to enclose the rotated box.
        /// </summary>
        internal override Bounds WorldBounds()
        {
            var s = transform.lossyScale;
            var d = Vector3.Scale(size, s);
            return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(Math.Abs(d.x), Math.Abs(d.y), Math.Abs(d.z)));
        }
    }

    /// <summary>An axis-aligned box in world space.</summary>
    struct Bounds
    {
        readonly Vector3 min, max;
        public Bounds(Vector3 center, Vector3 size) { min = center - size * 0.5f; max = center + size * 0.5f; }
        public bool Intersects(Bounds o) =>
            min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        internal Vector3 velocity;
        internal bool hasMove;
        internal Vector3 move;

        /// <summary>Moves the body to <paramref name="position"/> at the next physics step.</summary>
        public void MovePosition(Vector3 position) { move = position; hasMove = true; }
    }

    /// <summary>Compile only: no solver here, so no collision is ever sent.</summary>
    public class Collision { }

    /// <summary>Moves the bodies, then sends OnTriggerEnter/Stay/Exit to both objects of each overlap with a trigger.</summary>
    static class PhysicsLite
    {
        static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static Dictionary<(int, int), (Collider a, Collider b)> touching = new Dictionary<(int, int), (Collider, Collider)>(),
            next = new Dictionary<(int, int), (Collider, Collider)>();

        internal static void Reset() { touching.Clear(); next.Clear(); }

        internal static void Step()
        {
            foreach (var rb in EngineLoop.bodies)
            {
                if (rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
                if (rb.hasMove) { rb.hasMove = false; rb.transform.position = rb.move; }
                else if (!rb.isKinematic)
                {
                    rb.velocity += gravity * EngineLoop.Frame;
                    rb.transform.position += rb.velocity * EngineLoop.Frame;
                }
            }

            // Boxes and bodies as they stand before any message is sent.
            var act = new List<(Collider c, Bounds box, Rigidbody body)>();
            foreach (var c in EngineLoop.colliders)
                if (!c.destroyed && c.gameObject.activeInHierarchy) act.Add((c, c.WorldBounds(), c.GetComponentInParent<Rigidbody>()));
            for (int i = 0; i < act.Count; i++)
            {
                if (!act[i].c.isTrigger) continue;
                for (int j = 0; j < act.Count; j++)
                {
                    Collider a = act[i].c, b = act[j].c;
                    // A trigger pair is reported even when neither collider has a Rigidbody
                    // anywhere above it, whereas Unity sends trigger messages only when at least
                    // one of the two has a Rigidbody.
                    if (j == i || (b.isTrigger && j < i) || a.go == b.go) continue;
                    if ((act[i].body != null && act[i].body == (object)act[j].body) || !act[i].box.Intersects(act[j].box)) continue;
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    if (next.ContainsKey(key)) continue;
                    next[key] = (a, b);
                    bool stay = touching.Remove(key);
                    Send(a.go, b, m => stay ? m.OnTriggerStay : m.OnTriggerEnter);
                    Send(b.go, a, m => stay ? m.OnTriggerStay : m.OnTriggerEnter);
                }
            }
            foreach (var (a, b) in touching.Values)
            {
                if (!a.go.destroyed) Send(a.go, b, m => m.OnTriggerExit);
                if (!b.go.destroyed) Send(b.go, a, m => m.OnTriggerExit);
            }
            touching.Clear();
            (touching, next) = (next, touching);
        }

        static void Send(GameObject go, Collider other, Func<Messages, Action<MonoBehaviour, Collider>> message)
        {
            var comps = go.comps;
            for (int i = 0; i < comps.Count; i++)
            {
                if (!(comps[i] is MonoBehaviour mb) || mb.destroyed) continue;
                var d = message(mb.msgs);
                if (d == null) continue;
                try { d(mb, other); } catch (Exception e) { EngineLoop.Report(e); }
            }
        }
    }

    public struct LayerMask
    {
        static string[] names;

        static string[] Names()
        {
            if (names != null) return names;
            var n = new string[32];
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            var file = Path.Combine(Application.dataPath, "ProjectSettings", "TagManager.txt");
            if (File.Exists(file))
                foreach (var raw in File.ReadAllLines(file))
                {
                    var line = raw.Trim();
                    if (!line.StartsWith("layer ")) continue;
                    var parts = line.Substring(6).Trim().Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2 && int.TryParse(parts[0], out int i) && i >= 0 && i < 32) n[i] = parts[1].Trim();
                }
            return names = n;
        }

        public static int NameToLayer(string layerName) => Array.IndexOf(Names(), layerName);
    }
}

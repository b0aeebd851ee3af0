// Stand-in for the Unity engine's physics, reduced to what the game needs: collider bounds, triggers, gravity, MovePosition; layers.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Bounds bounds => WorldBounds();
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds WorldBounds()
        {
            var s = transform.lossyScale;
            return new Bounds(transform.position + Vector3.Scale(center, s), Abs(Vector3.Scale(size, s)));
        }
    }

    /// <summary>Treated like a box of side 2 * radius for overlaps.</summary>
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Bounds WorldBounds()
        {
            var s = Abs(transform.lossyScale);
            float side = 2f * radius * Math.Max(s.x, Math.Max(s.y, s.z));
            return new Bounds(transform.position + Vector3.Scale(center, transform.lossyScale), new Vector3(side, side, side));
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        internal bool hasMove;
        internal Vector3 move;

        /// <summary>Moves the body to <paramref name="position"/> at the next physics step.</summary>
        public void MovePosition(Vector3 position) { move = position; hasMove = true; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider?.gameObject;
    }

    static class PhysicsLite
    {
        static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        struct Pair { public Collider a, b; }
        static Dictionary<long, Pair> touching = new Dictionary<long, Pair>(), next = new Dictionary<long, Pair>();
        static readonly List<Collider> act = new List<Collider>();
        static readonly List<int> trig = new List<int>();
        static Bounds[] box = new Bounds[64];
        static Rigidbody[] body = new Rigidbody[64];

        internal static void Reset() { touching.Clear(); next.Clear(); act.Clear(); }

        internal static void Step()
        {
            var bodies = EngineLoop.bodies;
            for (int i = 0; i < bodies.Count; i++)
            {
                var rb = bodies[i];
                if (rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
                if (rb.hasMove) { rb.hasMove = false; rb.transform.position = rb.move; }
                else if (!rb.isKinematic)
                {
                    if (rb.useGravity) rb.velocity += gravity * EngineLoop.Frame;
                    rb.transform.position += rb.velocity * EngineLoop.Frame;
                }
            }

            act.Clear(); trig.Clear();
            var cols = EngineLoop.colliders;
            for (int i = 0; i < cols.Count; i++)
            {
                var c = cols[i];
                if (c.destroyed || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                if (act.Count == box.Length) { Array.Resize(ref box, box.Length * 2); Array.Resize(ref body, body.Length * 2); }
                if (c.isTrigger) trig.Add(act.Count);
                box[act.Count] = c.bounds;
                body[act.Count] = c.attachedRigidbody;
                act.Add(c);
            }
            foreach (int i in trig)
                for (int j = 0; j < act.Count; j++)
                {
                    if (j == i || (act[j].isTrigger && j < i)) continue;
                    Collider a = act[i], b = act[j];
                    if (a.go == b.go || (body[i] != null && body[i] == (object)body[j])) continue;
                    if (!box[i].Intersects(box[j])) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    if (next.ContainsKey(key)) continue;
                    var p = new Pair { a = a, b = b };
                    next[key] = p;
                    bool stay = touching.Remove(key);
                    Send(a.go, b, stay ? 1 : 0);
                    Send(b.go, a, stay ? 1 : 0);
                }
            foreach (var p in touching.Values)
            {
                if (!p.a.go.destroyed) Send(p.a.go, p.b, 2);
                if (!p.b.go.destroyed) Send(p.b.go, p.a, 2);
            }
            touching.Clear();
            (touching, next) = (next, touching);
        }

        static void Send(GameObject go, Collider other, int kind)
        {
            var comps = go.comps;
            for (int i = 0; i < comps.Count; i++)
            {
                if (!(comps[i] is MonoBehaviour mb) || mb.destroyed) continue;
                var m = mb.msgs;
                var d = kind == 0 ? m.OnTriggerEnter : kind == 1 ? m.OnTriggerStay : m.OnTriggerExit;
                if (d == null) continue;
                try { d(mb, other); } catch (Exception e) { EngineLoop.Report(e); }
            }
        }
    }

    public struct LayerMask
    {
        int mask;
        static string[] names;

        public int value { get => mask; set => mask = value; }
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int v) => new LayerMask { mask = v };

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
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? Names()[layer] ?? "" : "";
    }
}

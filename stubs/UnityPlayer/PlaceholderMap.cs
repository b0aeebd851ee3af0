// Stand-in for the game's scene files, which are engine assets and not part of the scripts: every loaded
// scene gets the same blank placeholder map (the scene's SceneTools and a grid of placeholder buildings,
// cars and people made as the game's are).
using BlackHole;
using UnityEngine;

namespace UnityPlayer
{
    public static class PlaceholderMap
    {
        // Score key and box size (x, y, z) of the placeholder kinds: a person, a police officer, a car and
        // three buildings, from small to large.
        static readonly (string key, Vector3 size)[] Kinds =
        {
            ("1005", new Vector3(1, 2, 1)), ("1008", new Vector3(1, 2, 1)), ("3004", new Vector3(2, 2, 4)),
            ("4002", new Vector3(4, 8, 4)), ("5001", new Vector3(7, 14, 7)), ("6001", new Vector3(12, 25, 12)),
        };

        public static void Build(string sceneName)
        {
            var tools = new GameObject("SceneTools");
            var boundary = new GameObject("SphereBoundary");
            boundary.transform.SetParent(tools.transform);
            tools.AddComponent<SceneTools>();

            int layer = LayerMask.NameToLayer("building");
            int n = 0;
            for (int x = -5; x <= 5; x++)
            {
                for (int z = -5; z <= 5; z++)
                {
                    if (x == 0 && z == 0)
                    {
                        continue;
                    }
                    // Small things near the middle, big ones further out, so a growing hole finds food.
                    int ring = System.Math.Max(System.Math.Abs(x), System.Math.Abs(z));
                    var kind = Kinds[System.Math.Min(Kinds.Length - 1, (ring - 1 + (n % 2)) % Kinds.Length)];
                    var go = new GameObject(kind.key + "_placeholder (" + n++ + ")");
                    go.tag = "building";
                    go.layer = layer;
                    go.transform.position = new Vector3(x * 18, 0, z * 18);
                    var box = go.AddComponent<BoxCollider>();
                    box.size = kind.size;
                    box.center = new Vector3(0, kind.size.y / 2, 0);
                    go.AddComponent<Rigidbody>().isKinematic = true;
                    go.AddComponent<BaseBuilding>();
                }
            }
        }
    }
}

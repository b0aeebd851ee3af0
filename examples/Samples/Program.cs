using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BlackHole;
using DG.Tweening;
using SoulEngine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XXEngine;
using XXEngine.Character;

namespace Samples
{
    /// <summary>
    /// Does the host's part for the scripts a level designer places in scenes: per sample it builds the few
    /// objects they need, sets their fields as the inspector would, runs simulated seconds and prints what
    /// they did. `dotnet run --project examples/Samples -- ai|tween|ship|walker|tools`
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The scripts log to standard error; here their lines interleave with the trace.
            Console.SetError(Console.Out);
            switch (args.Length > 0 ? args[0] : "")
            {
                case "ai": Ai(); break;
                case "tween": Tween(); break;
                case "ship": Ship(); break;
                case "walker": Walker(); break;
                case "tools": Tools(); Services(); break;
                default:
                    Console.WriteLine("usage: dotnet run --project examples/Samples -- ai|tween|ship|walker|tools");
                    return 1;
            }
            return EngineLoop.Exceptions.Count == 0 ? 0 : 1;
        }

        // ---- ai ----

        /// <summary>A hero with Player and AiController, two NPCs and the enemies under TrEnemys.</summary>
        public static AiController BuildAi(int enemies = 3)
        {
            Transform group = Make("TrEnemys", Vector3.zero);
            for (int i = 0; i < enemies; i++)
            {
                Make("Enemy" + (i + 1), new Vector3(4 * i - 4, 0, 8 + 2 * i), group);
            }
            Player player = new GameObject("Hero").AddComponent<Player>();
            player.TrEnemys = group;
            player.TrNpc1 = Make("Npc1", new Vector3(-6, 0, 0));
            player.TrNpc2 = Make("Npc2", new Vector3(6, 0, 0));
            return player.gameObject.AddComponent<AiController>();
        }

        public static int ActiveEnemies(Player player)
        {
            return player.TrEnemys.Cast<Transform>().Count(e => e.gameObject.activeSelf);
        }

        static void Ai()
        {
            // A fixed seed, so the trace repeats: with this one the first task comes from Npc1, the next two from Npc2.
            UnityEngine.Random.InitState(3);
            Player hero = BuildAi().GetComponent<Player>();
            Watch(20f, 0f, () => "hero at " + hero.transform.position,
                () => "heads for " + (hero.TrTarget ? hero.TrTarget.name : "-") + ", enemies left " + ActiveEnemies(hero));
        }

        // ---- tween ----

        public static Basics BuildBasics()
        {
            Basics basics = new GameObject("Basics").AddComponent<Basics>();
            basics.cubeA = Make("CubeA", new Vector3(-1, 0, 0));
            basics.cubeB = Make("CubeB", new Vector3(1, 0, 0));
            return basics;
        }

        public static Sequences BuildSequences()
        {
            Sequences sequences = new GameObject("Sequences").AddComponent<Sequences>();
            sequences.target = Make("Cube", Vector3.zero);
            return sequences;
        }

        static void Tween()
        {
            Console.WriteLine("Basics: both cubes move by (-2, 2, 0) relative, yoyo forever");
            Basics basics = BuildBasics();
            Watch(2f, 0.2f, () => "CubeA " + basics.cubeA.position + "  CubeB " + basics.cubeB.position);
            EngineLoop.Reset();
            Console.WriteLine("Sequences: move y to 2 + rotate, then scale y to 0.2, x +4 throughout; 4 yoyo loops");
            Transform cube = BuildSequences().target;
            Watch(8.5f, 0.5f, () => "Cube " + cube.position + " rotation y " + N(cube.eulerAngles.y, "0") + " scale y " + N(cube.localScale.y));
        }

        // ---- ship ----

        /// <summary>
        /// Two ships under the manager, each a building (a ScoreConfig key heads a building's name) sailing a
        /// DOTweenPath loop of 24 units in 8 s, started by StartAI.
        /// </summary>
        public static ShipAIManager BuildShips()
        {
            ConfigMgr.Load();
            Transform fleet = Make("Ships", Vector3.zero);
            for (int i = 0; i < 2; i++)
            {
                GameObject ship = Make("3007_Ship" + (i + 1), new Vector3(0, 0, 10 * i), fleet).gameObject;
                ship.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
                DOTweenPath path = ship.AddComponent<DOTweenPath>();
                path.wps = new List<Vector3> { new Vector3(8, 0, 10 * i), new Vector3(8, 0, 10 * i + 6), new Vector3(0, 0, 10 * i) };
                path.duration = 8;
                path.loop = true;
                path.autoPlay = false;
                ship.AddComponent<ShipTrigger>();
                ship.AddComponent<BaseBuilding>();
            }
            ShipAIManager manager = fleet.gameObject.AddComponent<ShipAIManager>();
            foreach (ShipTrigger ship in fleet.GetComponentsInChildren<ShipTrigger>())
            {
                ship.StartAI();
            }
            return manager;
        }

        static void Ship()
        {
            ShipAIManager manager = BuildShips();
            Transform a = manager.transform.GetChild(0), b = manager.transform.GetChild(1);
            Func<string> line = () => ShipState(a) + "   " + ShipState(b);
            Watch(2f, 0.5f, line);
            a.localEulerAngles = new Vector3(15, 0, 10);
            Say(a.name + " tipped to " + a.localEulerAngles);
            EngineLoop.Step();
            Say(a.name + " one frame later " + a.localEulerAngles);
            a.gameObject.SetActive(false);
            Say(a.name + " eaten (deactivated as a building)");
            Watch(2.5f, 0.5f, line);
            ShipAIManager.Instance.ReStart(b.name);
            Watch(2.5f, 0.5f, line);
        }

        static string ShipState(Transform ship)
        {
            return ship.name + (ship.gameObject.activeSelf ? " at " + ship.position : " (gone)") + (ship.GetComponent<ShipTrigger>().isDead ? " dead" : "");
        }

        // ---- walker ----

        /// <summary>A person walking a 2 x 2 square at speed 2, its fields set before it wakes (as in a scene).</summary>
        public static PersonActor BuildWalker()
        {
            var go = new GameObject("Walker");
            go.SetActive(false);
            go.AddComponent<Animator>();
            go.AddComponent<Rigidbody>().isKinematic = true;
            PersonActor person = go.AddComponent<PersonActor>();
            person.speed = 2;
            person.wayList = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 0, 2), new Vector3(0, 0, 2) };
            go.SetActive(true);
            return person;
        }

        /// <summary>A hole made as the game's are (the children BasePlayer looks up), in the pool of holes.</summary>
        public static BasePlayer BuildHole(Vector3 position)
        {
            Transform hole = Make("Hole", position);
            foreach (string part in new[] { "Tongzi", "Huangguan", "BlackHole", "ColliderTrigger" })
            {
                Make(part, Vector3.zero, hole);
            }
            BasePlayer player = hole.gameObject.AddComponent<BasePlayer>();
            PlayerPool.AddPlayer(player);
            return player;
        }

        static void Walker()
        {
            PersonActor person = BuildWalker();
            Animator animator = person.GetComponent<Animator>();
            Vector3 last = person.transform.position;
            float walked = 0;
            Action tick = () =>
            {
                walked += Vector3.Distance(last, person.transform.position);
                last = person.transform.position;
            };
            Func<string> line = () =>
            {
                string text = "walker at " + person.transform.position + ", walked " + N(walked) + " in 0.5 s";
                walked = 0;
                return text;
            };
            Func<string> state = () => "Animator plays " + animator.CurrentState;
            Watch(10.5f, 0.5f, line, state, tick);
            BasePlayer hole = BuildHole(new Vector3(1, 0, 1));
            Say("a hole opens at " + hole.transform.position);
            Watch(1.5f, 0.5f, line, state, tick);
            hole.gameObject.SetActive(false);
            Say("the hole is gone");
            Watch(3f, 0.5f, line, state, tick);
        }

        // ---- tools ----

        /// <summary>A building of two stacked children with AddBoxCollider, away from the other objects.</summary>
        public static AddBoxCollider BuildBuilding(string name)
        {
            Transform house = Make(name, new Vector3(0, 0, -10));
            Make("Floor", new Vector3(0, 0.5f, 0), house);
            Make("Roof", new Vector3(0, 1.5f, 0), house);
            return house.gameObject.AddComponent<AddBoxCollider>();
        }

        /// <summary>A button whose icon ButtonAnim moves down by 6 while pressed.</summary>
        public static ButtonAnim BuildButton()
        {
            var button = new GameObject("Btn_Start");
            button.AddComponent<Image>();
            button.AddComponent<Button>();
            ButtonAnim anim = button.AddComponent<ButtonAnim>();
            anim.MoveImg = Make("Img_Icon", new Vector3(0, 10, 0), button.transform).gameObject.AddComponent<Image>();
            anim.TargetPosition = new Vector3(0, 4, 0);
            return anim;
        }

        /// <summary>What the event system sends on a press (down) or a release over the object.</summary>
        public static void Pointer(GameObject target, bool down)
        {
            var data = new PointerEventData { pointerPress = target };
            if (down) Array.ForEach(target.GetComponents<IPointerDownHandler>(), h => h.OnPointerDown(data));
            else Array.ForEach(target.GetComponents<IPointerUpHandler>(), h => h.OnPointerUp(data));
        }

        /// <summary>A trigger box moving at 2 units/s along +x (its target's direction) toward a coin at x = 3.</summary>
        public static CharacterMove BuildRole(UnityAction<GameObject> entered)
        {
            Make("Coin", new Vector3(3, 0, 0)).gameObject.AddComponent<BoxCollider>();
            Transform role = Make("Role", Vector3.zero);
            role.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            CharacterMove move = role.gameObject.AddComponent<CharacterMove>();
            move.Speed = 2;
            move.TrTarget = Make("Goal", new Vector3(10, 0, 0));
            move.Trigger.TriggerAction = entered;
            return move;
        }

        public static FollowCamera BuildCamera(Transform target)
        {
            FollowCamera follow = new GameObject("Main Camera").AddComponent<FollowCamera>();
            follow.TrTarget = target;
            return follow;
        }

        /// <summary>A label whose text is a language key, with UiLanguage.</summary>
        public static Text BuildLabel(string key)
        {
            var go = new GameObject("Lab_Name");
            Text text = go.AddComponent<Text>();
            text.text = key;
            go.AddComponent<UiLanguage>();
            return text;
        }

        /// <summary>The save manager on a fresh object, as each start of the game has it.</summary>
        public static LocalDataMgr BuildLocalData()
        {
            return new GameObject("LocalDataMgr").AddComponent<LocalDataMgr>();
        }

        /// <summary>A top anchor at y = 600 with SBangScreenAdaptive, on a screen of that size.</summary>
        public static SBangScreenAdaptive BuildAnchor(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
            SBangScreenAdaptive anchor = new GameObject("Obj_TopAnchor").AddComponent<SBangScreenAdaptive>();
            anchor.transform.localPosition = new Vector3(0, 600, 0);
            return anchor;
        }

        static void Tools()
        {
            AddBoxCollider house = BuildBuilding("House"), flats = BuildBuilding("Flats");
            flats.AddApartmentsCollider();
            ButtonAnim button = BuildButton();
            CharacterMove role = null;
            role = BuildRole(go => Say("RoleTrigger: Role enters " + go.name + " at " + role.transform.position));
            FollowCamera follow = BuildCamera(role.transform);
            EngineLoop.Step();
            BoxCollider box = house.GetComponent<BoxCollider>();
            // Each child's fresh box is the unit box here (no meshes to fit), so no child is taller than the parent's.
            Say("AddBoxCollider: House box center " + box.center + " size " + box.size + "; apartments Flats size " + flats.GetComponent<BoxCollider>().size);
            Pointer(button.gameObject, true);
            Say("ButtonAnim: pressed, icon at " + button.MoveImg.transform.localPosition);
            Pointer(button.gameObject, false);
            Say("ButtonAnim: released, icon at " + button.MoveImg.transform.localPosition);
            Watch(1.5f, 0.5f, () => "Role at " + role.transform.position + ", FollowCamera at " + follow.transform.position);
            foreach (SystemLanguage language in new[] { SystemLanguage.English, SystemLanguage.Chinese })
            {
                Application.systemLanguage = language;
                LanguageMgr.Init("Config/Language");
                Text label = BuildLabel("10011");
                EngineLoop.Step();
                Say("UiLanguage: key 10011 in " + language + " -> " + label.text);
            }

            string dir = Path.Combine(Path.GetTempPath(), "samples-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Application.persistentDataPath = dir;
            LocalDataMgr.JsonData = "{\"coin\":120,\"name\":\"Hole\"}";
            LocalDataMgr data = BuildLocalData();
            Say("LocalDataMgr wrote " + data.DataPath + ": " + File.ReadAllText(data.DataPath));
            UnityEngine.Object.DestroyImmediate(data.gameObject);
            LocalDataMgr.JsonData = string.Empty;
            BuildLocalData();
            Say("LocalDataMgr read back: " + LocalDataMgr.JsonData);
            Directory.Delete(dir, true);

            foreach (int[] size in new[] { new[] { 1125, 2436 }, new[] { 1080, 1920 } })
            {
                SBangScreenAdaptive anchor = BuildAnchor(size[0], size[1]);
                EngineLoop.Step();
                Say("SBangScreenAdaptive: screen " + size[0] + " x " + size[1] + ", anchor from y 600 to " + N(anchor.transform.localPosition.y));
            }
        }

        /// <summary>SoulEngine's services as the game uses them; on this desktop platform no plugin is loaded.</summary>
        static void Services()
        {
            Say("AdManager on " + Application.platform + ": RewardVideo ready " + AdManager.Instance.IsReady(ADType.RewardVideo));
            int calls = 0;
            AdManager.Instance.ShowAd(ADType.RewardVideo, () => calls++);
            int afterVideo = calls;
            AdManager.Instance.AdHandler(string.Empty);
            Say("AdManager: the video completed at once, callback ran " + afterVideo + " time(s), " + calls + " after a second completion");
            SDKManager.IsVibrate = true;
            string on = Logged(() => SDKManager.Instance.Vibrate(50));
            SDKManager.IsVibrate = false;
            string off = Logged(() => SDKManager.Instance.Vibrate(150));
            Say("SDKManager: Vibrate(50) with IsVibrate on logged [" + on + "], Vibrate(150) with it off logged [" + off + "]");
            UMManager.Instance.Event(UMengConfig.play_classic);
            UMManager.Instance.Event("tap_freeskin", "skin 3");
            Say("UMManager: analytics recorded [" + string.Join(", ", Umeng.Analytics.Events) + "]");
        }

        // ---- helpers ----

        static Transform Make(string name, Vector3 localPosition, Transform parent = null)
        {
            Transform t = new GameObject(name).transform;
            t.SetParent(parent, false);
            t.localPosition = localPosition;
            return t;
        }

        static string _last;

        /// <summary>
        /// Runs that many seconds, calling tick() after each frame: prints line() every `every` seconds (and at
        /// time 0), and change() whenever its text differs from the last printed one (followed by line() when
        /// `every` is 0).
        /// </summary>
        static void Watch(float seconds, float every, Func<string> line, Func<string> change = null, Action tick = null)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime), each = (int)Math.Round(every / Time.deltaTime);
            for (int i = 0; i <= frames; i++)
            {
                if (i > 0)
                {
                    EngineLoop.Step();
                    tick?.Invoke();
                }
                else if (Time.time > 0f)
                {
                    continue;
                }
                string now = change?.Invoke();
                if (now != null && now != _last)
                {
                    _last = now;
                    Say(each == 0 ? now + ", " + line() : now);
                }
                if (each > 0 && i % each == 0)
                {
                    Say(line());
                }
            }
        }

        static string N(float value, string format = "0.00")
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>What the action logs (the engine's log goes to standard error), passed on to it too.</summary>
        static string Logged(Action action)
        {
            TextWriter error = Console.Error;
            var captured = new StringWriter();
            Console.SetError(captured);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(error);
            }
            error.Write(captured);
            return captured.ToString().Trim();
        }

        static void Say(string text)
        {
            Console.WriteLine(N(Time.time).PadLeft(6) + "  " + text);
        }
    }
}

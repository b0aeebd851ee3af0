using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using BlackHole;
using HedgehogTeam.EasyTouch;
using SoulEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Starts the game as the console player does, in a fresh world: the engine reset, the game's static
    /// state initialised again (as a new process would have it) and a save folder of the test's own.
    /// </summary>
    public static class GameHarness
    {
        public static ConsolePlayer Start(string dataDir = null, string lang = "en")
        {
            ResetWorld();
            return ConsolePlayer.Start(dataDir ?? NewDataDir(), lang);
        }

        public static string NewDataDir()
        {
            return Path.Combine(Path.GetTempPath(), "blackhole-test-" + Guid.NewGuid().ToString("N"));
        }

        public static void ResetWorld()
        {
            EngineLoop.Reset();
            // A new process starts with every static field at its initial value: clear the plain static fields,
            // then run each static constructor again (reflection's Invoke would skip an initialised type).
            foreach (Type type in typeof(GameLauncher).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                    }
                }
                if (type.TypeInitializer != null)
                {
                    var rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
                    ILGenerator il = rerun.GetILGenerator();
                    il.Emit(OpCodes.Call, type.TypeInitializer);
                    il.Emit(OpCodes.Ret);
                    rerun.Invoke(null, null);
                }
            }
            UnityEngine.Random.InitState(1);
            Joystick.Axis = Vector2.zero;
            Billing.Store.AnswerPaid = false;
            EngineLoop.Exceptions.Clear();
        }

        // What the tests share once the game runs (the test files use them through `using static`).

        public static UserData U => HoleDataMgr.UserData;
        public static UiMenuPanel Menu => PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>();
        public static string ActiveScene => SceneManager.GetActiveScene().name;
        public static string T(int id) => MultiLanguageMgr.GetText(id);
        public static T Panel<T>() where T : Component => Object.FindObjectOfType<T>();
        public static T Shown<T>() where T : Component => ConsolePlayer.FindActive<T>(typeof(T).Name);
        public static string Lab(string name) => ConsolePlayer.FindActive<Text>(name)?.text;

        /// <summary>The console player's lines in turn; what they printed.</summary>
        public static string Run(this ConsolePlayer player, params string[] lines)
        {
            return string.Concat(lines.Select(player.Do));
        }

        /// <summary>Clicks the named button under a panel or item, then runs a frame.</summary>
        public static void Click(Component under, string button)
        {
            under.transform.GetChildByName(button).GetComponent<Button>().SimulateClick();
            EngineLoop.Step();
        }

        public static List<TArg> Listen<TArg>(string evt)
        {
            var got = new List<TArg>();
            EventControl.AddListener<TArg>(got, evt, got.Add);
            return got;
        }

        /// <summary>
        /// From the menu (a fresh game when none is given), in that mode: Btn_Start, the loading and the 3-2-1 countdown.
        /// </summary>
        public static ConsolePlayer Round(int mode = 1, ConsolePlayer player = null)
        {
            player = player ?? Start();
            U.GameModel = mode;
            CommonData.SetGameMode(mode);
            Assert.Equal("", player.Do("click Btn_Start"));
            player.Do("wait 5.1");
            return player;
        }

        /// <summary>From the results: Continue, back on the menu, past a level-up popup.</summary>
        public static void BackToMenu(ConsolePlayer player)
        {
            player.Do("wait 4");
            Assert.Equal("", player.Do("click Btn_Continue"));
            player.Do("wait 10.1");
            if (Shown<UiUpLevelPanel>() != null)
            {
                Assert.Equal("", player.Do("click Btn_Close"));
            }
        }

        /// <summary>A computer hole grown to that level is put on the player's hole, which it eats.</summary>
        public static BasePlayer EatPlayer(int level = 5)
        {
            BasePlayer robot = PlayerPool.GetPlayers().First(p => p != PlayerPool.Player && !p.IsDead);
            robot.SetHole(level);
            robot.transform.position = PlayerPool.Player.transform.position + new Vector3(1, 0, 0);
            EngineLoop.Step();
            Assert.True(PlayerPool.Player.IsDead);
            return robot;
        }
    }
}

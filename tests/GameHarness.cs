using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using BlackHole;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityPlayer;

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
    }
}

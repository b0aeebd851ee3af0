// Stand-in for the on-screen touch joystick package (namespace HedgehogTeam.EasyTouch).
// The joystick is one shared stick: the player's hole reads Axis each frame, and whoever plays
// (the console player, a test) moves it by setting Axis. EngineLoop.Reset releases it.
using System;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public static class Joystick
    {
        static Vector2 axis;

        static Joystick()
        {
            // A new run starts with the stick released.
            EngineLoop.ResetHooks += () => axis = Vector2.zero;
        }

        /// <summary>Stick position, x and y each in -1..1 (clamped); (0,0) when the stick is released.</summary>
        public static Vector2 Axis
        {
            get { return axis; }
            set { axis = new Vector2(Math.Clamp(value.x, -1f, 1f), Math.Clamp(value.y, -1f, 1f)); }
        }
    }
}

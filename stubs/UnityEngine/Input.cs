// Stand-in for Unity's Input (UnityEngine): touches, mouse and keys as the host sets them (EngineHost.SetTouches,
// SetMouse, SetKey); key presses and the mouse axes are worked out per frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        internal static bool mouseDown;
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        static Vector3 mouseLastFrame, mouseDelta;

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Only button 0 can ever read as held in this stub, so buttons 1 and 2 always give false,
        /// while Unity reports them from the mouse.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), name, true)); }

        // the axes of Unity's default input settings: mouse movement in pixels times 0.1
        public static float GetAxis(string axisName)
        {
            // Only the two mouse axes exist here; Unity's default input settings also define axes
            // such as Horizontal, Vertical and Jump, which throw in this stub.
            switch (axisName)
            {
                case "Mouse X": return mouseDelta.x * 0.1f;
                case "Mouse Y": return mouseDelta.y * 0.1f;
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        internal static void Reset()
        {
            touches = new Touch[0];
            mouseDown = false;
            mousePosition = mouseLastFrame = mouseDelta = Vector3.zero;
            held.Clear();
            heldLastFrame.Clear();
            pressed.Clear();
        }

        internal static void NextFrame()
        {
            pressed.Clear();
            foreach (KeyCode k in held) if (!heldLastFrame.Contains(k)) pressed.Add(k);
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
            mouseDelta = mousePosition - mouseLastFrame;
            mouseLastFrame = mousePosition;
        }
    }
}

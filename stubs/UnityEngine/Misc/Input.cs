// Stand-in for Unity's Input: what the host was told; SimulateKey/SimulateClick press for the next frame and release the frame after,
// SimulatePress holds the left button from the next frame until SimulateRelease, SimulateMove moves the pointer alone;
// EndFrame (player loop) moves on.
// inputString is what the keys down this frame type: letters (capitals with a shift key held), digits, space, backspace '\b', return '\n'.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        private static readonly bool[] mouseDown = new bool[3];
        private static readonly bool[] mouseUp = new bool[3];
        private static bool held;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];

        public static void SimulateKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void SimulateClick(Vector3 position)
        {
            mousePosition = position;
            mouseDown[0] = true;
        }

        public static void SimulateMove(Vector3 position)
        {
            mousePosition = position;
        }

        public static void SimulatePress(Vector3 position)
        {
            SimulateClick(position);
            held = true;
        }

        public static void SimulateRelease()
        {
            held = false;
            mouseUp[0] = true;
        }

        public static void EndFrame()
        {
            keysUp.Clear();
            keysUp.UnionWith(keysDown);
            keysDown.Clear();
            for (int i = 0; i < mouseDown.Length; i++)
            {
                mouseUp[i] = mouseDown[i] && !(i == 0 && held);
                mouseDown[i] = false;
            }
        }

        public static string inputString
        {
            get
            {
                bool shift = keysDown.Contains(KeyCode.LeftShift) || keysDown.Contains(KeyCode.RightShift);
                var typed = new System.Text.StringBuilder();
                foreach (KeyCode key in keysDown)
                {
                    if (key >= KeyCode.A && key <= KeyCode.Z)
                        typed.Append((char)((shift ? 'A' : 'a') + (key - KeyCode.A)));
                    else if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9)
                        typed.Append((char)('0' + (key - KeyCode.Alpha0)));
                    else if (key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9)
                        typed.Append((char)('0' + (key - KeyCode.Keypad0)));
                    else if (key == KeyCode.Space)
                        typed.Append(' ');
                    else if (key == KeyCode.Backspace)
                        typed.Append('\b');
                    else if (key == KeyCode.Return || key == KeyCode.KeypadEnter)
                        typed.Append('\n');
                }
                return typed.ToString();
            }
        }

        public static bool GetKey(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        public static bool anyKey => keysDown.Count > 0 || mouseDown[0] || mouseDown[1] || mouseDown[2];

        public static bool GetMouseButton(int button) => button >= 0 && button < mouseDown.Length && mouseDown[button] || button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < mouseDown.Length && mouseDown[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < mouseUp.Length && mouseUp[button];

        /// <summary>
        /// Always 0 for any name here; Unity returns the axis value from its input settings and
        /// throws an ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;

        public static string[] GetJoystickNames() => new string[0];
    }
}

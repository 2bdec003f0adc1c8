// Stand-in for the Unity engine's Input, Time and Screen (outside code, not in this project), fed by
// EngineDriver one frame at a time.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        Return, Escape, Space
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Vector3 mouse;
        static bool held, down, up;
        static readonly List<Touch> touchList = new List<Touch>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        internal static void Reset()
        {
            mouse = Vector3.zero;
            held = down = up = false;
            touchList.Clear();
            keysDown.Clear();
        }

        internal static void FeedMouse(Vector2 screen, bool pressed)
        {
            mouse = screen;
            if (pressed && !held) down = true;
            if (!pressed && held) up = true;
            held = pressed;
        }

        internal static void FeedTouch(Vector2 screen, TouchPhase? phase)
        {
            touchList.Clear();
            if (phase.HasValue)
            {
                touchList.Add(new Touch { position = screen, phase = phase.Value });
                mouse = screen;
            }
        }

        internal static void FeedKey(KeyCode key) { keysDown.Add(key); }

        internal static void EndFrame()
        {
            down = up = false;
            keysDown.Clear();
            for (int i = 0; i < touchList.Count; i++)
            {
                Touch t = touchList[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    touchList.RemoveAt(i--);
                    continue;
                }
                t.phase = TouchPhase.Stationary;
                touchList[i] = t;
            }
        }

        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// Only button 0 is fed here, so buttons 1 and 2, which Unity also reports, always read
        /// false.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int i) { return touchList[i]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool anyKeyDown { get { return keysDown.Count > 0 || down; } }
        public static void ResetInputAxes()
        {
            down = up = false;
            keysDown.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        /// <summary>
        /// This is fixed at 1/30 and read-only here; Unity's is settable and defaults to 0.02.
        /// </summary>
        public static float fixedDeltaTime { get { return 1f / 30f; } }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            deltaTime = time = 0;
            frameCount = 0;
            timeScale = 1;
        }
        internal static void Advance()
        {
            frameCount++;
            deltaTime = fixedDeltaTime * timeScale;
            time += deltaTime;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain fields with a fixed size here; Unity's Screen.width and height are
        /// read-only and give the real screen size.
        /// </summary>
        public static int width = 768;
        public static int height = 1024;
    }
}

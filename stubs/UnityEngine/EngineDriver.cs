// The engine stand-in's own driving surface (not a Unity API): the scene list, the frame step, the
// input feed and the objects on screen, used by host/ and the tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineDriver
    {
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static bool building;
        internal static int cloning;
        internal static int activeScene = -1;
        static int? pendingScene;

        /// <summary>Raised once a frame after Update and the coroutines, before LateUpdate.</summary>
        public static event Action Tick;
        /// <summary>Raised by Reset: every stand-in with static state clears it.</summary>
        public static event Action Resetting;
        /// <summary>Where printed lines go (sounds, URLs, logs, scene loads, quit).</summary>
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<string> Errors = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static bool DebugBuild;
        /// <summary>Where Resources.Load reads from: Resources beside the program.</summary>
        public static string ResourcesFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void Print(string line) { Output?.Invoke(line); }

        internal static void Exception(Exception e)
        {
            Errors.Add(e.ToString());
            Print("exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        /// <summary>A fresh engine: no objects, scenes, input, time, tweens or prefs.</summary>
        public static void Reset(string prefsPath)
        {
            foreach (GameObject go in all.ToArray())
            {
                // A resource's prefab is an asset: static caches of the scripts (GamePrefs) keep it.
                if (go.prefab && go.keepOnLoad) continue;
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            all.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            Errors.Clear();
            Coroutines.Clear();
            activeScene = -1;
            pendingScene = null;
            QuitRequested = false;
            DebugBuild = false;
            building = false;
            Time.Reset();
            Input.Reset();
            Random.Reset();
            // The screen is reset to a fixed 768 by 1024 pixels, unlike Unity, where Screen.width
            // and Screen.height follow the real window or display.
            Screen.width = 768;
            Screen.height = 1024;
            AudioListener.pause = false;
            AudioListener.volume = 1;
            Resources.Clear();
            PlayerPrefs.Open(prefsPath);
            Physics.Reset();
            Application.ClearLogHandlers();
            Resetting?.Invoke();
        }

        // ----- scenes -----
        public static void AddScene(string name, Action build) { scenes.Add((name, build)); }
        public static int SceneIndex(string name) { return scenes.FindIndex(s => s.name == name); }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded");
                return;
            }
            pendingScene = index;
        }

        /// <summary>Unloads the scene's objects and builds the set-up of that build index at once.</summary>
        public static void LoadScene(int index)
        {
            pendingScene = null;
            foreach (GameObject go in all.Where(g => !g.destroyed && g.transform.parent == null && !g.keepOnLoad).ToArray())
                DestroyNow(go);
            activeScene = index;
            Print("scene " + scenes[index].name);
            building = true;
            try
            {
                scenes[index].build();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in Live().Where(g => g.transform.parent == null)) Awaken(go);
        }

        /// <summary>A prefab for a set-up: it and all under it stay inert until instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.prefab = true;
            return go;
        }
        /// <summary>An asset object kept through scene loads (e.g. a prefab that a resource names).</summary>
        internal static void KeepAsset(GameObject go) { go.keepOnLoad = true; }

        // ----- objects -----
        internal static void Register(GameObject go) { all.Add(go); }
        internal static IEnumerable<GameObject> Live() { return all.Where(g => !g.destroyed && !g.inert).ToArray(); }
        /// <summary>Every live object (not prefabs), active or not.</summary>
        public static IEnumerable<GameObject> Objects { get { return Live(); } }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
        {
            return go.components.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToArray();
        }

        static void Send(MonoBehaviour b, string message)
        {
            Messages.Call(b, message, null);
        }

        /// <summary>Awake (and OnEnable) for the active part of a hierarchy that has not had it.</summary>
        internal static void Awaken(GameObject go)
        {
            if (building || cloning > 0 || go.inert || !go.activeInHierarchy) return;
            foreach (MonoBehaviour b in Behaviours(go))
                AwakenBehaviour(b);
            foreach (Transform child in go.transform.children.ToArray())
                Awaken(child.gameObject);
        }

        static void AwakenBehaviour(MonoBehaviour b)
        {
            if (b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour b && !building && cloning == 0 && !c.gameObject.inert && c.gameObject.activeInHierarchy)
                AwakenBehaviour(b);
        }

        internal static void ActiveChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (before == after || building || cloning > 0 || go.inert) return;
            if (after)
                Activate(go);
            else
                Deactivate(go);
        }
        static void Activate(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (MonoBehaviour b in Behaviours(go))
            {
                if (!b.awoken) AwakenBehaviour(b);
                else if (b.enabled) Send(b, "OnEnable");
            }
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }
        static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour b in Behaviours(go))
            {
                if (b.awoken && b.enabled) Send(b, "OnDisable");
                Coroutines.StopAll(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.awoken && b.gameObject.activeInHierarchy && !building && cloning == 0)
                Send(mb, b.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void QueueDestroy(Object obj, float delay) { destroyQueue.Add((obj, Time.time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                all.Remove(go);
            }
            else if (obj is Transform t)
                DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
                obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.awoken && b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                if (b.awoken) Send(b, "OnDestroy");
                Coroutines.StopAll(b);
            }
            c.destroyed = true;
        }

        // ----- the frame -----
        /// <summary>One frame of 1/30 s: Start, physics, mouse messages, Update, coroutines, tweens,
        /// LateUpdate, OnGUI, then destroys and a requested scene load.</summary>
        public static void Step()
        {
            Time.Advance();
            ForEachBehaviour(b =>
            {
                if (b.started) return;
                b.started = true;
                Send(b, "Start");
            }, false);
            // FixedUpdate runs exactly once each frame here, unlike Unity, which runs it zero, one
            // or several times per frame depending on how much time has passed.
            ForEachBehaviour(b => Send(b, "FixedUpdate"));
            Physics.Simulate(Time.fixedDeltaTime);
            if (Input.GetMouseButtonDown(0)) MouseDownOnCollider();
            ForEachBehaviour(b => Send(b, "Update"));
            Coroutines.Step();
            try
            {
                Tick?.Invoke();
            }
            catch (Exception e)
            {
                Exception(e);
            }
            ForEachBehaviour(b => Send(b, "LateUpdate"));
            // OnGUI is sent once per frame here, unlike Unity, which can call it several times in
            // one frame, once for each GUI event such as layout and repaint.
            ForEachBehaviour(b => Send(b, "OnGUI"));
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToArray())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
            if (pendingScene.HasValue) LoadScene(pendingScene.Value);
        }

        /// <summary>Steps frames for that many seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Time.fixedDeltaTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        static void ForEachBehaviour(Action<MonoBehaviour> action, bool startedOnly = true)
        {
            foreach (GameObject go in Live())
            {
                if (!go.activeInHierarchy) continue;
                foreach (MonoBehaviour b in Behaviours(go))
                    if (b.awoken && b.enabled && !b.destroyed && go.activeInHierarchy && !go.destroyed && (b.started || !startedOnly))
                        action(b);
            }
        }

        static void MouseDownOnCollider()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
            Collider hit = Physics.ColliderAt(p);
            if (hit != null) hit.gameObject.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
        }

        // ----- the input feed -----
        /// <summary>Sets the mouse (screen pixels) for the next frame.</summary>
        public static void SetMouse(Vector2 screen, bool pressed) { Input.FeedMouse(screen, pressed); }
        /// <summary>One finger for the next frame; null lifts it.</summary>
        public static void SetTouch(Vector2 screen, TouchPhase? phase) { Input.FeedTouch(screen, phase); }
        /// <summary>A key pressed in the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.FeedKey(key); }
    }
}

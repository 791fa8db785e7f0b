// Part of the stand-in for the Unity engine: the frame loop that the host drives, Time, Input and Screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> s_colliders = new List<Collider2D>();
        internal static readonly List<Camera> s_cameras = new List<Camera>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<string> s_levels = new List<string>();
        static string s_pendingLevel;
        static bool s_inFrame;
        static bool s_inEndOfFrame;
        static double s_nextFixedTime;

        // Resets the whole engine, as a fresh start of the player would.
        public static void Init(string dataPath, string persistentDataPath, int screenWidth = 1280, int screenHeight = 720)
        {
            foreach (GameObject go in s_objects) MarkDestroyed(go);
            s_objects.Clear();
            s_behaviours.Clear();
            s_colliders.Clear();
            s_cameras.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_levels.Clear();
            s_pendingLevel = null;
            s_inFrame = false;
            s_inEndOfFrame = false;
            s_nextFixedTime = 0.0;

            Physics2D.Reset();
            Resources.Reset();
            LayerMask.Reset();
            Input.Reset();
            Time.Reset();
            Random.Reseed();
            Social.Reset();
            Application.Reset(dataPath, persistentDataPath);
            Screen.Set(screenWidth, screenHeight);
            if (!string.IsNullOrEmpty(persistentDataPath)) Directory.CreateDirectory(persistentDataPath);
        }

        // One frame: Start, fixed steps (FixedUpdate, then 2D physics), Update, coroutines,
        // LateUpdate, end-of-frame coroutines, then destruction and level loading.
        public static void RunFrame(float deltaTime)
        {
            if (deltaTime < 0f) deltaTime = 0f;
            s_inFrame = true;
            try
            {
                Input.BeginFrame();
                Time.BeginFrame(deltaTime);
                RunStarts();
                while (s_nextFixedTime <= Time.GameTime)
                {
                    Time.EnterFixedStep(s_nextFixedTime);
                    Send("FixedUpdate");
                    Physics2D.Step();
                    Time.LeaveFixedStep();
                    s_nextFixedTime += Time.fixedDeltaTime;
                }
                RunStarts();
                Send("Update");
                ResumeCoroutines(false);
                Send("LateUpdate");
                s_inEndOfFrame = true;
                ResumeCoroutines(true);
            }
            finally
            {
                Time.LeaveFixedStep();
                s_inEndOfFrame = false;
                s_inFrame = false;
            }
            while (s_destroyQueue.Count > 0)
            {
                Object[] queued = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object o in queued) DestroyNow(o);
            }
            if (s_pendingLevel != null)
            {
                string level = s_pendingLevel;
                s_pendingLevel = null;
                LoadLevelNow(level);
            }
            Compact();
        }

        public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }

        // The characters are Input.inputString in the next frame only.
        public static void Type(string text) { Input.Type(text); }

        public static void SetPointer(Vector2 screenPos) { Input.mousePosition = new Vector3(screenPos.x, screenPos.y, 0f); }

        // The player is being closed: OnApplicationQuit, then every object is destroyed
        // (OnDisable, OnDestroy).
        public static void Quit()
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (!b.m_destroyed && b.m_awoken && b.m_gameObject.activeInHierarchy) Messages.Call(b, "OnApplicationQuit", null);
            }
            foreach (GameObject root in Roots) DestroyNow(root);
            Compact();
        }

        // The scene's root game objects, oldest first.
        public static IList<GameObject> Roots
        {
            get
            {
                List<GameObject> roots = new List<GameObject>();
                foreach (GameObject go in s_objects)
                {
                    if (!go.m_destroyed && (object)go.transform.m_parent == null) roots.Add(go);
                }
                return roots;
            }
        }

        internal static void Register(GameObject go) { s_objects.Add(go); }

        internal static void RegisterComponent(Component c)
        {
            if (c is MonoBehaviour) s_behaviours.Add((MonoBehaviour)c);
            else if (c is Collider2D) s_colliders.Add((Collider2D)c);
            else if (c is Camera) s_cameras.Add((Camera)c);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (b.m_started || !b.m_awoken || b.m_destroyed || !b.m_enabled || !b.m_gameObject.activeInHierarchy) continue;
                b.m_started = true;
                Messages.Call(b, "Start", null);
            }
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (b.m_destroyed || !b.m_started || !b.m_enabled || !b.m_gameObject.activeInHierarchy) continue;
                Messages.Call(b, message, null);
            }
        }

        static void Compact()
        {
            s_objects.RemoveAll(o => o.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_colliders.RemoveAll(c => c.m_destroyed);
            s_cameras.RemoveAll(c => c.m_destroyed);
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // ---- destruction ----

        internal static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.m_destroyed) return;
            if (obj.m_isAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (s_inFrame)
            {
                if (!s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj);
                return;
            }
            DestroyNow(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if ((object)go != null)
            {
                if (go.activeInHierarchy) go.DeactivateTree();
                SendOnDestroy(go);
                MarkDestroyed(go);
                Transform t = go.transform;
                if ((object)t.m_parent != null) t.m_parent.m_children.Remove(t);
            }
            else if ((object)c != null)
            {
                Behaviour b = c as Behaviour;
                if ((object)b != null) b.Deactivate();
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null)
                {
                    if (mb.m_awoken) Messages.Call(mb, "OnDestroy", null);
                    StopCoroutines(mb);
                }
                c.m_destroyed = true;
                c.m_gameObject.m_components.Remove(c);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        static void SendOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.m_destroyed) continue;
                if (mb.m_awoken) Messages.Call(mb, "OnDestroy", null);
                StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.m_children.ToArray()) SendOnDestroy(child.m_gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            foreach (Component c in go.m_components) c.m_destroyed = true;
            foreach (Transform child in go.transform.m_children) MarkDestroyed(child.m_gameObject);
        }

        // ---- levels ----

        internal static void RequestLevel(string name)
        {
            if (s_inFrame) s_pendingLevel = name;
            else LoadLevelNow(name);
        }

        // Levels are numbered in the order they are first loaded, from 1; the host's scene is 0.
        static void LoadLevelNow(string name)
        {
            foreach (GameObject root in Roots)
            {
                if (!root.m_keepOnLoad) DestroyNow(root);
            }
            int index = s_levels.IndexOf(name);
            if (index < 0)
            {
                s_levels.Add(name);
                index = s_levels.Count - 1;
            }
            Application.loadedLevelName = name;
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (!b.m_destroyed && b.m_awoken && b.m_gameObject.activeInHierarchy)
                    Messages.Call(b, "OnLevelWasLoaded", new object[] { index + 1 });
            }
            Compact();
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine was given a null routine.");
                return null;
            }
            if (owner.m_destroyed || !owner.m_gameObject.m_inScene || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_owner = owner;
            c.m_routine = routine;
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_coroutines)
            {
                if ((object)c.m_owner == owner) c.m_done = true;
            }
        }

        // Runs the routine up to its next yield and records what it waits for.
        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.m_done) return;
            if (!more)
            {
                c.m_done = true;
                return;
            }
            object y = c.m_routine.Current;
            int frame = Time.frameCount;
            if (y is WaitForSeconds)
            {
                c.m_wait = Coroutine.Wait.Seconds;
                c.m_resumeTime = Time.GameTime + ((WaitForSeconds)y).m_seconds;
                c.m_resumeFrame = frame + 1;
            }
            else if (y is WaitForEndOfFrame)
            {
                c.m_wait = Coroutine.Wait.EndOfFrame;
                c.m_resumeFrame = (s_inFrame && !s_inEndOfFrame) ? frame : frame + 1;
            }
            else
            {
                c.m_wait = Coroutine.Wait.NextFrame;
                c.m_resumeFrame = frame + 1;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            int frame = Time.frameCount;
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done) continue;
                MonoBehaviour owner = c.m_owner;
                if (owner.m_destroyed || !owner.m_gameObject.activeInHierarchy)
                {
                    c.m_done = true;
                    continue;
                }
                bool ready;
                switch (c.m_wait)
                {
                    case Coroutine.Wait.EndOfFrame:
                        ready = endOfFrame && frame >= c.m_resumeFrame;
                        break;
                    case Coroutine.Wait.Seconds:
                        ready = !endOfFrame && frame >= c.m_resumeFrame && Time.GameTime >= c.m_resumeTime;
                        break;
                    default:
                        ready = !endOfFrame && frame >= c.m_resumeFrame;
                        break;
                }
                if (ready) Step(c);
            }
        }
    }

    public static class Time
    {
        static double s_time;
        static double s_unscaledTime;
        static double s_fixedTime;
        static float s_deltaTime;
        static float s_timeScale = 1f;
        static float s_fixedDeltaTime = 0.02f;
        static bool s_inFixedStep;
        static int s_frameCount;

        // Game time; inside FixedUpdate it is the time of the fixed step.
        public static float time { get { return (float)(s_inFixedStep ? s_fixedTime : s_time); } }
        public static float deltaTime { get { return s_inFixedStep ? s_fixedDeltaTime : s_deltaTime; } }
        public static float unscaledTime { get { return (float)s_unscaledTime; } }
        public static int frameCount { get { return s_frameCount; } }

        public static float timeScale
        {
            get { return s_timeScale; }
            set
            {
                if (value < 0f || float.IsNaN(value))
                {
                    Debug.LogError("Time.timeScale is out of range. The value must be 0 or more.");
                    return;
                }
                s_timeScale = value;
            }
        }

        /// <summary>
        /// Read-only in this stub, so the fixed step is always 0.02 seconds; in Unity, scripts may
        /// set Time.fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get { return s_fixedDeltaTime; } }

        internal static double GameTime { get { return s_time; } }
        internal static double UnscaledTimeExact { get { return s_unscaledTime; } }

        internal static void Reset()
        {
            s_time = 0.0;
            s_unscaledTime = 0.0;
            s_fixedTime = 0.0;
            s_deltaTime = 0f;
            s_timeScale = 1f;
            s_fixedDeltaTime = 0.02f;
            s_inFixedStep = false;
            s_frameCount = 0;
        }

        internal static void BeginFrame(float dt)
        {
            s_frameCount++;
            s_unscaledTime += dt;
            // Unity caps a frame's deltaTime at Time.maximumDeltaTime, which bounds the fixed
            // steps run per frame; this stub uses the host's dt uncapped, so one long frame runs
            // every fixed step it spans.
            s_deltaTime = dt * s_timeScale;
            s_time += s_deltaTime;
        }

        internal static void EnterFixedStep(double fixedTime)
        {
            s_inFixedStep = true;
            s_fixedTime = fixedTime;
        }

        internal static void LeaveFixedStep()
        {
            s_inFixedStep = false;
        }
    }

    /// <summary>
    /// Only these keys exist in this stub; Unity's KeyCode has many more, and gives these ones the
    /// same numbers.
    /// </summary>
    public enum KeyCode
    {
        Space = 32,
        J = 106,
        F1 = 282, F2, F3
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_pendingDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        // The characters typed this frame, '\b' for a backspace.
        public static string inputString { get; private set; } = string.Empty;
        static string s_pendingString = string.Empty;

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }

        // True only in the first frame after the key went down.
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && s_held.Add(key)) s_pendingDown.Add(key);
            else if (!down) s_held.Remove(key);
        }

        internal static void Type(string text) { s_pendingString += text; }

        internal static void BeginFrame()
        {
            s_down.Clear();
            s_down.UnionWith(s_pendingDown);
            s_pendingDown.Clear();
            inputString = s_pendingString;
            s_pendingString = string.Empty;
        }

        internal static void Reset()
        {
            s_held.Clear();
            s_pendingDown.Clear();
            s_down.Clear();
            inputString = s_pendingString = string.Empty;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        internal static void Set(int w, int h)
        {
            width = w;
            height = h;
        }
    }
}

// Stand-in for the Unity player loop, run by a test or the example in place of the engine: it
// sends the script messages (Awake, OnEnable, Start, Update, FixedUpdate, OnGUI, OnMouseDown …),
// runs coroutines and Invokes on simulated time, destroys objects at the end of the frame and
// loads scenes. The public members are the host calls a test or the example uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Engine
{
    public static class Host
    {
        /// <summary>Length of one frame; the fixed step (0.02 s) comes once a frame.</summary>
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<UnityEngine.Object> pendingDestroy = new List<UnityEngine.Object>();
        internal static string activeScene = "";
        internal static string pendingScene;
        internal static int frame, layoutDepth;
        static float fixedAccumulator;
        static GameObject mouseTarget;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Errors and exceptions logged while the game ran.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Clears every object, the clock, input, scenes, saved prefs in memory and the logs.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            objects.Clear();
            pendingDestroy.Clear();
            pendingScene = null;
            activeScene = "";
            SceneManager.Clear();
            frame = 0;
            fixedAccumulator = 0;
            mouseTarget = null;
            Time.Reset();
            Input.Reset();
            Errors.Clear();
            Debug.Logs.Clear();
            AudioSource.Log.Clear();
            Application.Reset();
            PlayerPrefs.Reset();
            Screen.width = 1920;
            Screen.height = 1080;
            UnityEngine.Random.rng = new System.Random(1);
            Firebase.Analytics.FirebaseAnalytics.Events.Clear();
            GleyNotifications.Scheduled.Clear();
        }

        /// <summary>Lays out a scene's objects: Awake and OnEnable wait until all are made and wired,
        /// as when Unity loads a scene.</summary>
        public static void Layout(string sceneName, Action build)
        {
            activeScene = sceneName;
            Layout(build);
        }
        public static void Layout(Action build)
        {
            layoutDepth++;
            try { build(); }
            finally { layoutDepth--; }
            if (layoutDepth == 0) AwakeAll();
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            frame++;
            Time.Advance(FrameTime);
            UnityEngine.Networking.UnityWebRequest.Settle();
            Input.BeginFrame();
            foreach (MonoBehaviour b in Behaviours())
                if (b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                ParticleSystem.Simulate();
                Time.inFixedStep = false;
            }
            MouseEvents();
            CallAll("Update");
            RunCoroutines(false);
            RunInvokes();
            CallAll("OnGUI");
            RunCoroutines(true);
            foreach (var o in pendingDestroy.ToList())
                if (o.destroyAt <= Time.time + 1e-5f)
                {
                    pendingDestroy.Remove(o);
                    DestroyNow(o);
                }
            if (pendingScene != null) LoadPendingScene();
        }

        /// <summary>Runs frames for the given seconds of frame time (also while timeScale is 0).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Runs frames until the condition holds; false if it did not within the time.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f)
        {
            for (float t = 0; t < maxSeconds; t += FrameTime)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// <summary>Touch (finger 0, which also drives the mouse) goes down at a screen point.</summary>
        public static void Press(Vector2 screen) => Input.Queue(TouchPhase.Began, screen);
        public static void Move(Vector2 screen) => Input.Queue(TouchPhase.Moved, screen);
        public static void Release() => Input.Queue(TouchPhase.Ended, Input.touch.position);

        /// <summary>Press and release at a screen point, a frame each.</summary>
        public static void Tap(Vector2 screen)
        {
            Press(screen);
            Step();
            Release();
            Step();
        }

        /// <summary>Drags a finger between two world points in a few moves, a frame each.</summary>
        public static void Drag(Vector3 fromWorld, Vector3 toWorld, int moves = 5)
        {
            Press(ToScreen(fromWorld));
            Step();
            for (int i = 1; i <= moves; i++)
            {
                Move(ToScreen(Vector3.Lerp(fromWorld, toWorld, i / (float)moves)));
                Step();
            }
            Release();
            Step();
        }

        public static Vector2 ToScreen(Vector3 world) => Camera.main.WorldToScreenPoint(world);
        public static void TapWorld(Vector3 world) => Tap(ToScreen(world));

        /// <summary>A finger's click on a Button: nothing happens while it is hidden or not interactable.</summary>
        public static void Click(Button button) => button.OnPointerClick(new PointerEventData(null));

        /// <summary>A finger's press on the next immediate-mode GUI button drawn in the coming frame;
        /// false when that frame draws none.</summary>
        public static bool ClickGUI()
        {
            GUILayout.press = true;
            Step();
            bool pressed = !GUILayout.press;
            GUILayout.press = false;
            return pressed;
        }

        /// <summary>Sends OnApplicationFocus to every active script, as when the player leaves and
        /// comes back to the app.</summary>
        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.gameObject.activeInHierarchy) Send(b, "OnApplicationFocus", focus);
        }

        /// <summary>Ends the run as the player does on quit: PlayerPrefs are written to disk.</summary>
        public static void Quit() => PlayerPrefs.Save();

        // ---- internals ------------------------------------------------------------------------

        internal static List<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList();

        static void CallAll(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, message);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
                // Any message whose method returns IEnumerator starts a coroutine here, Update and
                // FixedUpdate included. Unity accepts this only for some messages, such as Start,
                // and logs a script error for messages such as Update.
                if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e.ToString());
            Console.Error.WriteLine(e);
        }

        internal static void Added(Component c)
        {
            if (c is Behaviour b && layoutDepth == 0 && c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        static void AwakeAll()
        {
            foreach (GameObject go in objects.ToList())
                if (go.activeInHierarchy)
                    foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
                        if (!b.awoken) Wake(b);
        }

        static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject g in Tree(go).ToList())
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                {
                    if (nowActive)
                    {
                        if (g.activeInHierarchy && layoutDepth == 0 && (!b.awoken || b.enabled)) Wake(b);
                    }
                    else if (g.activeSelf || g == go)
                    {
                        if (b.awoken && b.enabled) Send(b, "OnDisable");
                        if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                    }
                }
        }

        internal static void MakeRect(GameObject go)
        {
            Transform old = go.transform;
            var rect = new RectTransform
            {
                gameObject = go, parentField = old.parentField, localPos = old.localPos, localRot = old.localRot, localScl = old.localScl
            };
            rect.children.AddRange(old.children);
            foreach (Transform c in old.children) c.parentField = rect;
            if (old.parentField != null) old.parentField.children[old.parentField.children.IndexOf(old)] = rect;
            go.components[go.components.IndexOf(old)] = rect;
            go.transform = rect;
        }

        internal static void DestroyNow(UnityEngine.Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
                go.transform.parentField?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
                if (mouseTarget == go) mouseTarget = null;
            }
            else if (o is Component c) DestroyComponent(c, c.gameObject.activeInHierarchy);
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is Behaviour b && b.awoken)
            {
                if (active && b.enabled) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            c.destroyed = true;
            // A Transform handed to Object.Destroy is marked destroyed here but stays in the
            // component list, so its GameObject's transform then compares equal to null. Unity
            // refuses to destroy a Transform, logs an error and leaves it working.
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToList())
                if (go.transform.parentField == null && !go.dontDestroy) DestroyNow(go);
            activeScene = name;
            Layout(() => SceneManager.RaiseLoaded(name));
        }

        static void MouseEvents()
        {
            if (Camera.main == null) return;
            Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (Input.GetMouseButtonDown(0))
            {
                // Only a 2D collider lying under the exact pointer point counts as a hit in this
                // stub. Unity sends the OnMouse messages for both 3D and 2D colliders it finds
                // with a ray from the camera.
                Collider2D hit = Physics2D.OverlapPoint(world);
                mouseTarget = hit?.gameObject;
                if (mouseTarget != null) SendToScripts(mouseTarget, "OnMouseDown");
            }
            else if (Input.GetMouseButtonUp(0) && mouseTarget != null)
            {
                SendToScripts(mouseTarget, "OnMouseUp");
                mouseTarget = null;
            }
            else if (Input.GetMouseButton(0) && mouseTarget != null) SendToScripts(mouseTarget, "OnMouseDrag");
        }

        internal static void SendToScripts(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                if (b.enabled && !b.destroyed && go.activeInHierarchy) Send(b, message, args);
        }

        internal static void Advance(UnityEngine.Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    co.owner.coroutines.Remove(co);
                    return;
                }
                IEnumerator e = co.stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex)
                {
                    LogException(ex);
                    co.done = true;
                    co.owner.coroutines.Remove(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested && !(y is UnityEngine.Coroutine))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = y;
                co.yieldFrame = frame;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(UnityEngine.Coroutine co, bool endOfFrame)
        {
            object y = co.waitingOn;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || frame <= co.yieldFrame) return false;
            switch (y)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt - 1e-5f;
                case UnityEngine.Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour b in Behaviours())
                foreach (UnityEngine.Coroutine co in b.coroutines.ToList())
                    if (!co.done && !b.destroyed && b.gameObject.activeInHierarchy && Ready(co, endOfFrame)) Advance(co);
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.gameObject.activeInHierarchy) continue;
                for (int i = 0; i < b.invokes.Count; i++)
                {
                    var (method, at, repeat) = b.invokes[i];
                    if (Time.time + 1e-5f < at) continue;
                    if (repeat > 0) b.invokes[i] = (method, at + repeat, repeat);
                    else b.invokes.RemoveAt(i--);
                    Send(b, method);
                    if (b.invokes.Count == 0) break;
                }
            }
        }
    }
}

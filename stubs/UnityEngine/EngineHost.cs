// Stand-in for the Unity player loop: the host's side of the engine. The player and the tests
// build scenes, then run frames; each frame advances the clock by 1 / Application.targetFrameRate
// and sends Start, Update, coroutine steps, Invokes and tweens as Unity does. An exception in any
// of them is caught and logged, and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static int pendingTouches;
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static string pendingScene;

        /// <summary>While true (a scene being built), objects are made without Awake or OnEnable.</summary>
        public static bool Deferred;
        /// <summary>Builds the named scene when SceneManager.LoadScene asks for it.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Every line Debug wrote, and the errors among them.</summary>
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        /// <summary>When true, Debug lines are kept but not printed.</summary>
        public static bool Quiet;

        /// <summary>A setting of the stand-ins: the environment variable, else the fallback.</summary>
        public static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public static float FrameTime
        {
            // A targetFrameRate of zero or below counts as 60 here, so FrameTime is 1/60 s; in
            // Unity -1 means the platform's default rate, and the step between frames is measured,
            // not fixed.
            get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60); }
        }

        public static IEnumerable<GameObject> Roots { get { return roots.ToList(); } }

        /// <summary>The components an object holds (GetComponent would add a missing stand-in one).</summary>
        public static IEnumerable<Component> Components(GameObject go)
        {
            return go.components.ToList();
        }

        /// <summary>Starts building a scene: objects made until EndScene do not wake.</summary>
        public static void BeginScene()
        {
            Deferred = true;
        }

        /// <summary>Wakes every active script of the scene, lowest order first (a script execution order).</summary>
        public static void EndScene(Func<MonoBehaviour, int> order)
        {
            Deferred = false;
            var waking = behaviours.Where(b => !b.awoken && b.gameObject.activeInHierarchy)
                .OrderBy(b => order == null ? 0 : order(b)).ToList();
            foreach (var b in waking)
                if (!b.awoken && b.gameObject.activeInHierarchy) Wake(b);
        }

        /// <summary>Touches on the play area in the next frame (one Began touch each).</summary>
        public static void Touch(int count = 1)
        {
            pendingTouches += count;
        }

        public static void Key(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            // The clock moves by exactly FrameTime each frame, whatever wall-clock time passes,
            // unlike Unity, where deltaTime is measured; at the default 60 a frame is about 0.0167
            // s.
            Time.Advance(FrameTime);
            touches.Clear();
            for (int i = 0; i < pendingTouches; i++)
                touches.Add(new Touch { fingerId = i, phase = TouchPhase.Began, position = new Vector2(640, 360) });
            pendingTouches = 0;
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();

            foreach (var b in behaviours.ToList())
            {
                if (b.started || !b.live || !b.isActiveAndEnabled) continue;
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in behaviours.ToList())
                if (b.started && b.live && b.isActiveAndEnabled) Send(b, "Update");

            // A coroutine resumes in the frame after the one it yielded in, at the earliest.
            Step(c => c.frame < Time.frameCount && (c.waitFrame || (c.resumeAt >= 0 && Time.now + 1e-6 >= c.resumeAt)
                      || (c.waitFor != null && c.waitFor.done) || (c.custom != null && !c.custom.keepWaiting)));
            foreach (var call in invokes.Where(i => Time.now + 1e-6 >= i.due).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(call);
                if (!call.owner.destroyed) Call(call.owner, call.method);
            }
            DG.Tweening.DOTween.Tick(FrameTime);
            Step(c => c.endOfFrame);

            foreach (var obj in toDestroy.ToList()) Object.DestroyImmediate(obj);
            toDestroy.Clear();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                Clear();
                SceneBuilder?.Invoke(scene);
            }
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        public static void Focus(bool focused)
        {
            Broadcast("OnApplicationFocus", focused);
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        /// <summary>Removes every object, coroutine, Invoke and tween, sets the clock back and restarts the
        /// plugins' shared objects, as a new start of the app does.</summary>
        public static void Reset()
        {
            Clear();
            Time.Reset();
            PlayerPrefs.Reload();
            I2.Loc.LocalizationManager.Restart();
            Social.Restart();
            Vungle.Restart();
            GoogleMobileAds.Api.RewardBasedVideoAd.Restart();
            Logs.Clear();
            Errors.Clear();
            pendingTouches = 0;
            pendingKeys.Clear();
            pendingScene = null;
            Deferred = false;
        }

        static void Clear()
        {
            foreach (var go in roots.ToList()) go.DestroyNow();
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            DG.Tweening.DOTween.Clear();
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        internal static void DestroyLater(Object obj)
        {
            toDestroy.Add(obj);
        }

        static void Broadcast(string message, object arg)
        {
            foreach (var b in behaviours.ToList())
                if (b.awoken && b.gameObject.activeInHierarchy) Send(b, message, arg);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }

        internal static void Retire(Behaviour b)
        {
            if (!(b is MonoBehaviour mb)) return;
            behaviours.Remove(mb);
            StopCoroutines(mb, null);
            invokes.RemoveAll(i => i.owner == mb);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.live && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(MonoBehaviour b)
        {
            b.live = true;
            Send(b, "OnEnable");
        }

        internal static void Disable(MonoBehaviour b)
        {
            if (!b.live) return;
            b.live = false;
            Send(b, "OnDisable");
        }

        internal static void ActivityChanged(GameObject go, bool before)
        {
            if (Deferred || before == go.activeInHierarchy) return;
            if (before) Deactivate(go);
            else Activate(go);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour b && !b.destroyed) Wake(b);
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        // Deactivating stops the object's coroutines, as in Unity.
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour b)
                {
                    Disable(b);
                    StopCoroutines(b, null);
                }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static void Send(Behaviour b, string message, object arg = null)
        {
            var method = FindMethod(b.GetType(), message);
            if (method == null) return;
            Run(() => method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        static void Call(MonoBehaviour b, string name)
        {
            var method = FindMethod(b.GetType(), name);
            if (method == null) Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + name + " couldn't be called.");
            else Run(() => method.Invoke(b, null));
        }

        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, name = name };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var c in coroutines)
                if (c.owner == owner && (name == null || c.name == name)) c.done = true;
        }

        static void Step(Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.ToList())
                if (!c.done && ready(c)) Advance(c);
            coroutines.RemoveAll(c => c.done);
        }

        // Runs the coroutine to its next yield and notes what it waits for.
        static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            c.waitFrame = c.endOfFrame = false;
            c.resumeAt = -1;
            c.waitFor = null;
            c.custom = null;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved = false;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                // WaitForSecondsRealtime waits on the same simulated clock as WaitForSeconds here,
                // whereas Unity times it by the real clock.
                if (y is WaitForSeconds w) c.resumeAt = Time.now + w.seconds;
                else if (y is WaitForSecondsRealtime wr) c.resumeAt = Time.now + wr.seconds;
                else if (y is WaitForEndOfFrame) c.endOfFrame = true;
                else if (y is Coroutine other) c.waitFor = other;
                else if (y is CustomYieldInstruction custom)
                {
                    if (!custom.keepWaiting) continue;
                    c.custom = custom;
                }
                else if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                else c.waitFrame = true;
                return;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, waitFrame, endOfFrame;
        internal int frame;
        internal double resumeAt = -1;
        internal Coroutine waitFor;
        internal CustomYieldInstruction custom;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
}

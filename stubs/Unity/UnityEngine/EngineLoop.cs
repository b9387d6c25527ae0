// Stand-in for the Unity player loop (Unity engine): the frame loop the host drives, and the dispatch of
// MonoBehaviour messages (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Stand-in only: the player loop that the host drives.</summary>
    public static class EngineLoop
    {
        /// <summary>Raised first in each frame.</summary>
        public static event Action BeforeFrame;

        internal static bool InFrame;

        public static IEnumerable<GameObject> Roots
        {
            get { return Lifecycle.Roots.ToArray(); }
        }

        /// <summary>One frame: time, BeforeFrame, Start/Update, coroutines, LateUpdate, triggers, tweens, OnGUI,
        /// end-of-frame coroutines, then a scene load asked for during the frame.</summary>
        public static void RunFrame()
        {
            InFrame = true;
            try
            {
                Time.Advance();
                Input.BeginFrame();
                BeforeFrame?.Invoke();
                RunNextFrameActions();
                var all = Lifecycle.Behaviours();
                foreach (var mb in all)
                {
                    if (mb.EnabledCalled && !mb.Started && !mb.Destroyed)
                    {
                        mb.Started = true;
                        Lifecycle.Send(mb, Msg.Start);
                    }
                }
                foreach (var mb in all)
                {
                    if (mb.EnabledCalled && mb.Started && !mb.Destroyed)
                    {
                        Lifecycle.Send(mb, Msg.Update);
                    }
                }
                Coroutines.Step(false);
                foreach (var mb in Lifecycle.Behaviours())
                {
                    if (mb.EnabledCalled && mb.Started && !mb.Destroyed)
                    {
                        Lifecycle.Send(mb, Msg.LateUpdate);
                    }
                }
                // Trigger messages go out here, after LateUpdate; in Unity they come from the
                // physics step, which runs before Update in the frame.
                Physics2D.StepTriggers();
                StepTweens();
                // OnGUI runs once per frame here; Unity calls it at least twice per frame (a
                // Layout and a Repaint event), plus once for each input event.
                GUI.BeginPass();
                foreach (var mb in Lifecycle.Behaviours())
                {
                    if (mb.EnabledCalled && !mb.Destroyed)
                    {
                        Lifecycle.Send(mb, Msg.OnGUI);
                    }
                }
                GUI.EndPass();
                Coroutines.Step(true);
                Input.EndFrame();
            }
            finally
            {
                InFrame = false;
            }
            SceneManager.LoadPending();
        }

        /// <summary>Frames until that much simulated time (at the unscaled frame length) has passed.</summary>
        public static void RunSeconds(float seconds)
        {
            var frames = (int)Math.Ceiling(seconds / Time.FrameLength - 1e-4);
            for (var i = 0; i < frames; i++)
            {
                RunFrame();
            }
        }

        /// <summary>For tests: forgets all objects (no messages), coroutines, tweens, pending input and scene load, puts time back
        /// to 0 and reseeds Random. Scene builders, KeepNull fields and event subscribers stay.</summary>
        public static void Reset()
        {
            foreach (var c in Lifecycle.AllComponents)
            {
                c.Destroyed = true;
                c.gameObject.Destroyed = true;
            }
            Lifecycle.AllComponents.Clear();
            Lifecycle.Roots.Clear();
            Lifecycle.PendingFill.Clear();
            Lifecycle.Building = 0;
            Coroutines.Clear();
            NextFrameActions.Clear();
            Tweens.Clear();
            Physics2D.Clear();
            Input.Clear();
            GUI.Clear();
            SceneManager.Clear();
            Time.Reset();
            Random.InitState(0);
        }

        private static readonly List<TweenBase> Tweens = new List<TweenBase>();

        /// <summary>Stand-in only: the tween runs from this frame's tween step on.</summary>
        internal static T AddTween<T>(T tween) where T : TweenBase
        {
            Tweens.Add(tween);
            return tween;
        }

        /// <summary>Stand-in only: stops the matching tweens without completing them; returns how many were dropped.</summary>
        internal static int StopTweens(Predicate<TweenBase> match)
        {
            foreach (var tween in Tweens)
            {
                if (match(tween)) tween.Stopped = true;
            }
            return Tweens.RemoveAll(t => t.Stopped);
        }

        private static void StepTweens()
        {
            foreach (var tween in Tweens.ToArray())
            {
                if (tween.Stopped) continue;
                if (!ReferenceEquals(tween.Owner, null) && tween.Owner == null)
                {
                    tween.Stopped = true;
                    continue;
                }
                try
                {
                    if (!tween.Step(Time.deltaTime)) continue;
                    tween.Stopped = true;
                    Tweens.Remove(tween);
                    if (tween.Completed != null) tween.Completed();
                }
                catch (Exception e)
                {
                    tween.Stopped = true;
                    Debug.LogException(e);
                }
            }
            Tweens.RemoveAll(t => t.Stopped);
        }

        private static readonly List<Action> NextFrameActions = new List<Action>();

        /// <summary>Stand-in only: runs the action at the start of the next frame (a plugin's native callback).</summary>
        public static void NextFrame(Action action)
        {
            NextFrameActions.Add(action);
        }

        private static void RunNextFrameActions()
        {
            var due = NextFrameActions.ToArray();
            NextFrameActions.Clear();
            foreach (var action in due)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>Stand-in only: calls the named method (public or not) with one string argument on the
        /// MonoBehaviours of the object, as UnitySendMessage does.</summary>
        public static void SendMessage(GameObject target, string method, string arg)
        {
            foreach (var mb in target.Components.OfType<MonoBehaviour>().ToArray())
            {
                for (var type = mb.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    var m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(string) }, null);
                    if (m == null)
                    {
                        continue;
                    }
                    try
                    {
                        m.Invoke(mb, new object[] { arg });
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                    break;
                }
            }
        }

        /// <summary>Stand-in only: the inspector fill leaves this field of this type null (for fields that hold run-time state).</summary>
        public static void KeepNull(Type type, string fieldName)
        {
            Lifecycle.SkipFill.Add(type.FullName + "." + fieldName);
        }
    }

    /// <summary>Stand-in only: a tween of the tween libraries (DOTween, LeanTween), which the frame loop advances
    /// after LateUpdate and the triggers.</summary>
    public abstract class TweenBase
    {
        /// <summary>Once this object is destroyed the tween stops without completing (null: nothing stops it).</summary>
        internal Object Owner;
        internal bool Stopped;
        internal Action Completed;

        /// <summary>Advances by dt; returns true when the tween has ended.</summary>
        internal abstract bool Step(float dt);

        /// <summary>The back-out ease both libraries offer: past 1, then back to it.</summary>
        internal static float OutBack(float t)
        {
            const float s = 1.70158f;
            t -= 1f;
            return t * t * ((s + 1f) * t + s) + 1f;
        }
    }

    internal enum Msg
    {
        Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnTriggerEnter2D, OnTriggerExit2D, Count
    }

    internal static class Lifecycle
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<Component> AllComponents = new List<Component>();
        internal static readonly List<Component> PendingFill = new List<Component>();
        internal static readonly HashSet<string> SkipFill = new HashSet<string>();
        internal static int Building;
        private static int _order;
        private static readonly Dictionary<Type, MethodInfo[]> Methods = new Dictionary<Type, MethodInfo[]>();

        internal static void Register(Component c)
        {
            c.Order = ++_order;
            AllComponents.Add(c);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.IsPrefab && !Roots.Contains(go))
            {
                Roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            Roots.Remove(go);
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var c in AllComponents)
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.EnabledCalled)
                {
                    list.Add(mb);
                }
            }
            return list;
        }

        /// <summary>A component was added by AddComponent: fill its inspector fields (deferred while a scene
        /// builder runs), then Awake/OnEnable if its object is active.</summary>
        internal static void Added(Component c)
        {
            Register(c);
            c.FillChain = Inspector.TakeChain(c);
            if (Building > 0)
            {
                PendingFill.Add(c);
                return;
            }
            Inspector.Fill(c);
            if (c.gameObject.activeInHierarchy)
            {
                Wake(c);
            }
        }

        /// <summary>Runs a scene builder: fills after it returns, in creation order, then Awake/OnEnable through the scene.</summary>
        internal static void Build(Action build)
        {
            Building++;
            try
            {
                build();
                if (Building == 1)
                {
                    FlushFill();
                }
            }
            finally
            {
                Building--;
            }
            if (Building > 0)
            {
                return;
            }
            foreach (var root in Roots.ToArray())
            {
                Activate(root);
            }
        }

        internal static void FlushFill()
        {
            for (var i = 0; i < PendingFill.Count; i++)
            {
                Inspector.Fill(PendingFill[i]);
            }
            PendingFill.Clear();
        }

        private static void Wake(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.Destroyed || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!mb.Awoken)
            {
                mb.Awoken = true;
                Send(mb, Msg.Awake);
            }
            if (mb.enabled && !mb.EnabledCalled && mb.gameObject.activeInHierarchy && !mb.Destroyed)
            {
                mb.EnabledCalled = true;
                Send(mb, Msg.OnEnable);
            }
        }

        private static void Sleep(Component c, bool stopCoroutines)
        {
            var mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            if (stopCoroutines)
            {
                Coroutines.StopAll(mb);
            }
            if (mb.EnabledCalled)
            {
                mb.EnabledCalled = false;
                Send(mb, Msg.OnDisable);
            }
        }

        /// <summary>Awake/OnEnable on every component of an object that is active in the hierarchy, parents first.</summary>
        internal static void Activate(GameObject go)
        {
            if (Building > 0 || go.Destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var c in go.Components.ToArray())
            {
                Wake(c);
            }
            foreach (var child in go.transform.Children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.Components.ToArray())
            {
                Sleep(c, true);
            }
            foreach (var child in go.transform.Children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        /// <summary>Applies a change of activeSelf or parent, then sends OnEnable/OnDisable where activeInHierarchy changed.</summary>
        internal static void ChangeHierarchy(GameObject go, Action change)
        {
            var was = go.activeInHierarchy;
            change();
            var now = go.activeInHierarchy;
            if (Building > 0 || was == now)
            {
                return;
            }
            if (now)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (Building > 0 || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (b.enabled)
            {
                Wake(b);
            }
            else
            {
                Sleep(b, false);
            }
        }

        /// <summary>
        /// Teardown, OnDisable and OnDestroy included, happens during this call; Unity's
        /// Object.Destroy waits until after the current Update loop, and only DestroyImmediate acts
        /// at once.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            var go = obj as GameObject;
            if (go != null)
            {
                DestroyTree(go);
                go.transform.DetachRaw();
                Roots.Remove(go);
                return;
            }
            var c = obj as Component;
            // A Transform is left in place here without a message; Unity logs an error when asked
            // to destroy a Transform component.
            if (c is Transform)
            {
                return;
            }
            if (c != null)
            {
                DestroyComponent(c);
                c.gameObject.Components.Remove(c);
                return;
            }
            obj.Destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (var c in go.Components.ToArray())
            {
                DestroyComponent(c);
            }
            go.Destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            Sleep(c, true);
            var mb = c as MonoBehaviour;
            if (mb != null && mb.Awoken)
            {
                Send(mb, Msg.OnDestroy);
            }
            c.Destroyed = true;
            AllComponents.Remove(c);
        }

        internal static MethodInfo Method(Type type, Msg msg)
        {
            MethodInfo[] found;
            if (!Methods.TryGetValue(type, out found))
            {
                found = new MethodInfo[(int)Msg.Count];
                for (var i = 0; i < found.Length; i++)
                {
                    var name = ((Msg)i).ToString();
                    var args = i >= (int)Msg.OnTriggerEnter2D ? new[] { typeof(Collider2D) } : Type.EmptyTypes;
                    for (var t = type; t != null && t != typeof(MonoBehaviour) && found[i] == null; t = t.BaseType)
                    {
                        found[i] = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                    }
                }
                Methods[type] = found;
            }
            return found[(int)msg];
        }

        internal static void Send(MonoBehaviour mb, Msg msg, object arg = null)
        {
            var m = Method(mb.GetType(), msg);
            if (m == null)
            {
                return;
            }
            try
            {
                var result = m.Invoke(mb, arg == null ? null : new[] { arg });
                var routine = result as IEnumerator;
                if (routine != null && msg == Msg.Start)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}

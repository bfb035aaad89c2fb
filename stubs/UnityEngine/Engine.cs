// Stand-in for Unity's engine loop (the engine itself can't be had here): the life cycle of the
// scripts, coroutines, Invoke, SendMessage and scene loading, plus the hooks the player needs to play
// Unity's part (register scenes and prefabs, run frames, reset the world).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double waitUntil;
        internal bool done;
    }

    public static class Engine
    {
        private const double EPSILON = 1e-6;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<MonoBehaviour, string>> s_Invokes = new List<KeyValuePair<MonoBehaviour, string>>();
        private static readonly List<double> s_InvokeTimes = new List<double>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly List<Component> s_PendingAwake = new List<Component>();
        private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        private static int s_Building;
        private static string s_PendingScene;
        private static AsyncOperation s_PendingOperation;
        private static double s_Time;

        /// <summary>Where the stand-ins print: log lines, scene loads, sfx, movies, urls.</summary>
        public static TextWriter Output = Console.Out;
        public static float FixedStep = 1f / 30f;
        private static int s_Frame;
        public static string CurrentScene { get; private set; }

        internal static void Print(string line)
        {
            Output.WriteLine(line);
        }

        public static void RegisterScene(string name, Action builder)
        {
            s_Scenes[name] = builder;
        }

        public static void RegisterPrefab(string name, Func<GameObject> builder)
        {
            prefabs[name] = builder;
        }

        /// <summary>Destroys every object, kept ones too, and forgets all pending work and time.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if ((object)go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_InvokeTimes.Clear();
            s_PendingDestroy.Clear();
            s_PendingScene = null;
            s_PendingOperation = null;
            s_Time = 0;
            s_Frame = 0;
            CurrentScene = null;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Debug.callback = null;
            GUI.Reset();
        }

        // --- Life cycle ---

        /// <summary>Awake is held back until the whole build is done, so serialized fields are set first.</summary>
        internal static T Build<T>(Func<T> build)
        {
            s_Building++;
            try
            {
                return build();
            }
            finally
            {
                s_Building--;
                if (s_Building == 0)
                {
                    Component[] pending = s_PendingAwake.ToArray();
                    s_PendingAwake.Clear();
                    foreach (Component component in pending)
                    {
                        if (!component.destroyed && component.gameObject.activeInHierarchy)
                        {
                            Awake(component);
                        }
                    }
                }
            }
        }

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour)
            {
                s_Behaviours.Add((MonoBehaviour)component);
            }
            if (s_Building > 0)
            {
                s_PendingAwake.Add(component);
            }
            else if (component.gameObject.activeInHierarchy)
            {
                Awake(component);
            }
        }

        private static void Awake(Component component)
        {
            if (component.awoken || component.destroyed)
            {
                return;
            }
            component.awoken = true;
            // Unity calls OnEnable right after Awake and OnDisable before OnDestroy, and again
            // when an object is switched on or off; this engine never calls either method.
            Call(component, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (s_Building > 0)
            {
                return;
            }
            foreach (Component component in go.components.ToArray())
            {
                Awake(component);
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    AwakeTree(child.gameObject);
                }
            }
        }

        private static bool IsLive(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>Runs frames for the given game time, one fixed step each.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FixedStep);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>One frame: Start, Update, OnGUI, due coroutines and Invokes, end of frame, destroys, scene load.</summary>
        public static void Step()
        {
            // Unity also runs FixedUpdate and LateUpdate each frame, and resumes coroutines that
            // yielded null after Update but before LateUpdate and OnGUI. This frame calls neither
            // method, and it resumes waiting coroutines only after OnGUI.
            s_Frame++;
            s_Time += FixedStep;
            Time.time = (float)s_Time;
            Time.deltaTime = FixedStep;

            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && IsLive(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && IsLive(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }

            GUI.BeginFrame();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && IsLive(behaviour))
                {
                    Call(behaviour, "OnGUI");
                }
            }
            GUI.EndFrame();

            RunCoroutines(false);
            RunInvokes();
            RunCoroutines(true);

            Object[] destroy = s_PendingDestroy.ToArray();
            s_PendingDestroy.Clear();
            foreach (Object obj in destroy)
            {
                DestroyNow(obj);
            }

            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                AsyncOperation operation = s_PendingOperation;
                s_PendingScene = null;
                s_PendingOperation = null;
                LoadScene(scene);
                if (operation != null)
                {
                    operation.isDone = true;
                }
            }
        }

        // --- Scenes and objects ---

        internal static void RequestLoad(string name, AsyncOperation operation)
        {
            s_PendingScene = name;
            s_PendingOperation = operation;
        }

        /// <summary>Destroys every root not kept by DontDestroyOnLoad and builds the named scene now.</summary>
        public static void LoadScene(string name)
        {
            Action builder;
            if (name == null || !s_Scenes.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no scene of that name is registered");
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if ((object)go.transform.parent == null && !go.keep)
                {
                    DestroyNow(go);
                }
            }
            CurrentScene = name;
            Print("scene: " + name);
            Build<object>(() => { builder(); return null; });
        }

        internal static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            if ((object)go == null || go.prefab == null)
            {
                // Unity clones any object. This stub copies only GameObjects made from a
                // registered prefab and throws for everything else.
                throw new NotSupportedException("Only registered prefabs can be instantiated here");
            }
            return Build(go.prefab);
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    Component component = go.GetComponent(type);
                    if (component != null)
                    {
                        return component;
                    }
                }
            }
            return null;
        }

        internal static void QueueDestroy(Object obj)
        {
            s_PendingDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if ((object)go == null)
            {
                Component component = obj as Component;
                if ((object)component != null)
                {
                    component.gameObject.components.Remove(component);
                    DestroyComponent(component);
                }
                obj.destroyed = true;
                return;
            }
            foreach (Transform child in go.transform)
            {
                DestroyNow(child.gameObject);
            }
            foreach (Component component in go.components.ToArray())
            {
                DestroyComponent(component);
            }
            go.destroyed = true;
            go.transform.SetParent(null);
            objects.Remove(go);
        }

        private static void DestroyComponent(Component component)
        {
            component.destroyed = true;
            if (component is MonoBehaviour)
            {
                s_Behaviours.Remove((MonoBehaviour)component);
            }
            if (component.awoken)
            {
                Call(component, "OnDestroy");
            }
        }

        // --- Coroutines and Invoke ---

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.owner = owner;
            coroutine.stack.Push(routine);
            s_Coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        private static void Advance(Coroutine coroutine)
        {
            while (coroutine.stack.Count > 0)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    more = false;
                    coroutine.stack.Clear();
                }
                if (!more)
                {
                    if (coroutine.stack.Count > 0)
                    {
                        coroutine.stack.Pop();
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    coroutine.stack.Push((IEnumerator)current);
                    continue;
                }
                coroutine.wait = current;
                coroutine.waitFrame = s_Frame;
                if (current is WaitForSeconds)
                {
                    coroutine.waitUntil = s_Time + ((WaitForSeconds)current).seconds;
                }
                return;
            }
            coroutine.done = true;
            s_Coroutines.Remove(coroutine);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (coroutine.done)
                {
                    continue;
                }
                // Unity also stops a behaviour's coroutines when its GameObject is deactivated.
                // Here only a destroyed owner ends them, so they keep running on inactive objects.
                if (coroutine.owner.destroyed)
                {
                    coroutine.done = true;
                    s_Coroutines.Remove(coroutine);
                    continue;
                }
                object wait = coroutine.wait;
                bool ready;
                if (wait is WaitForEndOfFrame)
                {
                    ready = endOfFrame;
                }
                else if (endOfFrame)
                {
                    ready = false;
                }
                else if (wait is WaitForSeconds)
                {
                    ready = s_Time >= coroutine.waitUntil - EPSILON;
                }
                else if (wait is AsyncOperation)
                {
                    ready = ((AsyncOperation)wait).isDone;
                }
                else
                {
                    // Anything else waits one frame here, and that includes a yielded Coroutine.
                    // In Unity, yielding a Coroutine waits until that coroutine has finished.
                    ready = s_Frame > coroutine.waitFrame;
                }
                if (ready)
                {
                    Advance(coroutine);
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
        {
            s_Invokes.Add(new KeyValuePair<MonoBehaviour, string>(owner, methodName));
            s_InvokeTimes.Add(s_Time + delay);
        }

        private static void RunInvokes()
        {
            for (int i = 0; i < s_Invokes.Count; i++)
            {
                MonoBehaviour owner = s_Invokes[i].Key;
                if (owner.destroyed || s_Time >= s_InvokeTimes[i] - EPSILON)
                {
                    string methodName = s_Invokes[i].Value;
                    s_Invokes.RemoveAt(i);
                    s_InvokeTimes.RemoveAt(i);
                    i--;
                    if (!owner.destroyed)
                    {
                        CallMethod(owner, methodName, null);
                    }
                }
            }
        }

        // --- Reflection ---

        private static MethodInfo FindMethod(Type type, string methodName)
        {
            string key = type.FullName + ":" + methodName;
            MethodInfo method;
            if (s_Methods.TryGetValue(key, out method))
            {
                return method;
            }
            for (Type t = type; t != null && method == null; t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name == methodName && candidate.GetParameters().Length <= 1)
                    {
                        method = candidate;
                        break;
                    }
                }
            }
            s_Methods[key] = method;
            return method;
        }

        /// <summary>Calls a method of any access by name; an exception is logged, as Unity does.</summary>
        internal static object CallMethod(object target, string methodName, object value)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Method " + methodName + " not found on " + target.GetType().Name);
                return null;
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        private static void Call(Component component, string methodName)
        {
            if (FindMethod(component.GetType(), methodName) != null)
            {
                CallMethod(component, methodName, null);
            }
        }

        internal static bool CallMessage(Component component, string methodName, object value)
        {
            if (FindMethod(component.GetType(), methodName) == null)
            {
                return false;
            }
            CallMethod(component, methodName, value);
            return true;
        }

        private static void LogException(Exception e)
        {
            string where = e.StackTrace == null ? string.Empty : " " + e.StackTrace.Split('\n')[0].Trim();
            Debug.Write(LogType.Exception, e.GetType().Name + ": " + e.Message + where);
        }
    }
}

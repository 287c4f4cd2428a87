// Stand-in for the Unity engine's player loop. Not Unity API: the host (example/) and the tests
// drive the scripts through it. It keeps the scene's objects, calls Awake, OnEnable, Start, Update,
// OnDisable and OnDestroy as Unity would, runs coroutines and invokes, and applies delayed destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Game time of one frame, in seconds.</summary>
        public const float Step = 0.02f;

        /// <summary>The layer table, as the project's tag manager holds it.</summary>
        public static readonly Dictionary<string, int> Layers = new Dictionary<string, int>();

        internal static readonly List<GameObject> objects = new List<GameObject>();

        /// <summary>The scene's objects, live ones first (prefabs are not in the scene).</summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return objects.Where(g => !g.prefab).OrderBy(g => !g.alive).ToArray(); }
        }

        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<Action> later = new List<Action>();
        static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
        internal static double time, levelTime;
        internal static float delta;
        internal static int frame, sceneIndex;
        const double Eps = 1e-6;

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float period;
        }

        /// <summary>Runs frames for that much game time (one frame of no time for 0).</summary>
        public static void Run(float seconds)
        {
            if (seconds <= 0)
            {
                Frame(0f);
                return;
            }
            // Every frame advances by exactly Step and there is no time scale, unlike Unity's
            // measured frame time. The seconds are rounded to the nearest whole frame count, so
            // 0.1 gives 5 frames, and anything that rounds to 0, such as 0.005, still runs 1.
            int frames = Math.Max(1, (int)Math.Round(seconds / Step));
            for (int i = 0; i < frames; i++)
            {
                Frame(Step);
            }
        }

        /// <summary>Keeps go and its children outside the scene as a prefab: no lifecycle of its
        /// own; Instantiate makes live copies of it.</summary>
        public static GameObject Prefab(GameObject go)
        {
            MarkPrefab(go);
            Refresh(go);
            return go;
        }

        /// <summary>Ends every object and clears all engine state, for a test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parentT == null)
                {
                    Kill(go);
                }
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            later.Clear();
            Layers.Clear();
            time = levelTime = 0;
            delta = 0f;
            frame = sceneIndex = 0;
            PlayerPrefs.Reset();
            Advertisements.Advertisement.nextResult = Advertisements.ShowResult.Finished;
            Prime31.PlayGameServices.Reset();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
        }

        /// <summary>Runs an SDK answer at the start of the next frame, on the main thread.</summary>
        internal static void Later(Action action)
        {
            later.Add(action);
        }

        static void Frame(float dt)
        {
            frame++;
            delta = dt;
            time += dt;
            levelTime += dt;

            Action[] answers = later.ToArray();
            later.Clear();
            foreach (Action answer in answers)
            {
                answer();
            }

            bool started = true;
            while (started)
            {
                started = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (!mb.started && mb.Running)
                    {
                        mb.started = started = true;
                        Call(mb, "Start");
                    }
                }
            }

            // Only Start and Update are called in a frame. Unity would also call FixedUpdate,
            // LateUpdate and OnGUI, but this loop calls none of them.
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.Running)
                {
                    Call(mb, "Update");
                }
            }

            foreach (Invocation inv in invokes.ToArray())
            {
                while (!inv.owner.destroyed && time >= inv.at - Eps)
                {
                    SendTo(inv.owner, inv.method, null);
                    inv.at += Math.Max(inv.period, Step);
                }
            }
            invokes.RemoveAll(inv => inv.owner.destroyed);

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && !c.endOfFrame && c.frame < frame && time >= c.resumeAt - Eps)
                {
                    Resume(c);
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.endOfFrame)
                {
                    c.endOfFrame = false;
                    Resume(c);
                }
            }
            coroutines.RemoveAll(c => c.done);

            foreach (KeyValuePair<Object, double> d in destroys.ToArray())
            {
                if (time >= d.Value - Eps)
                {
                    destroys.Remove(d);
                    GameObject go = d.Key as GameObject;
                    if (go != null)
                    {
                        Kill(go);
                    }
                    else
                    {
                        // A destroyed component is only flagged. It stays in its object's
                        // component list and gets no OnDisable or OnDestroy, which Unity would
                        // call on a destroyed script.
                        d.Key.destroyed = true;
                    }
                }
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => g.alive).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float period)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = time + delay, period = period });
        }

        internal static void AddDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, time + delay));
        }

        internal static void Resume(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    c.done = true;
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object wait = top.Current;
                if (wait is IEnumerator)
                {
                    c.stack.Push((IEnumerator)wait);
                    continue;
                }
                // Any yield other than a nested IEnumerator, WaitForSeconds or WaitForEndOfFrame
                // resumes on the next frame. That includes null and a Coroutine, although Unity
                // would make a yielded Coroutine wait until that coroutine finishes.
                c.frame = frame;
                c.endOfFrame = wait is WaitForEndOfFrame;
                c.resumeAt = wait is WaitForSeconds ? time + ((WaitForSeconds)wait).seconds : 0;
                return;
            }
            c.done = true;
        }

        /// <summary>Brings go and its children in line with their active flags: Awake and OnEnable
        /// for what comes alive, OnDisable (and an end to its coroutines) for what does not.</summary>
        internal static void Refresh(GameObject go)
        {
            bool now = !go.dying && !go.prefab && go.activeInHierarchy;
            if (now != go.alive)
            {
                go.alive = now;
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (go.alive != now)
                    {
                        break;
                    }
                    if (now)
                    {
                        Wake(mb);
                    }
                    else
                    {
                        if (mb.enabled)
                        {
                            Call(mb, "OnDisable");
                        }
                        mb.StopAllCoroutines();
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.alive)
            {
                Call(mb, "OnEnable");
            }
        }

        internal static void MarkPrefab(GameObject go)
        {
            go.prefab = true;
            foreach (Transform child in go.transform.children)
            {
                MarkPrefab(child.gameObject);
            }
        }

        /// <summary>Destroys go and its children now: OnDisable, then OnDestroy, then they count as null.</summary>
        internal static void Kill(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            tree.ForEach(g => g.dying = true);
            Refresh(go);
            foreach (MonoBehaviour mb in tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(mb => mb.awoken).ToArray())
            {
                Call(mb, "OnDestroy");
            }
            if (go.transform.parentT != null)
            {
                go.transform.parentT.children.Remove(go.transform);
            }
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, tree);
            }
        }

        internal static void LoadScene(int index)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parentT == null && !go.kept && !go.prefab)
                {
                    Kill(go);
                }
            }
            sceneIndex = index;
            levelTime = 0;
        }

        /// <summary>A deep copy of the original's object tree, with fields that point into the tree
        /// pointed into the copy, as Unity's Instantiate does.</summary>
        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Copy(root, map);
            foreach (object copy in map.Values.ToArray())
            {
                Repoint(copy, map);
            }
            GameObject clone = (GameObject)map[root];
            clone.name = root.name + "(Clone)";
            clone.transform.parentT = null;
            clone.transform.localPosition = position;
            clone.transform.localRotation = rotation;
            objects.AddRange(map.Values.OfType<GameObject>());
            Refresh(clone);
            return (Object)map[original];
        }

        static void Copy(GameObject go, Dictionary<object, object> map)
        {
            GameObject g = (GameObject)go.Copy();
            g.alive = g.dying = g.prefab = g.kept = false;
            map[go] = g;
            foreach (Component c in go.components)
            {
                Component copy = (Component)c.Copy();
                MonoBehaviour mb = copy as MonoBehaviour;
                if (mb != null)
                {
                    mb.awoken = mb.started = false;
                }
                map[c] = copy;
            }
            foreach (Transform child in go.transform.children)
            {
                Copy(child.gameObject, map);
            }
        }

        static void Repoint(object copy, Dictionary<object, object> map)
        {
            for (Type t = copy.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(copy);
                    object mapped;
                    if (value is Object && map.TryGetValue(value, out mapped))
                    {
                        f.SetValue(copy, mapped);
                    }
                    else if (value is IList && (value is Array || value.GetType().IsGenericType))
                    {
                        IList list = value is Array ? (IList)((Array)value).Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (list[i] != null && map.TryGetValue(list[i], out mapped))
                            {
                                list[i] = mapped;
                            }
                        }
                        f.SetValue(copy, list);
                    }
                }
            }
        }

        /// <summary>Calls a script's own method of that name that takes no argument, if it has one.</summary>
        internal static void Call(MonoBehaviour mb, string name)
        {
            // A Start written as an IEnumerator is invoked, but its enumerator is dropped, so its
            // body never runs. Unity would run such a Start as a coroutine.
            MethodInfo m = Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m != null)
            {
                Invoke(m, mb, null);
            }
        }

        /// <summary>SendMessage to one script: the method of that name taking the value, else
        /// taking nothing. False when it has neither.</summary>
        internal static bool SendTo(MonoBehaviour mb, string name, object value)
        {
            foreach (MethodInfo m in Methods(mb.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value)))
                {
                    Invoke(m, mb, new[] { value });
                    return true;
                }
            }
            MethodInfo none = Methods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (none != null)
            {
                Invoke(none, mb, null);
            }
            return none != null;
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (!methods.TryGetValue(key, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetBaseDefinition() == m));
                }
                methods[key] = found = list.ToArray();
            }
            return found;
        }

        static void Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        /// <summary>As Unity's console does, a script's exception is logged and the frame goes on.</summary>
        internal static void LogException(Exception e)
        {
            // Only the exception's type, its message and the first line of its stack trace are
            // printed, while Unity's console keeps the whole trace.
            string where = (e.StackTrace ?? "").Split('\n')[0].Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + where);
        }
    }
}

// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour, Transform and
// RectTransform: only the members the game's scripts call, with Unity's meaning. The lifecycle
// itself runs in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>A destroyed object counts as null, as in Unity.</summary>
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool liveA = a, liveB = b;
            if (!liveA || !liveB)
            {
                return liveA == liveB;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : other == null && !this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, position, rotation);
        }

        /// <summary>Takes effect at the end of the frame, or once t seconds have passed.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj)
            {
                Engine.AddDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // This stub marks the root of the given object's hierarchy as kept; Unity applies
            // DontDestroyOnLoad only to root objects and logs a warning for a child.
            go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.alive).SelectMany(g => g.components.OfType<T>()).FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, alive, dying, prefab, kept;

        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform));
            Engine.objects.Add(this);
            Engine.Refresh(this);
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(t);
            }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                Engine.Refresh(this);
            }
        }

        Component Attach(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>On a live object the new script's Awake and OnEnable run at once.</summary>
        public Component AddComponent(Type type)
        {
            Component c = Attach(type);
            if (alive && c is MonoBehaviour)
            {
                Engine.Wake((MonoBehaviour)c);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>This object first, then its children depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            // This stub searches inactive objects too. Unity's GetComponentInChildren without
            // includeInactive skips components on inactive GameObjects.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found != null)
                {
                    break;
                }
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched here as well, unlike Unity's default
            // GetComponentInParent, which skips components on inactive GameObjects.
            T found = GetComponent<T>();
            return found != null || transform.parentT == null ? found : transform.parentT.gameObject.GetComponentInParent<T>();
        }

        public static GameObject Find(string name)
        {
            // The name is compared whole, so a name containing '/' is matched literally here,
            // while Unity's GameObject.Find reads it as a hierarchy path.
            return Engine.objects.FirstOrDefault(g => g.alive && g.name == name);
        }

        /// <summary>Calls the method of that name on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
            {
                received |= Engine.SendTo(mb, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject.SendMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        /// <summary>Switching it on a live script calls OnEnable or OnDisable.</summary>
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && gameObject.alive)
                {
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal bool Running
        {
            get { return enabled && !destroyed && gameObject.alive; }
        }

        /// <summary>Runs the routine to its first yield now, then on later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.alive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Engine.coroutines.Add(c);
            Engine.Resume(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.ForEach(c => c.done |= c.owner == (object)this);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        /// <summary>Setting it keeps the world position and rotation, as in Unity.</summary>
        public Transform parent
        {
            get { return parentT; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                if (parentT != null)
                {
                    parentT.children.Remove(this);
                }
                parentT = value;
                if (value != null)
                {
                    value.children.Add(this);
                    if (value.gameObject.prefab)
                    {
                        Engine.MarkPrefab(gameObject);
                    }
                }
                // Only position and rotation are restored here; Unity's parent setter also adjusts
                // localScale to keep the world scale.
                position = worldPosition;
                rotation = worldRotation;
                Engine.Refresh(gameObject);
            }
        }

        public Transform root
        {
            get { return parentT == null ? this : parentT.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string name)
        {
            // Only direct children are searched, by exact name; Unity's Transform.Find also
            // accepts a '/'-separated path into deeper children.
            return children.FirstOrDefault(c => c.name == name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        /// <summary>World position: the parent's world position plus the local one.</summary>
        public Vector3 position
        {
            // The parent's rotation and scale are ignored here, so a child of a rotated or scaled
            // parent gets another world position than in Unity, which transforms localPosition by
            // both.
            get { return parentT == null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT == null ? value : value - parentT.position; }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }

    public class RectTransform : Transform
    {
    }
}

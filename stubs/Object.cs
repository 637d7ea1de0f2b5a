// Stand-in for Unity, which is not rebuilt: objects, components and their life cycle, written
// from what the PELDATOR scripts and the example's scene call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// This compares references only, so a destroyed object does not equal null here, though ==
        /// says it does. In Unity, Equals follows the same null rule as ==.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Clones the whole tree of the original with its components, points every script field
        /// that refers inside the tree at the clone, and wakes the clone, which is active.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneTree(null, map);
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (Component component in map.Values.OfType<Component>())
            {
                component.Remap(map);
            }
            // The clone is always made active in this stub. Unity's Instantiate keeps the
            // original's active state, so an inactive original gives an inactive clone.
            clone.activeSelf = true;
            foreach (GameObject o in clone.Tree(true).Where(o => o.activeInHierarchy))
            {
                Player.Activate(o, true);
            }
            return (T)map[original];
        }

        /// <summary>
        /// Destruction takes effect at once in this stub. In Unity, Destroy waits until the end of
        /// the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (GameObject o in gameObject.Tree(true))
                {
                    o.components.ForEach(End);
                    o.destroyed = true;
                    Player.objects.Remove(o);
                }
                gameObject.transform.SetParent(null);
            }
            else if (obj is Component component)
            {
                End(component);
                component.gameObject.components.Remove(component);
            }
        }

        private static void End(Component component)
        {
            // Only OnDisable is sent. Unity also calls OnDestroy on a destroyed script that has
            // awoken.
            if (component is MonoBehaviour m && m.awoken && m.enabled && m.gameObject.activeInHierarchy)
            {
                Player.Send(m, "OnDisable");
            }
            component.destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            transform = componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Player.objects.Add(this);
            foreach (Type type in componentTypes.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform { get; }

        /// <summary>
        /// The first active object of that name, or null.
        /// </summary>
        public static GameObject Find(string name) => Player.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (!Player.building && activeInHierarchy && component is MonoBehaviour m)
            {
                Player.Enable(m);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// This object's components and those of its active children, as Unity gives them.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => Tree(false).SelectMany(o => o.components.OfType<T>()).ToArray();

        /// <summary>
        /// Awake and OnEnable run when a component first becomes active, OnDisable when it stops.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            List<GameObject> tree = Tree(true);
            List<bool> before = tree.Select(o => o.activeInHierarchy).ToList();
            activeSelf = value;
            Player.Print(name + (value ? " shown" : " hidden"));
            for (int i = 0; i < tree.Count; i++)
            {
                if (before[i] != tree[i].activeInHierarchy)
                {
                    Player.Activate(tree[i], !before[i]);
                }
            }
        }

        internal List<GameObject> Tree(bool includeInactive)
        {
            var tree = new List<GameObject> { this };
            foreach (Transform child in transform.children.Where(c => includeInactive || c.gameObject.activeSelf))
            {
                tree.AddRange(child.gameObject.Tree(includeInactive));
            }
            return tree;
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, transform.GetType()) { tag = tag, layer = layer, activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Skip(1))
            {
                Component clone = component.CloneFor(copy);
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(copy.transform, map);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal Component CloneFor(GameObject owner)
        {
            var clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            clone.ResetClone();
            return clone;
        }

        internal virtual void ResetClone()
        {
        }

        /// <summary>
        /// Points the script's own fields that refer inside the cloned tree at their clones.
        /// </summary>
        internal void Remap(Dictionary<Object, Object> map)
        {
            for (Type type = GetType(); type.Assembly != typeof(Object).Assembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(this) is Object value && map.TryGetValue(value, out Object copy))
                    {
                        field.SetValue(this, copy);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rotations are kept as Euler angles; parents move their children but do not turn or scale
    /// them.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public void Rotate(Vector3 eulers)
        {
            rotation = Quaternion.Euler(rotation.eulerAngles + eulers);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain property in this stub: setting it sends neither OnEnable nor OnDisable, as Unity
        /// does.
        /// </summary>
        public virtual bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);

        internal override void ResetClone()
        {
            awoken = false;
            started = false;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;
        internal bool done;

        internal void Step()
        {
            done = !routine.MoveNext();
            // Only WaitForSeconds delays the next step. Any other yielded value, including a
            // nested IEnumerator or Coroutine, resumes on the next step. Unity waits for a nested
            // coroutine to finish.
            wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
        }
    }

    /// <summary>
    /// Counts scaled time, so a time scale of 0 holds it.
    /// </summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    /// <summary>
    /// Allowed on any target, as a field of autoRotationEnvironment carries it.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class ExecuteInEditMode : Attribute
    {
    }
}

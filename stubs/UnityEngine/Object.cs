// Stand-in for Unity's scene objects (Object, GameObject, Component, MonoBehaviour, Transform): only
// the members that the game's scripts call. Unity itself is not on these machines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, this Object doesn't overload == or its bool test, so a destroyed object still
    /// compares unequal to null.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Copies the object's GameObject and its children with their components. Serialized fields
        /// (public or [SerializeField]) are copied, references into the copied hierarchy point at the
        /// copies, and each copy gets empty events of its own. Copies are awoken on the next frame.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, (Component)pair.Value, copies);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.parent = parent;
            return (T)copies[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            copy.transform.position = source.transform.position;
            copy.transform.eulerAngles = source.transform.eulerAngles;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                copies[c] = copy.AddComponent(c.GetType());
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                Copy(source.transform.GetChild(i).gameObject, copies).transform.parent = copy.transform;
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    // Arrays and lists are shared with the original here, and references inside
                    // them are not remapped, while Unity gives the clone its own serialized
                    // copies.
                    object value = field.GetValue(from);
                    if (value is Events.UnityEventBase)
                    {
                        value = Activator.CreateInstance(value.GetType());
                    }
                    else if (value is Object o && copies.TryGetValue(o, out Object mapped))
                    {
                        value = mapped;
                    }
                    field.SetValue(to, value);
                }
            }
        }

        /// <summary>
        /// This takes effect at once, whereas Unity waits until the end of the frame; destroying a
        /// GameObject here only detaches and flags it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.Detach();
                go.destroyed = true;
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        private bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            transform.parent = null;
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) { active = value; }

        /// <summary>
        /// This only builds and lists the component, while Unity also runs an active
        /// MonoBehaviour's Awake before returning.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return Engine.Walk(this, true).SelectMany(g => g.components.OfType<T>()).ToArray(); }

        /// <summary>The first active object with that name.</summary>
        public static GameObject Find(string name) { return Engine.Walk(null, false).FirstOrDefault(g => g.name == name); }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
    }

    /// <summary>
    /// Keeps world positions and Euler angles; moving or turning an object around a point carries its
    /// children along.
    /// </summary>
    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        private Vector3 worldPosition;
        private Vector3 angles;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Detach();
                parentTransform = value;
                (value == null ? Engine.roots : value.children).Add(this);
            }
        }

        internal void Detach() { (parentTransform == null ? Engine.roots : parentTransform.children).Remove(this); }

        public int childCount => children.Count;
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Only a direct child's exact name matches here, while Unity's Find also takes a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string n) { return children.Find(c => c.name == n); }

        public Vector3 position
        {
            get => worldPosition;
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                children.ForEach(c => c.position += delta);
            }
        }

        public Vector3 eulerAngles { get => angles; set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }

        /// <summary>
        /// This adds the numbers to the Euler angles instead of composing the rotations as Unity
        /// does.
        /// </summary>
        public void Rotate(float x, float y, float z) { eulerAngles += new Vector3(x, y, z); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            // Rodrigues' rotation of the offset from the point about the (unit) axis.
            Vector3 v = worldPosition - point;
            float rad = angle * (float)Math.PI / 180f, cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
            worldPosition = point + v * cos + Vector3.Cross(axis, v) * sin + axis * (Vector3.Dot(axis, v) * (1 - cos));
            eulerAngles += axis * angle;
            children.ForEach(c => c.RotateAround(point, axis, angle));
        }

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - worldPosition;
            float deg = 180f / (float)Math.PI;
            eulerAngles = new Vector3(-(float)Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * deg, (float)Math.Atan2(d.x, d.z) * deg, 0);
        }

        private static float Wrap(float a) { return (a % 360 + 360) % 360; }
    }
}

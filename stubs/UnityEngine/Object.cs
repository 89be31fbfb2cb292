// A stand-in for the Unity engine: objects, components, the transform hierarchy and coroutines.
// GameObjects made before the first scene loads are prefab assets: they never run and are not
// found; their copies do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps scene objects in the static Engine list and copies engine lifetime on top of it.
    /// Instantiate deep-copies a GameObject tree and maps each original to its copy. It then points
    /// the copied components' own Object fields at copies wherever they pointed inside the tree,
    /// and wakes only the objects added to the list meanwhile. Destroy flags objects so they
    /// compare equal to null. SetActive(true) and AddComponent wake live objects unless
    /// Engine.building is set, and coroutines step to each yield, noting the frame or time to
    /// resume.
    /// </summary>
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>A destroyed object is false and equals null, as in the engine.</summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? (bool)b && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        internal Object CloneObject() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => Copy(original, null, null, Quaternion.identity);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Copy(original, parent, null, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Copy(original, null, position, rotation);

        static T Copy<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            int before = Engine.objects.Count;
            var map = new Dictionary<Object, Object>();
            // Only a GameObject can be copied here: a component passed in fails this cast, while
            // Unity copies the component's whole GameObject and returns the matching copied
            // component.
            GameObject copy = ((GameObject)(Object)original).Clone(parent, map);
            copy.name = original.name + "(Clone)";
            // References inside the copied hierarchy point at the copies, as the engine remaps them.
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped))
                            f.SetValue(c, mapped);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            Engine.Awake(Engine.objects.Skip(before).ToList());
            return (T)(Object)copy;
        }

        /// <summary>
        /// Destruction is immediate here: the object and its components test false at once and the
        /// GameObject leaves the list, whereas Unity delays actual destruction until after the
        /// current frame's update loop.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform)
                    Destroy(child.gameObject);
                go.transform.parent = null;
                foreach (Component c in go.components)
                    c.destroyed = true;
                Engine.objects.Remove(go);
            }
            if (o != null)
                o.destroyed = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (Engine.loaded)
                Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (value && !Engine.building && Engine.objects.Contains(this))
                Engine.Awake(Engine.objects.Where(go => go.transform.IsUnder(transform)).ToList());
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (!Engine.building && Engine.objects.Contains(this))
                Engine.Awake(new List<GameObject> { this });
            return c;
        }

        internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, active = active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                var cc = (Component)c.CloneObject();
                cc.gameObject = copy;
                cc.Cloned();
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform)
                child.gameObject.Clone(copy.transform, map);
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

        /// <summary>Called on a fresh copy made by Instantiate.</summary>
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awakened, started;

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy && !destroyed;

        internal override void Cloned() { awakened = started = false; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));

        public void StopCoroutine(Coroutine routine)
        {
            routine.stopped = true;
            Engine.coroutines.Remove(routine);
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool stopped, atEndOfFrame;
        internal int resumeFrame;
        internal float resumeTime;

        /// <summary>Runs to the next yield and notes when it may go on.</summary>
        internal void Step()
        {
            if (!routine.MoveNext() || stopped)
            {
                Engine.coroutines.Remove(this);
                return;
            }
            atEndOfFrame = routine.Current is WaitForEndOfFrame;
            // An end-of-frame wait started before this frame's end goes on in this frame.
            resumeFrame = atEndOfFrame && Engine.phase == 1 ? Engine.frame : Engine.frame + 1;
            resumeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// Both bounds are dropped here, whereas Unity's attribute keeps them in public min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public enum Space { World, Self }

    /// <summary>Positions and rotations compose down the hierarchy; scale is only kept.</summary>
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 oldPosition = position;
            Quaternion oldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = oldPosition;
                rotation = oldRotation;
            }
        }

        internal bool IsUnder(Transform other) => this == other || (parentTransform != null && parentTransform.IsUnder(other));

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) =>
            rotation = relativeTo == Space.Self ? rotation * Quaternion.Euler(x, y, z) : Quaternion.Euler(x, y, z) * rotation;

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}

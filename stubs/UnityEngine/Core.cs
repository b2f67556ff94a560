// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform/RectTransform, Coroutine; the scene itself is kept by Host (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name = "";

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        private static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null))
            {
                return !Alive(b);
            }
            if (ReferenceEquals(b, null))
            {
                return !Alive(a);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !Alive(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static Object Instantiate(Object original)
        {
            return Host.Clone(original, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Host.Clone(original, parent);
        }

        /// <summary>Carried out at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (Alive(obj))
            {
                Host.PendingDestroys.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (Alive(obj))
            {
                Host.DestroyNow(obj);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        private bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new RectTransform());
            Host.Objects.Add(this);
        }

        public RectTransform transform
        {
            get { return (RectTransform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// When the object turns off while active in the hierarchy, this sends OnDisable to its
        /// behaviours, but turning it on sends nothing here, whereas Unity also sends OnEnable when
        /// an object becomes active.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == _activeSelf)
            {
                return;
            }
            var wasActive = activeInHierarchy;
            if (!value && wasActive)
            {
                foreach (var b in Host.BehavioursOf(this, true))
                {
                    Host.Call(b, "OnDisable");
                }
            }
            _activeSelf = value;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(Transform).IsAssignableFrom(typeof(T)))
            {
                return (T)(Component)transform;
            }
            var c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            // Turning this off while active sends OnDisable, but turning it on sends nothing here,
            // whereas Unity sends OnEnable when an enabled behaviour's object is active in the
            // hierarchy.
            set
            {
                if (_enabled && !value && owner.activeInHierarchy)
                {
                    Host.Call(this, "OnDisable");
                }
                _enabled = value;
            }
        }

        internal bool isActiveAndEnabled
        {
            get { return _enabled && !destroyed && !owner.destroyed && owner.activeInHierarchy; }
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal int startFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine up to its first yield now; the rest runs one step per frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = this, startFrame = Time.frameCount };
            if (routine.MoveNext())
            {
                Host.Coroutines.Add(co);
            }
            return co;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _eulerAngles;
        private Quaternion _localRotation = new Quaternion(0, 0, 0, 1);

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set
            {
                _localRotation = value;
                _eulerAngles = value.eulerAngles;
            }
        }

        /// <summary>Kept as set (rotation is not inherited from parents here).</summary>
        public Vector3 eulerAngles
        {
            get { return _eulerAngles; }
            set
            {
                _eulerAngles = value;
                _localRotation = Quaternion.Euler(value);
            }
        }

        /// <summary>World position: the parents' positions and scales applied, rotations ignored.</summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                var p = parentTransform.position;
                var s = parentTransform.lossyScale;
                localPosition = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
            }
        }

        internal Vector3 lossyScale
        {
            get
            {
                var s = parentTransform == null ? new Vector3(1, 1, 1) : parentTransform.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        private static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = position;
            var s = lossyScale;
            return new Vector3(p.x + point.x * s.x, p.y + point.y * s.y, p.z + point.z * s.z);
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            if (!ReferenceEquals(p, parentTransform))
            {
                parentTransform?.children.Remove(this);
                parentTransform = p;
                p?.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>A direct child by name, or null.</summary>
        public Transform Find(string n)
        {
            // The whole string is compared with one child's name, so a path such as "a/b" finds
            // nothing here, whereas Unity's Find follows such a path down through the children.
            return children.FirstOrDefault(c => c.name == n);
        }
    }

    /// <summary>Every transform of the stand-in is a RectTransform.</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>Size from sizeDelta plus the anchors' share of the parent (the screen for a root).</summary>
        public Rect rect
        {
            get
            {
                var parentSize = parentTransform is RectTransform p
                    ? p.rect.size
                    : new Vector2(Screen.width, Screen.height);
                var w = parentSize.x * (anchorMax.x - anchorMin.x) + sizeDelta.x;
                var h = parentSize.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Scale(sizeDelta, pivot); }
            set
            {
                var change = value - offsetMin;
                sizeDelta -= change;
                anchoredPosition += Scale(change, new Vector2(1 - pivot.x, 1 - pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Scale(sizeDelta, new Vector2(1 - pivot.x, 1 - pivot.y)); }
            set
            {
                var change = value - offsetMax;
                sizeDelta += change;
                anchoredPosition += Scale(change, pivot);
            }
        }

        private static Vector2 Scale(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }
    }
}

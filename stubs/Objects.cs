// Stand-in for the Unity engine: objects, components, transforms and behaviours. A destroyed object
// compares equal to null and is false as a bool; Destroy takes effect at the end of the frame.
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
        string objectName = "";
        public virtual string name { get => objectName; set => objectName = value; }

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Returns only the name in this stub. Unity's Object.ToString adds the type in
        /// parentheses, such as "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj)
        {
            if (obj) Engine.destroyQueue.Add(obj);
        }

        /// <summary>Clones a GameObject hierarchy (or a component's object) into the loaded scene;
        /// references inside the copied hierarchy point at the copies.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneTree(null, map);
            copy.name = source.name + "(Clone)";
            foreach (Object o in map.Values) if (o is Component comp) comp.Remap(map);
            Engine.Adopt(copy);
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Engine.Scene scene;
        public Transform transform { get; private set; }
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public GameObject gameObject => this;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.Adopt(this);
        }
        internal GameObject(string name, Transform transformOfType)
        {
            this.name = name;
            transform = transformOfType;
            transform.gameObject = this;
            components.Add(transform);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            // Deactivating only clears the flag here. Unity also runs OnDisable on the object's
            // enabled behaviours when it becomes inactive.
            activeSelf = value;
            if (value && activeInHierarchy && !Engine.Building && Engine.InScene(this)) Engine.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            if (c is Transform t)
            {
                // A RectTransform takes the place of the plain Transform, keeping parent and children.
                t.CopyPlacement(transform);
                foreach (Transform child in transform.children) child.parent = t;
                t.children = transform.children;
                if (transform.parent != null) transform.parent.children[transform.parent.children.IndexOf(transform)] = t;
                components[components.IndexOf(transform)] = t;
                transform = t;
                return t;
            }
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy && !Engine.Building && Engine.InScene(this)) Engine.Awake(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        /// <summary>
        /// Matches the whole name only. Unity's Find also accepts a path with '/' and then walks
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.Objects().FirstOrDefault(o => o.activeInHierarchy && o.name == name);

        /// <summary>Calls the named method, whatever its access, on each behaviour of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A behaviour without the method is skipped silently here. With Unity's default
            // SendMessageOptions.RequireReceiver, an error is logged when no component on the
            // object has the method.
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                Engine.Guard(() => b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, new[] { value }));
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, (Transform)Activator.CreateInstance(transform.GetType()))
            { layer = layer, activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.CopyPlacement(transform);
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                Component cc = c.Copy();
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children) child.gameObject.CloneTree(copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        internal virtual Component Copy()
        {
            var c = (Component)MemberwiseClone();
            if (c is MonoBehaviour b) b.awoken = b.started = false;
            return c;
        }
        internal void Remap(Dictionary<Object, Object> map)
        {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(this) is Object o && map.TryGetValue(o, out Object copy)) f.SetValue(this, copy);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so changing it calls nothing. In Unity, Behaviour.enabled is
        /// a property, and changing it runs OnEnable or OnDisable on an active MonoBehaviour.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            if (co.Step()) Engine.coroutines.Add(co);
            return co;
        }
        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);
        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, time = time, frame = Time.frameCount });
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        internal void CopyPlacement(Transform t)
        {
            localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale;
            if (this is RectTransform r && t is RectTransform rt) r.sizeDelta = rt.sizeDelta;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTransform != null) p = parentTransform.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
        /// <summary>Moves along this transform's own axes, as Unity's Space.Self.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        /// <summary>Keeps the world position, rotation and scale, as Unity's default.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            if (parentTransform == null) gameObject.scene?.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                gameObject.scene = null;
                Vector3 ps = newParent.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            else Engine.Adopt(gameObject);
            position = pos;
            rotation = rot;
        }

        internal IEnumerable<Transform> Tree() => children.SelectMany(c => c.Tree()).Prepend(this);
        /// <summary>
        /// Searches every object in the tree, active or not, and the parent search below does the
        /// same. Unity's GetComponentInChildren and GetComponentInParent, without includeInactive,
        /// skip inactive objects.
        /// </summary>
        public new T GetComponentInChildren<T>() => Tree().SelectMany(t => t.gameObject.components.OfType<T>()).FirstOrDefault();
        public new T GetComponentInParent<T>()
        {
            for (Transform t = this; t != null; t = t.parentTransform)
                foreach (T c in t.gameObject.components.OfType<T>()) return c;
            return default;
        }
    }

    /// <summary>A UI transform: its screen rectangle is centred on position, sizeDelta times the
    /// lossy scale.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        internal bool Contains(Vector2 p)
        {
            Vector3 c = position, s = lossyScale;
            return Mathf.Abs(p.x - c.x) <= sizeDelta.x * Mathf.Abs(s.x) / 2 && Mathf.Abs(p.y - c.y) <= sizeDelta.y * Mathf.Abs(s.y) / 2;
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;
        internal int frame;

        /// <summary>Runs to the next yield; false once the routine has ended.</summary>
        internal bool Step()
        {
            frame = Time.frameCount;
            if (!routine.MoveNext()) return false;
            wait = routine.Current is WaitForSeconds w ? w.seconds : 0f;
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

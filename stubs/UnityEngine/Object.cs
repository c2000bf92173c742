// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject, Transform, RectTransform, Resources). Not Unity: a
// plain replacement holding only what the game's scripts, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Every object not yet destroyed, in creation order.</summary>
        internal static List<Object> Live = new List<Object>();
        internal bool destroyed;
        string _name;

        public Object()
        {
            Live.Add(this);
        }

        public virtual string name { get => _name; set => _name = value; }

        static bool IsNull(Object o) => (object)o == null || o.destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        internal Object CloneObject()
        {
            var copy = (Object)MemberwiseClone();
            Live.Add(copy);
            return copy;
        }

        /// <summary>Clones the GameObject with its children and components; the clone wakes at once.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = original.CopyTree(null, map);
            foreach (var component in map.Values.OfType<Component>())
            {
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(component);
                        if (value is Object o && map.TryGetValue(o, out var mapped)) field.SetValue(component, mapped);
                        else if (value is Events.UnityEvent e) field.SetValue(component, e.Copy());
                    }
                }
            }
            Engine.Refresh(copy);
            return copy;
        }

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Engine.ToDestroy.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return Live.OfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public static class Resources
    {
        /// <summary>Also finds objects that are inactive.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Object.Live.Where(type.IsInstanceOfType).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object", params Type[] types)
        {
            this.name = name;
            var transformType = types.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
            transform = (Transform)AddComponent(transformType);
            foreach (var type in types.Where(t => t != transformType))
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            // Serialized UnityEvent fields start empty, not null, as Unity's serializer makes them.
            foreach (var field in type.GetFields().Where(f => f.FieldType == typeof(Events.UnityEvent) && f.GetValue(component) == null))
            {
                field.SetValue(component, new Events.UnityEvent());
            }
            components.Add(component);
            if (transform != null) Engine.Refresh(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            var own = GetComponent<T>();
            // Unity's GetComponentInChildren skips inactive objects by default; this stub searches
            // this object and then its children depth first, active or not.
            return own != null ? own : transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = (GameObject)CloneObject();
            map[this] = copy;
            copy.components = new List<Component>();
            foreach (var component in components)
            {
                var clone = (Component)component.CloneObject();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = behaviour.enabledCalled = false;
                copy.components.Add(clone);
                map[component] = clone;
            }
            copy.transform = (Transform)map[transform];
            copy.transform.children = new List<Transform>();
            copy.transform.Attach(parent);
            foreach (var child in transform.children)
            {
                child.gameObject.CopyTree(copy.transform, map);
            }
            return copy;
        }

        internal void DestroyNow()
        {
            transform.Attach(null);
            foreach (var go in transform.Tree())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled;

        /// <summary>Calls the named method of this script after the given game time.</summary>
        public void Invoke(string methodName, float time)
        {
            Engine.Invokes.Add((this, methodName, Time.time + time));
        }

        /// <summary>Drops this script's pending Invokes of the named method.</summary>
        public void CancelInvoke(string methodName)
        {
            Engine.Invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal Vector3 localEulerAngles;

        public Transform parent => _parent;
        public Quaternion localRotation { set => localEulerAngles = value.eulerAngles; }
        internal Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        /// <summary>World angles: each axis sums up the parents' angles, read back in 0..360.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                var e = _parent == null ? localEulerAngles : _parent.eulerAngles + localEulerAngles;
                return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
            }
            set => localEulerAngles = _parent == null ? value : value - _parent.eulerAngles;
        }

        static float Wrap(float angle) => ((angle % 360f) + 360f) % 360f;

        /// <summary>World position: follows the parent's position, z rotation and scale.</summary>
        public Vector3 position
        {
            // Only the parent's z angle turns the offset here, unlike Unity, which applies the
            // parent's full rotation; the scale is applied per axis before turning.
            get => _parent == null ? localPosition : _parent.position + Rotate(Vector3.Scale(_parent.lossyScale, localPosition), _parent.eulerAngles.z);
            set
            {
                if (_parent == null)
                {
                    localPosition = value;
                    return;
                }
                var s = _parent.lossyScale;
                var p = Rotate(value - _parent.position, -_parent.eulerAngles.z);
                localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            }
        }

        static Vector3 Rotate(Vector3 v, float degrees)
        {
            var r = degrees * Math.PI / 180;
            return new Vector3((float)(v.x * Math.Cos(r) - v.y * Math.Sin(r)), (float)(v.x * Math.Sin(r) + v.y * Math.Cos(r)), v.z);
        }

        /// <summary>Keeps the world position, as Unity does by default.</summary>
        public void SetParent(Transform parent)
        {
            var world = position;
            Attach(parent);
            position = world;
            Engine.Refresh(gameObject);
        }

        internal void Attach(Transform parent)
        {
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
        }

        /// <summary>
        /// Only a direct child with exactly this name matches; Unity's Find also takes a
        /// slash-separated path to deeper descendants.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>This object and every descendant, parents first.</summary>
        internal IEnumerable<GameObject> Tree() => new[] { gameObject }.Concat(children.ToList().SelectMany(c => c.Tree()));
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }
}

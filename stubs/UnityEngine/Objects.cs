// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform): plain objects whose lifecycle messages
// (Awake, OnEnable, Start, Update, OnDisable ...) the EngineHost frame loop sends as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && c.gameObject != null ? c.gameObject.name : _name; }
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else _name = value ?? ""; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Object o ? this == o : obj == null && destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // Only a GameObject or a Component can be copied here; any other object leaves source
            // null and throws, while Unity copies such objects too.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            bool deferred = EngineHost.Deferred;
            EngineHost.Deferred = true;
            GameObject copy = Clone(source, map);
            foreach (var pair in map)
                if (pair.Value is Component comp && !(comp is Transform)) Remap(comp, map);
            copy.transform.SetParent(parent, worldPositionStays);
            EngineHost.Deferred = deferred;
            if (!deferred && copy.activeInHierarchy) EngineHost.Activate(copy);
            return (T)map[original];
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null, true);
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name, unlike Unity, which adds "(Clone)" to it.
            var copy = new GameObject(source.name);
            copy.active = source.active;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is Behaviour b) b.ResetLifecycle();
                copy.components.Add(clone);
                EngineHost.Register(clone);
                map[c] = clone;
            }
            foreach (var child in source.transform.children)
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void Remap(Component comp, Dictionary<Object, Object> map)
        {
            for (Type t = comp.GetType(); t != null && t != typeof(Behaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(comp) is Object o && map.TryGetValue(o, out var mapped))
                        f.SetValue(comp, mapped);
        }

        public static void DestroyImmediate(Object obj)
        {
            // A Transform passed here is only flagged destroyed, so it compares equal to null yet
            // stays on its object, while Unity refuses to destroy a Transform and logs an error.
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c && !(c is Transform)) c.gameObject.RemoveComponent(c);
            else if (!ReferenceEquals(obj, null)) obj.destroyed = true;
        }

        public static void Destroy(Object obj)
        {
            EngineHost.DestroyLater(obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        readonly Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject gets a RectTransform here, unlike Unity, where objects outside the
            // UI get a plain Transform.
            _transform = new RectTransform();
            _transform.gameObject = this;
            components.Add(_transform);
            EngineHost.roots.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool before = activeInHierarchy;
            active = value;
            EngineHost.ActivityChanged(this, before);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        // A stand-in engine or UI type that the scene did not hold is added, blank, when asked for;
        // a game script is never made up.
        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) return c;
            // Unity returns null for any component the object lacks.
            if (type.Assembly == typeof(GameObject).Assembly && !type.IsAbstract && typeof(Component).IsAssignableFrom(type))
                return AddComponent(type);
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            EngineHost.Register(c);
            if (c is MonoBehaviour mb && !EngineHost.Deferred && activeInHierarchy) EngineHost.Wake(mb);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Behaviour b) EngineHost.Retire(b);
            components.Remove(c);
            c.destroyed = true;
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) EngineHost.Deactivate(this);
            foreach (var child in new List<Transform>(_transform.children)) child.gameObject.DestroyNow();
            foreach (var c in new List<Component>(components))
            {
                if (c is Behaviour b)
                {
                    EngineHost.Send(b, "OnDestroy");
                    EngineHost.Retire(b);
                }
                c.destroyed = true;
            }
            _transform.SetParent(null, false);
            EngineHost.roots.Remove(this);
            destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal new object MemberwiseClone()
        {
            return base.MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, live, started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && awoken && gameObject.activeInHierarchy && !EngineHost.Deferred)
                {
                    if (value) EngineHost.Enable(mb);
                    else EngineHost.Disable(mb);
                }
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && gameObject != null && gameObject.activeInHierarchy; } }

        internal void ResetLifecycle()
        {
            awoken = live = started = false;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var method = EngineHost.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return EngineHost.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            EngineHost.StopCoroutines(this, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this, null);
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, due = Time.now + time });
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool before = gameObject.activeInHierarchy;
            if (_parent != null) _parent.children.Remove(this);
            else EngineHost.roots.Remove(gameObject);
            _parent = newParent;
            if (_parent != null) _parent.children.Add(this);
            else if (!gameObject.destroyed) EngineHost.roots.Add(gameObject);
            if (worldPositionStays) position = world;
            EngineHost.ActivityChanged(gameObject, before);
        }

        public int childCount { get { return children.Count; } }

        // The scene's UI is not written: a child the scripts reach past the last one is made, blank.
        public Transform GetChild(int index)
        {
            // Unity throws for an index past the last child instead.
            while (children.Count <= index)
                new GameObject(name + "/" + children.Count).transform.SetParent(this, false);
            return children[index];
        }

        public void SetAsLastSibling()
        {
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Add(this);
        }

        public Vector3 position
        {
            // World position is the plain sum of local positions up the chain, with no parent
            // scale applied, while Unity also applies each parent's scale and rotation.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// The rect's corner is always at 0,0 here, while Unity places it at minus the pivot times
        /// the size.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
    }
}

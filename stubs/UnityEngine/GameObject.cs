// Stand-in for Unity's GameObject and Transform: a plain replacement written for this project,
// not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            PlayerLoop.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Activating wakes the behaviours that were never awake; deactivating stops coroutines.</summary>
        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            if (value)
                Awaken();
            else
                foreach (MonoBehaviour b in Behaviours())
                    b.StopAllCoroutines();
        }

        public static GameObject Find(string name) => PlayerLoop.objects.Find(o => o.name == name && o.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => PlayerLoop.objects.Find(o => o.tag == tag && o.activeInHierarchy);

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found && !c.destroyed)
                    return found;
            return default;
        }

        /// <summary>Adds the types of [RequireComponent] first; Awake runs now if the object is active.</summary>
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Require(typeof(T));
            Awaken();
            return component;
        }

        Component Require(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Exists(c => r.type.IsInstanceOfType(c)))
                    Require(r.type);
            return Attach(type);
        }

        Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b)
                    yield return b;
            foreach (Transform child in transform)
                foreach (MonoBehaviour b in child.gameObject.Behaviours())
                    yield return b;
        }

        internal void Awaken()
        {
            foreach (MonoBehaviour b in Behaviours())
                if (!b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
        }

        internal GameObject Copy(Dictionary<object, object> map)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, active = active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components)
                if (!(c is Transform))
                    map[c] = copy.Attach(c.GetType());
            foreach (Transform child in transform)
                child.gameObject.Copy(map).transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _position;

        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        /// <summary>The world position; children move with it.</summary>
        public Vector3 position
        {
            get => _position;
            set
            {
                Vector3 delta = value - _position;
                _position = value;
                foreach (Transform child in children)
                    child.position += delta;
            }
        }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}

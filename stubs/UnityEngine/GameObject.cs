// Stand-in for Unity's GameObject: components, tag, activation (Awake, OnEnable, OnDisable) and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool building;
        internal bool isPrefab;
        bool wasActive;

        /// <summary>
        /// Any string can be set as the tag in this stub, unlike Unity, which throws when the tag
        /// is not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Host.objects.Add(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform)) AddComponent(type);
            }
        }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isPrefab || !activeSelfField) return false;
                Transform parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            activeSelfField = value;
            Activate();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Activate();
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isPrefab) return;
            if (!includeInactive && isPrefab && !activeSelf) return;
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children) child.gameObject.Collect(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>
        /// Messages go to every MonoBehaviour here even when the object is inactive, unlike Unity,
        /// which sends none to inactive objects; a name with no receiving method passes silently,
        /// where Unity's default RequireReceiver option logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb) Messages.Send(mb, methodName, value);
            }
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
            {
                foreach (GameObject go in child.gameObject.Hierarchy()) yield return go;
            }
        }

        // Brings the messages up to date after a change of activation, parent or components:
        // Awake and OnEnable when a behaviour becomes active, OnDisable when it stops.
        internal void Activate()
        {
            Transform parent = transform.parent;
            if (building || (parent != null && parent.gameObject.building)) return;
            foreach (GameObject go in Hierarchy().ToArray())
            {
                go.Refresh();
            }
        }

        void Refresh()
        {
            bool active = activeInHierarchy;
            if (active)
            {
                wasActive = true;
                foreach (Component c in components.ToArray())
                {
                    if (c is Behaviour b && !c.destroyed && activeInHierarchy) b.Wake();
                }
            }
            else if (wasActive)
            {
                wasActive = false;
                foreach (Component c in components.ToArray())
                {
                    if (c is Behaviour b) b.Sleep();
                }
            }
        }

        internal void RemoveComponent(Component c)
        {
            c.destroyed = true;
            if (c is Behaviour b) b.Sleep();
            components.Remove(c);
        }

        internal void DestroyHierarchy()
        {
            if (destroyed) return;
            transform.SetParent(null, true);
            foreach (GameObject go in Hierarchy().Reverse().ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    c.destroyed = true;
                    if (c is Behaviour b) b.Sleep();
                }
                go.destroyed = true;
                Host.objects.Remove(go);
            }
        }
    }
}

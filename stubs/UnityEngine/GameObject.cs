// Stand-in for UnityEngine.GameObject: a real hierarchy of objects with their components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keepOnLoad;

        /// <summary>An object the stand-in made for an unwritten scene or prefab: it makes what is asked of it.</summary>
        public bool placeholder;

        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            // Unity gives a new GameObject a plain Transform, while every object here gets a
            // RectTransform.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Runtime.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Runtime.Activated(this);
            if (was && !activeInHierarchy) Runtime.Deactivated(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (placeholder) Runtime.Fill(c, 0);
            Runtime.Added(c);
            return c;
        }

        internal Component GetComponentRaw(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public Component GetComponent(Type type)
        {
            Component c = GetComponentRaw(type);
            // Unity returns null for a missing component, while a placeholder here adds the
            // component and returns it.
            if (c == null && placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !destroyed)
            {
                c = AddComponent(type);
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        /// <summary>A placeholder with no such component in its tree adds it to itself.</summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponentInChildren<T>(false);
            if (found == null && placeholder) found = GetComponent<T>();
            return found;
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (activeInHierarchy || includeInactive)
            {
                if (GetComponentRaw(typeof(T)) is T own) return own;
                foreach (Transform child in transform.children)
                {
                    T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                    if (found != null) return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!activeInHierarchy && !includeInactive) return;
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) list.Add(t);
            }
            foreach (Transform child in transform.children) child.gameObject.Collect(list, includeInactive);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        /// <summary>The first active object of the scene with that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Runtime.objects)
            {
                // Only whole names match here, while Unity's Find also accepts a slash-separated
                // path.
                if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }
    }
}

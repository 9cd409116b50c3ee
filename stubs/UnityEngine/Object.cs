// Stand-in for UnityEngine.Object: a destroyed object converts to false and equals null, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name;
        internal bool destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static implicit operator bool(Object o) { return Alive(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            if (!la || !lb) return !la && !lb;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !Alive(this)); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        /// <summary>Destroys the object at the end of the frame (after t seconds of game time).</summary>
        public static void Destroy(Object obj, float t = 0f) { Runtime.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original) { return Runtime.Instantiate(original, null); }

        /// <summary>
        /// Only components are searched, so T of GameObject always gives null here, unlike Unity.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in new List<GameObject>(Runtime.objects))
            {
                if (go.activeInHierarchy && go.GetComponentRaw(typeof(T)) is T found) return found;
            }
            return null;
        }
    }
}

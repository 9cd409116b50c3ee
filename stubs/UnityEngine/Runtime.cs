// Stand-in for Unity's player loop: frames on a simulated clock, life cycle calls, coroutines,
// end-of-frame destruction and scene loading, and the placeholders made for unwritten scenes and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Runtime
    {
        /// <summary>Game seconds a frame.</summary>
        public static float frameStep = 0.05f;
        public static int frame;
        public static double now;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();

        /// <summary>Errors the game's code threw, as Unity's console would show them.</summary>
        public static readonly List<string> errors = new List<string>();

        /// <summary>The scene being played and the one asked for at the end of this frame.</summary>
        public static string sceneName;
        public static string pendingScene;

        /// <summary>Set by the player: builds the named scene's root objects.</summary>
        public static Action<string> sceneBuilder;

        /// <summary>Set by the player: how many elements a placeholder's array or list field gets (type, field).</summary>
        public static Func<Type, string, int> fillLength = (t, f) => 0;

        /// <summary>Set by the player: how many blank sprites Resources.LoadAll gives for a path.</summary>
        public static Func<string, int> loadAllCount = p => 1;

        /// <summary>The folder that holds Resources/.</summary>
        public static string resourcesPath = "Resources";

        /// <summary>Destroys every object and clears the clock, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            errors.Clear();
            Resources.cache.Clear();
            frame = 0;
            now = 0;
            sceneName = pendingScene = null;
            Camera.current = null;
            Input.Clear();
        }

        public static void LoadScene(string name) { pendingScene = name; }

        public static void Error(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
            // Unity's console collapses repeats: each distinct error is printed once.
            if (!errors.Contains(text)) Console.Error.WriteLine(text);
            errors.Add(text);
        }

        /// <summary>One frame: Start for new behaviours, Update, coroutines, then destruction and scene loading.</summary>
        public static void Frame()
        {
            // Unlike Unity's loop, a frame here sends only Awake, Start and Update, and never
            // OnEnable, OnDisable, OnDestroy, LateUpdate or FixedUpdate.
            frame++;
            // Game time advances by the fixed frameStep each frame, not by measured real time as
            // in Unity.
            Time.deltaTime = frameStep;
            now += Time.deltaTime;
            Input.BeginFrame();
            List<MonoBehaviour> list = new List<MonoBehaviour>(behaviours);
            foreach (MonoBehaviour b in list)
            {
                if (b.destroyed || b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                object r = Call(b, "Start");
                if (r is IEnumerator e) b.StartCoroutine(e);
            }
            foreach (MonoBehaviour b in list)
            {
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Call(b, "Update");
            }
            foreach (Coroutine co in new List<Coroutine>(coroutines)) Step(co);
            coroutines.RemoveAll(c => c.done);
            behaviours.RemoveAll(b => b.destroyed);
            foreach (KeyValuePair<Object, double> d in new List<KeyValuePair<Object, double>>(destroyQueue))
            {
                if (d.Value <= now + 1e-6)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            Input.EndFrame();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject go in new List<GameObject>(objects))
                {
                    if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
                }
                sceneName = name;
                if (sceneBuilder != null) sceneBuilder(name);
            }
        }

        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static object Call(MonoBehaviour b, string method)
        {
            string key = b.GetType().FullName + "." + method;
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = b.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(b, null);
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                if (c.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
        }

        internal static void Activated(GameObject go)
        {
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
        }

        /// <summary>As in Unity, an object that goes inactive stops the coroutines of its behaviours.</summary>
        internal static void Deactivated(GameObject go)
        {
            foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true)) StopAllCoroutines(b);
        }

        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            // Unity logs an error when a coroutine is started on an inactive object, while this
            // stub runs nothing and silently returns a finished coroutine.
            if (!owner.gameObject.activeInHierarchy)
            {
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner)) co.done = true;
            }
        }

        private static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner.destroyed) { co.done = true; return; }
                if (co.waitFor != null)
                {
                    if (!co.waitFor.done) return;
                    co.waitFor = null;
                }
                if (co.waitUntil != null)
                {
                    if (!co.waitUntil()) return;
                    co.waitUntil = null;
                }
                if (co.resumeTime > now + 1e-6 || co.yieldFrame >= frame) return;
                if (co.stack.Count == 0) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Error(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) co.stack.Push(nested);
                else if (y is Coroutine other) co.waitFor = other;
                else if (y is WaitForSeconds w) { co.resumeTime = now + w.seconds; co.yieldFrame = frame; }
                else if (y is WaitUntil u) co.waitUntil = u.predicate;
                else co.yieldFrame = frame;
            }
        }

        public static void Destroy(Object obj, float t)
        {
            if (Object.Alive(obj)) destroyQueue.Add(new KeyValuePair<Object, double>(obj, now + t));
        }

        private static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in new List<Transform>(go.transform.children)) DestroyNow(child.gameObject);
                foreach (Component c in go.components) c.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Unity refuses to destroy a Transform and logs an error, while here destroying a
                // Transform destroys its whole object.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>A blank placeholder object, child of parent.</summary>
        public static GameObject Blank(string name, Transform parent)
        {
            GameObject go = new GameObject(name) { placeholder = true };
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        private static int fillDepth;

        /// <summary>
        /// Gives a component added to a placeholder blank objects for its unset public engine-object fields,
        /// as the unwritten scene or prefab would have wired them.
        /// </summary>
        internal static void Fill(Component c, int unused)
        {
            // Unity has no such step: a component added in Unity keeps its reference fields unset
            // until something assigns them.
            if (fillDepth > 12) return;
            fillDepth++;
            try
            {
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(HideInInspector), true) || f.IsNotSerialized) continue;
                    Type ft = f.FieldType;
                    object value = f.GetValue(c);
                    if (Fillable(ft))
                    {
                        if (!Object.Alive(value as Object)) f.SetValue(c, Make(ft, f.Name, c));
                    }
                    else if (ft.IsArray && Fillable(ft.GetElementType()) && value == null)
                    {
                        int n = fillLength(c.GetType(), f.Name);
                        Array arr = Array.CreateInstance(ft.GetElementType(), n);
                        for (int i = 0; i < n; i++) arr.SetValue(Make(ft.GetElementType(), f.Name + i, c), i);
                        f.SetValue(c, arr);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Fillable(ft.GetGenericArguments()[0]))
                    {
                        IList list = (IList)(value ?? Activator.CreateInstance(ft));
                        if (list.Count == 0)
                        {
                            int n = fillLength(c.GetType(), f.Name);
                            for (int i = 0; i < n; i++) list.Add(Make(ft.GetGenericArguments()[0], f.Name + i, c));
                        }
                        f.SetValue(c, list);
                    }
                }
            }
            finally
            {
                fillDepth--;
            }
        }

        private static bool Fillable(Type t)
        {
            return t == typeof(GameObject) || t == typeof(Sprite) || t == typeof(Material)
                || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
        }

        private static object Make(Type t, string name, Component owner)
        {
            if (t == typeof(Sprite)) return new Sprite { name = name };
            if (t == typeof(Material)) return new Material { name = name };
            if (typeof(MonoBehaviour).IsAssignableFrom(t))
            {
                for (Transform p = owner.transform; p != null; p = p.parent)
                {
                    Component mine = p.gameObject.GetComponentRaw(t);
                    if (mine != null) return mine;
                }
            }
            GameObject go = Blank(name, owner.transform);
            if (t == typeof(GameObject)) return go;
            if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
            return go.GetComponent(t);
        }

        /// <summary>A copy of the object tree and its components' fields, references inside the tree pointed at the copies.</summary>
        internal static Object Instantiate(Object original, Transform parent)
        {
            // Every field is copied here, private and non-serialized ones included, while Unity's
            // clone carries only serialized fields.
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            if (source == null) return original.ShallowCopy();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> copies = new List<Component>();
            GameObject copy = Copy(source, parent, map, copies);
            copy.name = source.name + "(Clone)";
            foreach (Component c in copies) Remap(c, map);
            foreach (Component c in copies) Added(c);
            if (original is Component) return map[original];
            return copy;
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> copies)
        {
            GameObject go = new GameObject(source.name) { placeholder = source.placeholder, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localEulerAngles = source.transform.localEulerAngles;
            if (go.transform is RectTransform rt && source.transform is RectTransform srt) rt.sizeDelta = srt.sizeDelta;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component k = (Component)c.ShallowCopy();
                k.gameObject = go;
                if (k is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
                go.components.Add(k);
                map[c] = k;
                copies.Add(k);
            }
            foreach (Transform child in source.transform.children) Copy(child.gameObject, go.transform, map, copies);
            return go;
        }

        private static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
                    else if (v is Array arr && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        Array a2 = (Array)arr.Clone();
                        for (int i = 0; i < a2.Length; i++)
                        {
                            if (a2.GetValue(i) is Object e && map.TryGetValue(e, out Object ne)) a2.SetValue(ne, i);
                        }
                        f.SetValue(c, a2);
                    }
                    else if (v is IList list && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        IList l2 = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (object e in list) l2.Add(e is Object eo && map.TryGetValue(eo, out Object ne) ? ne : e);
                        f.SetValue(c, l2);
                    }
                }
            }
        }
    }
}

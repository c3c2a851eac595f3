// A plain stand-in for the Unity engine: the loop that loads scenes, copies prefabs, sends the
// scripts' messages and runs the frames. The player registers the scenes and drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, List<FieldInfo>> copiedFields = new Dictionary<Type, List<FieldInfo>>();
        // While above zero, new components wait for the Awake that follows the build.
        static int building;
        static string nextScene;

        // Each scene's builder, by the name that Application.LoadLevel takes.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        public static string SceneName { get; private set; }

        // The scene's objects and those kept across loads, in the order they were made; no prefabs.
        public static IReadOnlyList<GameObject> Objects { get { return live; } }

        // Turns an object that a scene builder made into a prefab: outside the scene, never sent a message.
        public static GameObject Prefab(GameObject root)
        {
            foreach (GameObject o in Tree(root)) live.Remove(o);
            return root;
        }

        // A fresh start of the program: no objects at all, the time at zero.
        public static void Reset()
        {
            foreach (GameObject o in live.ToArray())
                if (o.transform.parent is null) Kill(o);
            live.Clear();
            doomed.Clear();
            nextScene = null;
            Time.time = 0;
        }

        // Destroys every object not kept, builds the scene, then runs each new object's Awake.
        public static void LoadScene(string name)
        {
            nextScene = null;
            foreach (GameObject o in live.ToArray())
                if (o.transform.parent is null && !o.kept) Kill(o);
            live.RemoveAll(o => o.destroyed);
            SceneName = name;
            int first = live.Count;
            building++;
            Scenes[name]();
            building--;
            AwakeAll(live.GetRange(first, live.Count - first));
        }

        // One frame: time moves on by deltaTime, then Start where due, FixedUpdate, the physics
        // step, Update, the destruction of what was destroyed, and a level load that was asked for.
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            GameObject[] now = live.ToArray();
            Each(now, m =>
            {
                if (m.started) return;
                m.started = true;
                Send(m, "Start");
            });
            Each(now, m => Send(m, "FixedUpdate"));
            foreach (GameObject o in now)
                if (!o.destroyed && o.activeInHierarchy && o.GetComponent<Rigidbody>() is Rigidbody body)
                    o.transform.position += body.velocity * Time.deltaTime;
            Each(now, m => Send(m, "Update"));
            Input.EndFrame();
            foreach (GameObject o in doomed.ToArray()) Kill(o);
            doomed.Clear();
            live.RemoveAll(o => o.destroyed);
            if (nextScene != null) LoadScene(nextScene);
        }

        internal static void RequestLoad(string name) { nextScene = name; }

        internal static void Created(GameObject o) { live.Add(o); }

        internal static void Added(Component component)
        {
            if (building == 0 && component is MonoBehaviour m) Awake(m);
        }

        internal static void Destroy(Object obj)
        {
            if (obj is GameObject o && !o.destroyed) doomed.Add(o);
        }

        internal static void Keep(Object target)
        {
            Transform t = target is Component c ? c.transform : ((GameObject)target).transform;
            while (!(t.parent is null)) t = t.parent;
            t.gameObject.kept = true;
        }

        internal static Object Find(Type type)
        {
            foreach (GameObject o in live)
                if (o.activeInHierarchy)
                    foreach (Component c in o.components)
                        if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        internal static Bounds Box(Transform t) { return new Bounds(t.position, t.lossyScale); }

        // Copies the object with its children and components; references into the original point
        // at their copies, other references stay. The copy's Awake runs at once.
        internal static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            building++;
            GameObject copy = Copy(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    foreach (FieldInfo f in CopiedFields(from.GetType()))
                        f.SetValue(pair.Value, Remap(f.GetValue(from), map));
            building--;
            if (building == 0) AwakeAll(Tree(copy));
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            copy.transform.localScale = source.transform.localScale;
            if (!(parent is null)) copy.transform.SetParent(parent);
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        // The fields that a copy takes: a script's public fields, and the engine's own state.
        static List<FieldInfo> CopiedFields(Type type)
        {
            if (copiedFields.TryGetValue(type, out List<FieldInfo> fields)) return fields;
            fields = new List<FieldInfo>();
            for (Type t = type; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AnyInstance))
                    if (f.IsPublic || t.Assembly == typeof(Engine).Assembly) fields.Add(f);
            copiedFields[type] = fields;
            return fields;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            Type type = value?.GetType();
            if (value is IList list && type.IsGenericType && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        static List<GameObject> Tree(GameObject root)
        {
            List<GameObject> all = new List<GameObject> { root };
            for (int i = 0; i < all.Count; i++)
                foreach (Transform child in all[i].transform.children) all.Add(child.gameObject);
            return all;
        }

        static void AwakeAll(List<GameObject> objects)
        {
            foreach (GameObject o in objects)
                foreach (Component c in o.components.ToArray())
                    if (c is MonoBehaviour m && !m.awoken && !o.destroyed) Awake(m);
        }

        static void Awake(MonoBehaviour m)
        {
            m.awoken = true;
            Send(m, "Awake");
        }

        static void Each(GameObject[] objects, Action<MonoBehaviour> send)
        {
            foreach (GameObject o in objects)
                if (!o.destroyed && o.activeInHierarchy)
                    foreach (Component c in o.components.ToArray())
                        if (c is MonoBehaviour m) send(m);
        }

        static void Kill(GameObject o)
        {
            if (o.destroyed) return;
            foreach (Transform child in o.transform.children.ToArray()) Kill(child.gameObject);
            foreach (Component c in o.components)
                if (c is MonoBehaviour m && m.awoken) Send(m, "OnDestroy");
            foreach (Component c in o.components) c.destroyed = true;
            o.destroyed = true;
            o.transform.SetParent(null);
        }

        // Calls the script's message by name, whatever its access, the most derived class first.
        // An exception is logged and the frame goes on, as in Unity.
        internal static void Send(MonoBehaviour target, string message)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method is null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, AnyInstance, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            if (method is null) return;
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }
}

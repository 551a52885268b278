// Engine stand-in (UnityEngine): scenes built from the player's scene table, and the serializer's object copying
// (Instantiate, default values of serialized fields, wiring of null scene references).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        public string name => SceneManager.NameOf(m_Handle);
        public bool IsValid() => m_Handle != 0;
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return Engine.Objects.Where(o => o.m_Scene == h && o.transform.m_Parent == null).ToArray();
        }
        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
    }

    /// <summary>
    /// Scenes come from SceneTable (stand-in extra): scene name → builder creating its root objects.
    /// LoadScene applies at the next frame: objects not kept by DontDestroyOnLoad are destroyed, the builder
    /// runs, still-null serialized references are wired, then Awake/OnEnable run.
    /// </summary>
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> SceneTable = new Dictionary<string, Action>();
        internal const int DontDestroyHandle = -1;
        const int FirstHandle = 1;
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string> { { DontDestroyHandle, "DontDestroyOnLoad" }, { FirstHandle, "" } };
        static int s_Active = FirstHandle, s_Next = FirstHandle;
        static string s_Pending;

        internal static int ActiveHandle => s_Active;
        internal static string NameOf(int handle) => s_Names.TryGetValue(handle, out string n) ? n : null;
        internal static Scene SceneFor(int handle) => new Scene(handle);

        public static Scene GetActiveScene() => new Scene(s_Active);
        public static Scene GetSceneByName(string name) => NameOf(s_Active) == name ? new Scene(s_Active) : default;

        public static void LoadScene(string sceneName)
        {
            if (sceneName == null || !SceneTable.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            s_Pending = sceneName;
        }

        internal static void ApplyPending()
        {
            string sceneName = s_Pending;
            if (sceneName == null) return;
            s_Pending = null;
            foreach (GameObject root in Engine.Objects.Where(o => o.transform.m_Parent == null && o.m_Scene != DontDestroyHandle).ToArray())
                Engine.DestroyNow(root);
            s_Names.Remove(s_Active);
            s_Active = ++s_Next;
            s_Names[s_Active] = sceneName;
            Engine.Loading++;
            try
            {
                if (SceneTable.TryGetValue(sceneName, out Action builder) && builder != null) Engine.Guard(builder, null);
                Cloner.FillSceneReferences();
            }
            finally { Engine.Loading--; }
            List<GameObject> built = Engine.Objects.Where(o => o.m_Pending).ToList();
            foreach (GameObject go in built) go.m_Pending = false;
            foreach (GameObject go in built)
                if (go.transform.m_Parent == null || built.Contains(go.transform.m_Parent.m_GameObject) == false) Engine.Refresh(go);
        }

        internal static void ResetState()
        {
            s_Names.Clear();
            s_Names[DontDestroyHandle] = "DontDestroyOnLoad";
            s_Names[FirstHandle] = "";
            s_Active = s_Next = FirstHandle;
            s_Pending = null;
        }
    }
}

namespace UnityEngine
{
    /// <summary>Marks an engine component's reference field that a loaded scene has wired (e.g. Dropdown.captionText).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class FillAttribute : Attribute { }

    /// <summary>The serializer's rules: which fields are serialized, how values copy, and scene reference wiring.</summary>
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static bool IsEngineType(Type t) => t.Assembly == s_Engine;

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Through this recursion, arrays of arrays and lists of lists count as serializable
            // here, unlike Unity, whose serializer skips jagged arrays and nested lists.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>Serialized fields: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable
        /// type; for the engine's own types every field not marked [NonSerialized].</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out FieldInfo[] fs)) return fs;
                var list = new List<FieldInfo>();
                for (Type k = type; k != null && k != typeof(object); k = k.BaseType)
                    list.InsertRange(0, k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                            && (IsEngineType(k) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType))))
                        .OrderBy(f => f.MetadataToken));
                return s_Fields[type] = list.ToArray();
            }
        }

        internal static object Create(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static Type Concrete(Type t)
        {
            if (t == typeof(UI.Graphic) || t == typeof(UI.MaskableGraphic)) return typeof(UI.Image);
            if (t == typeof(UI.Selectable)) return typeof(UI.Button);
            if (t == typeof(Texture)) return typeof(Texture2D);
            return t.IsAbstract ? null : t;
        }

        // ---- defaults: the serializer never leaves a string, array, list or serializable class null ----
        internal static void ApplySerializedDefaults(object target, int depth = 0)
        {
            if (IsEngineType(target.GetType()) || depth > 7) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                Type t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsClass && depth < 7) { v = Create(t); ApplySerializedDefaults(v, depth + 1); }
                if (v != null) f.SetValue(target, v);
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (srcGo == null)
            {
                var copy = (Object)Create(original.GetType());
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            bool loading = Engine.Loading > 0;
            var pairs = new List<KeyValuePair<Component, Component>>();
            var clones = new List<GameObject>();
            GameObject root = CreateTree(srcGo, null, map, pairs, clones);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            root.name = srcGo.name + "(Clone)";
            Transform rt = root.transform;
            if (worldSpace && pos == null) { rt.m_LocalPosition = srcGo.transform.position; rt.m_LocalRotation = srcGo.transform.rotation; rt.m_LocalScale = srcGo.transform.lossyScale; }
            if (parent != null) rt.SetParent(parent, worldSpace);
            if (pos != null) { rt.position = pos.Value; rt.rotation = rot ?? Quaternion.identity; }
            if (!loading)
            {
                foreach (GameObject g in clones) g.m_Pending = false;
                Engine.Refresh(root);
            }
            return map[original];
        }

        static GameObject CreateTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, List<GameObject> clones)
        {
            var g = new GameObject(s.name) { m_ActiveSelf = s.m_ActiveSelf, m_Pending = true };
            clones.Add(g);
            if (parent != null) g.transform.SetParent(parent, false);
            map[s] = g;
            map[s.transform] = g.transform;
            pairs.Add(new KeyValuePair<Component, Component>(s.transform, g.transform));
            foreach (Component c in s.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Create(c.GetType());
                nc.m_GameObject = g;
                g.m_Components.Add(nc);
                if (nc is MonoBehaviour mb) Engine.Behaviours.Add(mb);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in s.transform.m_Children.ToArray())
                CreateTree(child.m_GameObject, g.transform, map, pairs, clones);
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        /// <summary>Copies a serialized value: references into the copied tree point at the copies, other
        /// objects are shared, arrays, lists and serializable classes are copied.</summary>
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            // A struct is handed back as the same value, so any list, array or class object inside
            // it is shared with the original. Unity's serializer copies a struct's serialized
            // fields one by one, so there the clone gets its own containers.
            if (t.IsValueType || v is string) return v;
            if (v is UnityEventBase ev) return ev.CloneFor(map);
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Create(t);
                foreach (object e in list) n.Add(CopyValue(e, map, depth));
                return n;
            }
            if (depth < 10 && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
            {
                object n = Create(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }

        // ---- scene references ----
        sealed class Fill
        {
            public List<Component> Existing;
            public readonly Queue<Component> Queue = new Queue<Component>();
            public readonly HashSet<GameObject> Made = new HashSet<GameObject>();
        }

        /// <summary>Wires every still-null serialized reference of the new scene's components: a project component
        /// type already present (built by the scene's builder, or kept by DontDestroyOnLoad) is referenced, except
        /// graphics; otherwise a new child object named after the field holds a new instance (blank placeholders
        /// for sprites, textures, clips and materials). Chains of made objects stop 6 levels deep.</summary>
        internal static void FillSceneReferences()
        {
            List<GameObject> built = Engine.Objects.Where(o => o.m_Pending).ToList();
            var fill = new Fill
            {
                Existing = built.Concat(Engine.Objects.Where(o => !o.m_Pending && o.m_Scene == SceneManagement.SceneManager.DontDestroyHandle))
                    .SelectMany(o => o.m_Components).Where(c => !IsEngineType(c.GetType()) && !(c is UI.Graphic) && !c.m_Destroyed).ToList()
            };
            foreach (Component c in built.SelectMany(o => o.m_Components)) fill.Queue.Enqueue(c);
            while (fill.Queue.Count > 0)
            {
                Component c = fill.Queue.Dequeue();
                if (!c.m_Destroyed) FillObject(c, c.gameObject, fill, 0);
            }
        }

        static void FillObject(object target, GameObject owner, Fill fill, int depth)
        {
            bool engine = IsEngineType(target.GetType());
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.IsDefined(typeof(HideInInspector), true) || (engine && !f.IsDefined(typeof(FillAttribute), false))) continue;
                object v = f.GetValue(target);
                if (typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    if (v == null) f.SetValue(target, Make(f.FieldType, f.Name, owner, fill));
                }
                else if (v != null && depth < 5 && !engine && !(v is UnityEventBase) && !f.FieldType.IsValueType && f.FieldType != typeof(string)
                         && f.FieldType.IsDefined(typeof(SerializableAttribute), false))
                    FillObject(v, owner, fill, depth + 1);
            }
        }

        static Object Make(Type t, string name, GameObject owner, Fill fill)
        {
            if (typeof(Component).IsAssignableFrom(t) && !IsEngineType(t) && !typeof(UI.Graphic).IsAssignableFrom(t))
            {
                Component found = fill.Existing.FirstOrDefault(t.IsInstanceOfType);
                if (found != null) return found;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                Type make = typeof(Component).IsAssignableFrom(t) ? Concrete(t) : t;
                int depth = 0;
                for (Transform p = owner.transform; p != null; p = p.m_Parent) if (fill.Made.Contains(p.m_GameObject)) depth++;
                if (make == null || depth >= 6) return null;
                var g = new GameObject(name);
                fill.Made.Add(g);
                g.transform.SetParent(owner.transform, false);
                if (make == typeof(GameObject)) return g;
                Component comp = typeof(Transform).IsAssignableFrom(make) ? g.transform : g.AddComponent(make);
                foreach (Component cc in g.m_Components) fill.Queue.Enqueue(cc);
                return comp;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t)) { ScriptableObject so = ScriptableObject.CreateInstance(t); if (so) so.name = name; return so; }
            Type asset = Concrete(t);
            if (asset == null || !(asset == typeof(Sprite) || typeof(Texture).IsAssignableFrom(asset) || asset == typeof(AudioClip) || asset == typeof(Material))) return null;
            Object a = asset == typeof(Sprite) ? Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f)) : (Object)Create(asset);
            a.name = name;
            return a;
        }
    }
}

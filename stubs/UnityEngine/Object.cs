// Stand-in for UnityEngine.Object: names, ids, destroyed objects equal null, Destroy/Instantiate/Find and HideFlags.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

    public class Object
    {
        static int lastId;
        int id = ++lastId;
        string objName = "";
        internal bool destroyed;

        public string name { get { return EngineName; } set { EngineName = value; } }
        internal virtual string EngineName { get { return objName; } set { objName = value ?? ""; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return (other == null || other is Object) && this == other as Object; }

        static bool Dead(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { bool an = Dead(a), bn = Dead(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// allowDestroyingAssets is ignored and the object is destroyed either way, whereas Unity
        /// refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The flag is set on any GameObject, child or root, whereas Unity keeps only root
            // objects across loads and warns when given a child.
            if ((object)go != null) go.keepOnLoad = true;
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
        internal Object CopyOf() { Object o = (Object)MemberwiseClone(); o.id = ++lastId; return o; }

        public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.comps) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            Array arr = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }
    }

    // Instantiate's deep copy: the hierarchy with its components; fields copied by reflection, references inside remapped.
    static class Cloner
    {
        static readonly HashSet<Type> core = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // An original with no GameObject behind it gets a shallow MemberwiseClone, so its
            // reference-type fields are shared with the original, whereas Unity deep-copies the
            // serialized data of such objects.
            if ((object)src == null) { Object copy = original.CopyOf(); copy.name = original.name + "(Clone)"; return copy; }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject root = CloneTree(src, null, map, sources);
            foreach (Component s in sources) CopyFields(s, map[s], map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = pos ?? src.transform.position;
            root.transform.localRotation = rot ?? src.transform.rotation;
            root.SetActive(src.activeSelf);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, object> map, List<Component> sources)
        {
            GameObject g = new GameObject(s.name);
            g.tag = s.tag; g.layer = s.layer;
            g.activeSelfFlag = (object)parent != null && s.activeSelf;
            map[s] = g; map[s.transform] = g.transform;
            g.transform.localScale = s.transform.localScale;
            if ((object)parent != null)
            {
                g.transform.RawParent(parent);
                g.transform.localPosition = s.transform.localPosition;
                g.transform.localRotation = s.transform.localRotation;
            }
            foreach (Component c in s.comps)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
                g.Attach(n);
                map[c] = n; sources.Add(c);
            }
            foreach (Transform ch in s.transform.children) CloneTree(ch.gameObject, g.transform, map, sources);
            return g;
        }

        static void CopyFields(object s, object d, Dictionary<object, object> map)
        {
            bool script = s is MonoBehaviour;
            for (Type t = s.GetType(); !core.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Auto-property backing fields are copied here even without SerializeField,
                    // unlike Unity's serializer, which skips them.
                    if (script && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !f.Name.EndsWith("k__BackingField")) continue;
                    f.SetValue(d, CopyValue(f.GetValue(s), map));
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string) return v;
            object seen;
            if (map.TryGetValue(v, out seen)) return seen;
            if (v is Object) return v;
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (v is Array a && a.Rank == 1)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (object e in (IList)v) n.Add(CopyValue(e, map));
                return n;
            }
            if ((t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System"))
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(Fields))
                        if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(n, CopyValue(f.GetValue(v), map));
                return n;
            }
            // Any other reference, such as a Dictionary or an unserializable class, is shared
            // between original and clone, whereas Unity copies only serialized data and leaves
            // such fields at the clone's own defaults.
            return v;
        }
    }
}

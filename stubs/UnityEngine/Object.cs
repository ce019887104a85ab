// Stand-in for UnityEngine's Object (Unity is not on this machine): names, destroyed-equals-null, Destroy, Instantiate, finding.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static bool operator ==(Object x, Object y) {
            bool xn = (object)x == null || x.destroyed, yn = (object)y == null || y.destroyed;
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => exists != null;

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) {
            if (obj == null) return;
            if (t > 0) Engine.timed.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
            else Engine.doomed.Add(obj);
        }

        /// <summary>
        /// This marks any GameObject to keep, even one that has a parent, while Unity only keeps
        /// root objects (and components on them) and just warns for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.keep = true;
        }

        public static Object FindObjectOfType(Type type) {
            foreach (Object o in Found(type)) return o;
            return null;
        }
        public static Object[] FindObjectsOfType(Type type) => new List<Object>(Found(type)).ToArray();
        /// <summary>
        /// Only components on active GameObjects are searched, so asking for the GameObject type
        /// itself finds nothing here, while Unity returns the active GameObjects.
        /// </summary>
        static IEnumerable<Object> Found(Type type) {
            List<GameObject> all = GameObject.all;
            for (int i = 0; i < all.Count; i++)
                if (all[i].active)
                    foreach (Component c in all[i].components)
                        if (type.IsInstanceOfType(c)) yield return c;
        }

        // Instantiate copies the whole tree as Unity's serialiser would: every field of every object in it; Objects
        // inside the tree are remapped to their copies, arrays / List<T> / [Serializable] plain classes are copied,
        // other references are shared (engine types) or left as the script's constructor made them (game types).
        public static Object Instantiate(Object original) => Copy(original, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Copy(original, t => { t.position = position; t.rotation = rotation; });

        static Object Copy(Object original, Action<Transform> place) {
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var olds = new List<Object>();
            var tree = new List<GameObject>();
            root.tr.Tree(tree);
            foreach (GameObject g in tree) {
                map[g] = new GameObject(true);
                olds.Add(g);
                foreach (Component c in g.components) {
                    map[c] = Activator.CreateInstance(c.GetType(), true);
                    olds.Add(c);
                }
            }
            // Every field is copied, private and [NonSerialized] ones included, while Unity's
            // Instantiate only carries public or [SerializeField] fields and leaves the rest as
            // the constructor set them.
            foreach (Object o in olds) CopyFields(o, map[o], map);
            GameObject copy = (GameObject)map[root];
            copy.tr.par = null;
            copy.name = root.name + "(Clone)";
            place?.Invoke(copy.tr);
            foreach (Object o in olds) {
                if (map[o] is GameObject ng) {
                    ng.keep = false;
                    if (ng.prefab) ng.Unprefab();
                }
                if (map[o] is MonoBehaviour mb) {
                    mb.awoken = mb.started = mb.onEnabled = false;
                    Engine.behaviours.Add(mb);
                }
            }
            foreach (GameObject g in tree) {
                GameObject ng = (GameObject)map[g];
                if (ng.active)
                    foreach (Component c in ng.components.ToArray())
                        if (c is MonoBehaviour mb) Engine.Activate(mb);
            }
            return (Object)map[original];
        }

        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] FieldsOf(Type t) {
            if (!fields.TryGetValue(t, out FieldInfo[] fs)) {
                var l = new List<FieldInfo>();
                for (Type k = t; k != null; k = k.BaseType)
                    l.AddRange(k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                fields[t] = fs = l.ToArray();
            }
            return fs;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map) {
            foreach (FieldInfo f in FieldsOf(src.GetType())) {
                object v = f.GetValue(src);
                if (CopyValue(v, map, out object r) || f.DeclaringType.Assembly == typeof(Object).Assembly) f.SetValue(dst, r);
            }
        }

        // false (r = v) for a reference Unity would not serialise.
        static bool CopyValue(object v, Dictionary<object, object> map, out object r) {
            r = v;
            if (v == null || v is string) return true;
            // Because each copied object is recorded in map, two fields that share one plain
            // object still share its single copy in the clone, whereas Unity's serialiser gives
            // each such field its own copy.
            if (map.TryGetValue(v, out r)) return true;
            r = v;
            if (v is Object) return true;
            Type t = v.GetType();
            if (t.IsValueType) {
                if (Deep(t)) CopyFields(v, v, map);
                return true;
            }
            if (v is Array a) {
                if (a.Rank != 1) return false;
                Array n = (Array)a.Clone();
                map[v] = r = n;
                Type e = t.GetElementType();
                if (e.IsValueType ? Deep(e) : e != typeof(string))
                    for (int i = 0; i < n.Length; i++) {
                        CopyValue(a.GetValue(i), map, out object x);
                        n.SetValue(x, i);
                    }
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                IList n = (IList)Activator.CreateInstance(t);
                map[v] = r = n;
                foreach (object x in (IList)v) {
                    CopyValue(x, map, out object y);
                    n.Add(y);
                }
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && !(t.Namespace ?? "").StartsWith("System")) {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[v] = r = n;
                CopyFields(v, n, map);
                return true;
            }
            return false;
        }

        // A struct that holds a reference somewhere and so needs a field-by-field copy.
        static readonly Dictionary<Type, bool> deep = new Dictionary<Type, bool>();
        static bool Deep(Type t) {
            if (t.IsPrimitive || t.IsEnum) return false;
            if (!deep.TryGetValue(t, out bool d)) {
                deep[t] = false;
                foreach (FieldInfo f in FieldsOf(t)) {
                    Type ft = f.FieldType;
                    if (ft.IsValueType ? Deep(ft) : ft != typeof(string)) { d = true; break; }
                }
                deep[t] = d;
            }
            return d;
        }
    }

    public class TrackedReference { }
}

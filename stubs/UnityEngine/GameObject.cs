// Stand-in for UnityEngine's GameObject (Unity is not on this machine): components, Unity 3.5 per-object `active`, tags, finding, messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool keep;
        // A prefab is an asset, not a scene object: built inactive, its copies take the active states it was built with.
        internal bool prefab, prefabOn;
        internal void Unprefab() {
            prefab = false;
            on = prefabOn;
        }
        bool on = true;

        public GameObject(string name) {
            this.name = name;
            all.Add(this);
            tr = (Transform)Attach(new Transform());
        }
        internal GameObject(bool bare) { all.Add(this); }

        public Transform transform => tr;
        public Animation animation => GetComponent<Animation>();
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        /// <summary>
        /// Any string can be set here; Unity rejects a tag that is not defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        // Unity 3.5: an object's behaviours run while it itself is active, whatever its parents.
        public bool active {
            get => on;
            set {
                if (on == value) return;
                on = value;
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour mb) {
                        if (value) Engine.Activate(mb);
                        else Engine.Deactivate(mb, true);
                    }
            }
        }
        public void SetActiveRecursively(bool state) {
            active = state;
            foreach (Transform k in tr.kids.ToArray()) k.go.SetActiveRecursively(state);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(string className) {
            Type t = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
                t = a.GetType("UnityEngine." + className) ?? a.GetType(className);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return AddComponent(t);
            }
            Debug.LogError("Can't add component because class '" + className + "' doesn't exist!");
            return null;
        }
        public Component AddComponent(Type componentType) {
            foreach (CustomAttributeData a in componentType.GetCustomAttributesData())
                if (a.AttributeType.Name == "RequireComponent")
                    foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
                        if (arg.Value is Type r && !r.IsAbstract && GetComponent(r) == null) AddComponent(r);
            return Attach((Component)Activator.CreateInstance(componentType, true));
        }
        internal Component Attach(Component c) {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) {
                Engine.behaviours.Add(mb);
                if (on) Engine.Activate(mb);
            }
            return c;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponent(Type type) {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponentInChildren<T>() where T : Component {
            foreach (T c in InChildren<T>(false)) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component =>
            new List<T>(InChildren<T>(includeInactive)).ToArray();
        IEnumerable<T> InChildren<T>(bool inactive) where T : Component {
            if (on || inactive)
                foreach (Component c in components)
                    if (c is T t) yield return t;
            foreach (Transform k in tr.kids)
                foreach (T t in k.go.InChildren<T>(inactive)) yield return t;
        }

        // Messages go to every MonoBehaviour of an active object, enabled or not, as in Unity.
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, Engine.NoArg, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            if (!(on && Engine.Send(this, methodName, value)) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // A name, or a path "a/b" (a leading '/' anchors it at a root), over active objects.
        public static GameObject Find(string name) {
            string[] path = name.Split('/');
            foreach (GameObject g in all)
                if (g.on && Matches(g.tr, path)) return g;
            return null;
        }
        static bool Matches(Transform t, string[] path) {
            for (int i = path.Length - 1; i >= 0; i--) {
                if (i == 0 && path[0] == "" && path.Length > 1) return t == null;
                if (t == null || t.name != path[i]) return false;
                t = t.par;
            }
            return true;
        }
        /// <summary>
        /// An undefined tag gives null here (or an empty array from FindGameObjectsWithTag),
        /// whereas Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => all.Find(g => g.on && g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => all.FindAll(g => g.on && g.tag == tag).ToArray();
    }
}

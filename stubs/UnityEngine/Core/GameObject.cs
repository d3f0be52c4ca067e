// Stand-in for UnityEngine.GameObject: components, tags and layers, activation, Find, SendMessage/BroadcastMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool inWorld;
        internal bool keepOnLoad;
        Transform transformField;

        /// <summary>
        /// A plain field here, so any string is taken; Unity rejects a tag that is not defined.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept here; Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        // inWorld false: a prefab placeholder or a clone under construction, which gets no messages and is not found.
        internal GameObject(string name, bool inWorld)
        {
            this.name = name;
            transformField = new Transform();
            transformField.Bind(this);
            components.Add(transformField);
            if (inWorld) World.AddTree(this);
        }

        public Transform transform { get { return transformField; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformField; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfField) return false;
                return inWorld;
            }
        }

        // Active by its own flag and its parents', whether in the world or a prefab.
        internal bool activeInTree
        {
            get
            {
                for (Transform t = transformField; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            if (was && !value) World.Deactivate(this);
            activeSelfField = value;
            if (!was && activeInHierarchy) World.Activate(this);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Cube) go.AddComponent<BoxCollider>();
            else if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else if (type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder) go.AddComponent<CapsuleCollider>();
            else go.AddComponent<MeshCollider>();
            return go;
        }

        // ---- components
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            Component c = (Component)Cloner.Create(componentType);
            c.Bind(this);
            components.Add(c);
            if (activeInHierarchy) World.Awaken(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { return Collect<T>(this, false, true).ToArray(); }
        public Component[] GetComponents(Type type) { return Collect<Component>(this, false, true).FindAll(c => type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { List<T> l = Collect<T>(this, true, false); return l.Count > 0 ? l[0] : default(T); }
        public T GetComponentInChildren<T>(bool includeInactive) { List<T> l = Collect<T>(this, true, includeInactive); return l.Count > 0 ? l[0] : default(T); }
        public Component GetComponentInChildren(Type type) { return Collect<Component>(this, true, false).Find(c => type.IsInstanceOfType(c)); }
        public T[] GetComponentsInChildren<T>() { return Collect<T>(this, true, false).ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(this, true, includeInactive).ToArray(); }
        public Component[] GetComponentsInChildren(Type type) { return Collect<Component>(this, true, false).FindAll(c => type.IsInstanceOfType(c)).ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return Collect<Component>(this, true, includeInactive).FindAll(c => type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformField; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInTree) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public T[] GetComponentsInParent<T>()
        {
            List<T> list = new List<T>();
            // Every parent counts here, active or not; Unity's GetComponentsInParent with no
            // includeInactive argument leaves out inactive objects, as GetComponentInParent above
            // does.
            for (Transform t = transformField; t != null; t = t.parent)
                list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        static List<T> Collect<T>(GameObject go, bool children, bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInto(go, children, includeInactive, list);
            return list;
        }
        static void CollectInto<T>(GameObject go, bool children, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInTree) return;
            foreach (Component c in go.components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            if (children)
                foreach (Transform child in go.transform.children.ToArray())
                    CollectInto(child.gameObject, true, includeInactive, list);
        }

        // ---- messages
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeInHierarchy && Messages.SendTo(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = transformField; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) received |= Messages.SendTo(t.gameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = Broadcast(this, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            if (!go.activeInHierarchy) return false;
            bool received = Messages.SendTo(go, methodName, parameter);
            foreach (Transform child in go.transform.children.ToArray())
                received |= Broadcast(child.gameObject, methodName, parameter);
            return received;
        }

        // ---- finding
        public static GameObject Find(string name) { return World.Find(name); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined simply matches nothing here, where Unity throws a
            // UnityException.
            return World.objects.FindAll(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }
}

// Stand-in for the Unity engine: GameObject with name, tag, activation (Awake/OnEnable/OnDisable
// as Unity sends them), components (RequireComponent honoured) and lookups by type or tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal int sceneHandle;
        internal bool isAsset;
        internal bool pending;
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.OnCreated(this);
            Transform t = new Transform();
            t.gameObjectRaw = this;
            this.components.Add(t);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public SceneManagement.Scene scene => new SceneManagement.Scene(transform.root.gameObject.sceneHandle);

        internal bool live => !isAsset && !transform.root.gameObject.pending && !destroyed;

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || isAsset)
                {
                    return false;
                }
                Transform parent = transform.parentRaw;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (!live)
            {
                return;
            }
            if (was && !activeInHierarchy)
            {
                Engine.Deactivated(this);
            }
            else if (!was && activeInHierarchy)
            {
                Engine.Activated(this);
            }
        }

        internal void SetActiveRaw(bool value)
        {
            _activeSelf = value;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRaw = this;
            components.Add(c);
            Serializer.FillValues(c);
            if (live)
            {
                Serializer.FillReferences(c);
            }
            if (live && activeInHierarchy)
            {
                Engine.AwakeComponent(c);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.isAsset)
            {
                return;
            }
            if (!includeInactive && go.isAsset && !go.activeSelf)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children.ToList())
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentRaw)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Only the object's own name is compared, so a path with slashes finds nothing here,
        /// whereas Unity walks the hierarchy for such a path.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.AllLive().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.AllLive().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }
}

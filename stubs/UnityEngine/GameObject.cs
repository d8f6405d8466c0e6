// Stand-in for Unity's GameObject: a named node holding components, with its own active flag. AddComponent runs Awake
// and OnEnable when the object is active in the hierarchy (else on its first activation); SetActive sends
// OnEnable/OnDisable down the tree. Find looks up active scene objects by name or "a/b" path. No tags, layers or scenes
// other than the one the Engine keeps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, persistent, isAsset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object gets a RectTransform here, while a new GameObject in Unity gets a plain
            // Transform.
            transform = new RectTransform { gameObjectRef = this };
            components.Add(transform);
            if (!asset) Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// No checks are made here, so a second Transform or a [DisallowMultipleComponent] type is
        /// added; Unity refuses both.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObjectRef = this;
            components.Add(c);
            Engine.Refresh(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, false);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
            {
                if (c is T t && !c.destroyed) list.Add(t);
                if (firstOnly && list.Count > 0) return;
            }
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, includeInactive, list, firstOnly);
                if (firstOnly && list.Count > 0) return;
            }
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (!Engine.Live(go)) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && !(t is null) && t.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0 && (!rooted || t is null)) return go;
            }
            return null;
        }
    }
}

// Stand-in for UnityEngine.GameObject (the engine): a named object in the hierarchy with a
// Transform and components; activation, AddComponent (with RequireComponent) and the component
// lookups work as in the engine, and MonoBehaviours get their messages at the same moments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Every GameObject not yet destroyed, in creation order: the stand-in's one scene.
        internal static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        private Transform transformField;
        private bool activeSelfField = true;
        internal bool keptOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Transform())
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var type in components)
                AddComponent(type);
        }

        private GameObject(string name, Transform transform)
        {
            this.name = name;
            Attach(transform);
            transformField = transform;
            All.Add(this);
        }

        public Transform transform => transformField;

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transformField; t != null; t = t.parentField)
                {
                    if (!t.gameObjectField.activeSelfField)
                        return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // A destroyed object ignores SetActive in this stub, where Unity throws a
            // MissingReferenceException.
            if (activeSelfField == value || isDestroyed)
                return;
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            if (wasActive != activeInHierarchy)
                PropagateActivation(!wasActive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return ReplaceTransform(componentType);
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type a RequireComponent names is added here; Unity also adds its
                // second and third types.
                if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
                    AddComponent(require.m_Type0);
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (activeInHierarchy)
                component.OnGameObjectActivated();
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        // Searches this object (always, active or not, as the engine documents) and then its children,
        // depth first; inactive children only when asked.
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found, this);
            return found.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();

        // This object first, then each parent up to the root.
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (var t = transformField; t != null; t = t.parentField)
            {
                var go = t.gameObjectField;
                if (includeInactive || go.activeInHierarchy)
                    found.AddRange(go.components.OfType<T>());
            }
            return found.ToArray();
        }

        // Calls the named method on every MonoBehaviour of this object that has one.
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
                received |= behaviour.SendEngineMessage(methodName, value);
            if (!received)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        // An active object by name, or by a path of names from a root ("Root/Child").
        public static GameObject Find(string name)
        {
            var path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            foreach (var go in All.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (slash < 0 && go.name == name)
                    return go;
                if (slash >= 0 && go.transformField.parentField == null && go.name == path.Substring(0, slash))
                {
                    var found = go.transformField.Find(path.Substring(slash + 1));
                    if (found != null && found.gameObject.activeInHierarchy)
                        return found.gameObject;
                }
            }
            return null;
        }

        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        private void Attach(Component component)
        {
            component.gameObjectField = this;
            components.Add(component);
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found, GameObject root)
        {
            if (!includeInactive && !go.activeInHierarchy && go != root)
                return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transformField.children.ToArray())
                CollectInChildren(child.gameObjectField, includeInactive, found, root);
        }

        // A RectTransform (or other Transform) takes the place of the plain Transform, keeping its
        // place in the hierarchy.
        private Component ReplaceTransform(Type transformType)
        {
            if (transformType.IsInstanceOfType(transformField))
                return transformField;
            var old = transformField;
            var replacement = (Transform)Activator.CreateInstance(transformType, true);
            replacement.TakePlaceOf(old);
            components[components.IndexOf(old)] = replacement;
            replacement.gameObjectField = this;
            transformField = replacement;
            old.isDestroyed = true;
            if (activeInHierarchy)
                replacement.OnGameObjectActivated();
            return replacement;
        }

        // Tells the components of this object and of its active children that they became active
        // (or stopped being active).
        internal void PropagateActivation(bool active)
        {
            foreach (var component in components.ToArray())
            {
                if (isDestroyed || component.isDestroyed || activeInHierarchy != active)
                    return;
                if (active)
                    component.OnGameObjectActivated();
                else
                    component.OnGameObjectDeactivated();
            }
            foreach (var child in transformField.children.ToArray())
            {
                if (child.gameObjectField.activeSelfField && !child.gameObjectField.isDestroyed)
                    child.gameObjectField.PropagateActivation(active);
            }
        }

        internal override void DestroyNow()
        {
            if (isDestroyed)
                return;
            foreach (var child in transformField.children.ToArray())
                child.gameObjectField.DestroyNow();
            foreach (var component in components.ToArray())
            {
                if (!(component is Transform))
                    component.DestroyNow();
            }
            transformField.parentField?.children.Remove(transformField);
            transformField.parentField = null;
            All.Remove(this);
            transformField.isDestroyed = true;
            base.DestroyNow();
        }

        // Instantiate: copies the hierarchy under original (state copied, references inside it
        // pointed at the copies), puts it under parent, then wakes it if it is active.
        internal static GameObject CloneHierarchy(GameObject original, Transform parent)
        {
            var copies = new Dictionary<Object, Object>();
            var root = CopyTree(original, copies);
            root.name = original.name + "(Clone)";
            foreach (var pair in copies)
            {
                if (pair.Key is Component component)
                    component.CopyFieldsTo(pair.Value, copies);
            }
            if (parent != null)
            {
                root.transformField.parentField = parent;
                parent.children.Add(root.transformField);
            }
            if (root.activeInHierarchy)
                root.PropagateActivation(true);
            return root;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies)
        {
            var transform = (Transform)Activator.CreateInstance(original.transformField.GetType(), true);
            transform.CopyLocalFrom(original.transformField);
            var copy = new GameObject(original.name, transform)
            {
                layer = original.layer,
                tag = original.tag,
                hideFlags = original.hideFlags,
                activeSelfField = original.activeSelfField
            };
            copies[original] = copy;
            copies[original.transformField] = transform;
            foreach (var component in original.components)
            {
                if (component is Transform)
                    continue;
                var componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
                if (component is Behaviour behaviour)
                    ((Behaviour)componentCopy).enabledField = behaviour.enabledField;
                copy.Attach(componentCopy);
                copies[component] = componentCopy;
            }
            foreach (var child in original.transformField.children)
            {
                var childCopy = CopyTree(child.gameObjectField, copies);
                childCopy.transformField.parentField = transform;
                transform.children.Add(childCopy.transformField);
            }
            return copy;
        }

        // A renderable shape: its mesh (blank: the engine's built-in art is not here) on a
        // MeshFilter, and a MeshRenderer.
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Unity's CreatePrimitive also adds the matching collider; this stub adds none.
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            go.AddComponent<MeshRenderer>();
            return go;
        }

        public GameObject gameObject => this;
    }
}

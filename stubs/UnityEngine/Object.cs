// Stand-in for UnityEngine.Object (the engine): name, instance id, the destroyed state that makes
// an object compare equal to null and false, Destroy (at the end of the frame), Instantiate (a
// copy of an object or of a whole GameObject hierarchy) and the finds over live objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        private static int lastInstanceId;
        private int instanceId;
        private string objectName = string.Empty;

        internal bool isDestroyed;

        public Object()
        {
            // Objects made at run time have negative ids; loaded assets get positive ones.
            instanceId = Interlocked.Decrement(ref lastInstanceId);
        }

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => instanceId;

        internal void MarkAsAsset() => instanceId = Math.Abs(instanceId);

        public static implicit operator bool(Object exists) => !CompareBaseObjects(exists, null);

        public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);

        public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
                return false;
            return CompareBaseObjects(this, other as Object);
        }

        public override int GetHashCode() => instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A destroyed object equals null, but two distinct objects never equal each other.
        private static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = ReferenceEquals(lhs, null);
            bool rhsNull = ReferenceEquals(rhs, null);
            if (lhsNull && rhsNull)
                return true;
            if (rhsNull)
                return lhs.isDestroyed;
            if (lhsNull)
                return rhs.isDestroyed;
            return ReferenceEquals(lhs, rhs);
        }

        // Destroyed after this frame's LateUpdate, or once t seconds have passed.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!ReferenceEquals(obj, null))
                EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (obj)
                obj.DestroyNow();
        }

        // There are no scene loads here, so a kept object stays like any other.
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.keptOnLoad = true;
        }

        internal virtual void DestroyNow()
        {
            isDestroyed = true;
        }

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
        {
            foreach (var go in GameObject.All.ToArray())
            {
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                if (go is T found)
                    return found;
                var component = go.GetComponent<T>();
                if (component != null)
                    return component;
            }
            return null;
        }

        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();

        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
                return (T)(Object)GameObject.CloneHierarchy(go, parent);
            if (original is Component component)
            {
                int index = component.gameObject.components.IndexOf(component);
                return (T)(Object)GameObject.CloneHierarchy(component.gameObject, parent).components[index];
            }
            var copy = ((Object)original).CloneForHierarchy();
            copy.name = original.name + "(Clone)";
            return (T)copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = Instantiate(original, parent);
            var transform = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            transform?.SetPositionAndRotation(position, rotation);
            return copy;
        }

        // A copy of this object with its own id and the same fields.
        internal Object CloneForHierarchy()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = Interlocked.Decrement(ref lastInstanceId);
            return copy;
        }

        // Copies this component's state into a fresh instance of its type, as instantiating does:
        // a project class passes on its serialized fields (public or marked SerializeField, of a
        // type the engine serializes; [Serializable] classes copied deeply), a stand-in all of its
        // own fields; references to objects of the copied hierarchy point at their copies, and
        // lists and arrays are copied.
        internal void CopyFieldsTo(Object target, Dictionary<Object, Object> copies)
        {
            for (var type = GetType(); type != null && !IsCoreType(type); type = type.BaseType)
            {
                bool standIn = type.Assembly == typeof(Object).Assembly;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (standIn || IsSerialized(field))
                        field.SetValue(target, CopyValue(field.GetValue(this), copies, standIn ? -1 : 0));
                }
            }
        }

        private static bool IsCoreType(Type type) =>
            type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) ||
            type == typeof(MonoBehaviour) || type == typeof(Transform);

        private static bool IsSerialized(FieldInfo field) =>
            !field.IsInitOnly && !field.IsNotSerialized && IsSerializableType(field.FieldType) &&
            (field.IsPublic || field.GetCustomAttributes(false).Any(a => a.GetType().Name == "SerializeField"));

        private static bool IsSerializableType(Type type)
        {
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            if (type.IsArray)
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableType(type.GetGenericArguments()[0]);
            return type.IsClass && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type) &&
                   type.IsDefined(typeof(SerializableAttribute), false);
        }

        // depth -1: a stand-in's value, copied shallowly; else how deep in serialized classes.
        private static object CopyValue(object value, Dictionary<Object, Object> copies, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object reference:
                    return copies.TryGetValue(reference, out var copy) ? copy : reference;
                case string _:
                    return value;
                case Array array:
                    var copiedArray = (Array)array.Clone();
                    for (int i = 0; i < copiedArray.Length; i++)
                        copiedArray.SetValue(CopyValue(copiedArray.GetValue(i), copies, depth), i);
                    return copiedArray;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copiedList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        copiedList.Add(CopyValue(item, copies, depth));
                    return copiedList;
            }
            var type = value.GetType();
            if (depth < 0 || depth >= 10 || type.IsValueType || !IsSerializableType(type))
                return value;
            var copiedObject = FormatterServices.GetUninitializedObject(type);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(copiedObject, IsSerialized(field) ? CopyValue(field.GetValue(value), copies, depth + 1) : field.GetValue(value));
            }
            return copiedObject;
        }
    }
}

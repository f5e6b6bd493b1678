// Stand-in for UnityEngine.Transform (the engine): position, rotation and scale of a GameObject,
// local to its parent, with the world values computed through the parent chain (real maths), and
// the parent/children hierarchy with sibling order.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPositionField;
        private Quaternion localRotationField = Quaternion.identity;
        private Vector3 localScaleField = Vector3.one;

        protected internal Transform()
        {
        }

        public Transform parent
        {
            get => parentField;
            set => SetParent(value);
        }

        public Transform root => parentField == null ? this : parentField.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        // worldPositionStays keeps the world position, rotation and (as far as it can) scale.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentField))
                return;
            for (var t = p; t != null; t = t.parentField)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("A transform can not be parented to itself or to one of its children.");
                    return;
                }
            }
            var go = gameObject;
            bool wasActive = go.activeInHierarchy;
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = LossyScale;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                rotation = worldRotation;
                position = worldPosition;
                var parentScale = p == null ? Vector3.one : p.LossyScale;
                localScaleField = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            if (wasActive != go.activeInHierarchy)
                go.PropagateActivation(!wasActive);
        }

        // A child by name, or by a path of names ("Child/Grandchild").
        public Transform Find(string n)
        {
            var current = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        /// <summary>
        /// Unlike the engine, whose enumerator reads childCount and GetChild afresh on each step,
        /// this one walks a copy of the child list taken when the loop starts. Children that are
        /// reparented or added during a foreach are therefore neither skipped nor visited.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public int GetSiblingIndex() => Siblings().IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (parentField == null)
            {
                // Root order is the order of the scene's object list.
                var roots = Siblings();
                index = Mathf.Max(0, index);
                GameObject.All.Remove(gameObject);
                roots.Remove(this);
                int at = index < roots.Count ? GameObject.All.IndexOf(roots[index].gameObject) : GameObject.All.Count;
                GameObject.All.Insert(at, gameObject);
                return;
            }
            parentField.children.Remove(this);
            index = index < 0 ? 0 : index > parentField.children.Count ? parentField.children.Count : index;
            parentField.children.Insert(index, this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Vector3 localPosition
        {
            get => localPositionField;
            set => localPositionField = value;
        }

        public Quaternion localRotation
        {
            get => localRotationField;
            set => localRotationField = Quaternion.Normalize(value);
        }

        public Vector3 localScale
        {
            get => localScaleField;
            set => localScaleField = value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotationField.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => parentField == null ? localPositionField : parentField.TransformPoint(localPositionField);
            set => localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField == null ? localRotationField : parentField.rotation * localRotationField;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 up => rotation * Vector3.up;

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        // From this transform's local space to world space.
        public Vector3 TransformPoint(Vector3 position)
        {
            var inParent = localPositionField + localRotationField * Vector3.Scale(localScaleField, position);
            return parentField == null ? inParent : parentField.TransformPoint(inParent);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var turn = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
                localRotation = localRotationField * turn;
            else
                rotation = turn * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        // The axis is in local space.
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotationField * Quaternion.AngleAxis(angle, axis);

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var inParent = parentField == null ? position : parentField.InverseTransformPoint(position);
            var unrotated = Quaternion.Inverse(localRotationField) * (inParent - localPositionField);
            return new Vector3(Divide(unrotated.x, localScaleField.x), Divide(unrotated.y, localScaleField.y), Divide(unrotated.z, localScaleField.z));
        }

        // World scale, ignoring the skew that rotated parents with uneven scale give.
        private Vector3 LossyScale => parentField == null ? localScaleField : Vector3.Scale(parentField.LossyScale, localScaleField);

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        private List<Transform> Siblings() => parentField != null
            ? parentField.children
            : GameObject.All.Where(go => go.transform.parentField == null).Select(go => go.transform).ToList();

        internal void CopyLocalFrom(Transform other)
        {
            localPositionField = other.localPositionField;
            localRotationField = other.localRotationField;
            localScaleField = other.localScaleField;
        }

        // Takes the old transform's place: parent, sibling index, children and local values.
        internal void TakePlaceOf(Transform old)
        {
            CopyLocalFrom(old);
            parentField = old.parentField;
            if (parentField != null)
                parentField.children[parentField.children.IndexOf(old)] = this;
            foreach (var child in old.children)
            {
                child.parentField = this;
                children.Add(child);
            }
            old.children.Clear();
            old.parentField = null;
        }
    }
}

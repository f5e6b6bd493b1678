// Stand-in for UnityEngine.Component (the engine): a part attached to a GameObject; its name is
// the GameObject's; its component lookups go through its GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject => gameObjectField;

        public Transform transform => gameObjectField?.transform;

        public override string name
        {
            get => gameObjectField != null ? gameObjectField.name : base.name;
            set
            {
                if (gameObjectField != null)
                    gameObjectField.name = value;
                else
                    base.name = value;
            }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);

        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);

        // Called when the GameObject becomes active in the hierarchy (or the component is added to
        // an active one), and when it stops being active.
        internal virtual void OnGameObjectActivated()
        {
        }

        internal virtual void OnGameObjectDeactivated()
        {
        }

        // Called once, just before the component is destroyed.
        internal virtual void OnEngineDestroy()
        {
        }

        internal override void DestroyNow()
        {
            if (isDestroyed)
                return;
            if (this is Transform && gameObjectField != null && !gameObjectField.isDestroyed)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            OnEngineDestroy();
            gameObjectField?.components.Remove(this);
            base.DestroyNow();
        }
    }
}

// Stand-in for UnityEngine.EventSystems.UIBehaviour (the engine's UI module): the base of UI
// components, with the engine's messages as overridable methods.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive() => isActiveAndEnabled;

        protected virtual void OnRectTransformDimensionsChange()
        {
        }

        public bool IsDestroyed() => this == null;
    }
}

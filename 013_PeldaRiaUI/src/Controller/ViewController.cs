/*
 * Base controller that receives the event aggregator in Awake. Start subscribes it on the UI
 * thread only if it implements IHandle, and OnDestroy unsubscribes it. Subclasses overriding Awake
 * must call the base method, or messenger stays null.
 */
using Caliburn.Micro;
using UnityEngine;

namespace PeldaRia.UI.Controller
{
    public class ViewController : MonoBehaviourWithLog
    {
        protected IEventAggregator messenger;
        
        /// <summary>
        /// Unity's overloaded equality makes this true once the component has been destroyed.
        /// </summary>
        public bool IsDestroyed => this == null;

        public T AddComponent<T>() where T : Component
        {
            return gameObject.AddComponent<T>();
        }

        #region MonoBehaviour

        protected virtual void Awake()
        {
            messenger = IoC.Get<IEventAggregator>();
        }

        protected virtual void Start()
        {
            if (this is IHandle)
            {
                SubscribeEvents();
            }
        }

        protected virtual void OnDestroy()
        {
            UnsubscribeEvents();
        }

        #endregion

        private void SubscribeEvents()
        {
            messenger.SubscribeBeginOnUIThread(this);
        }

        private void UnsubscribeEvents()
        {
            // The null check covers the case where Awake never assigned the aggregator.
            messenger?.Unsubscribe(this);
        }
    }
}

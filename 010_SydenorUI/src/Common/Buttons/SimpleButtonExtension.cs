/*
 * Base for components that decorate a SimpleButton on the same GameObject. Awake finds the button,
 * throws if it is absent, and subscribes LayoutChildren to the button's OnLayout. Subclasses
 * overriding Awake must call base first, because SimpleButton is null until then.
 */
using System;
using PeldaRia.UI.Controller;
using UnityEngine;

namespace Sydenor.UI.Common.Buttons
{
    public class SimpleButtonExtension : MonoBehaviourWithLog
    {
        public SimpleButton SimpleButton { get; private set; }

        protected virtual void Awake()
        {
            SimpleButton = GetComponent<SimpleButton>();
            if (SimpleButton == null)
            {
                throw new ArgumentException($"Attempted to add {GetType().Name} component on gameObject without SimpleButton!");
            }

            SimpleButton.OnLayout += LayoutChildren;
        }
        
        protected virtual void LayoutChildren() {}

    }
}

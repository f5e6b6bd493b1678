/*
 * Base for controllers attached to a screen's GameObject. GetScreen fetches a UIScreen component
 * from the same object. The ScreensController property searches this object and its ancestors.
 * ScreensController calls the empty OnAppear, OnFocus and OnClose hooks, which subclasses
 * override.
 */
using UnityEngine;

namespace PeldaRia.UI.Controller
{
    public abstract class ScreenControllerBase : ViewController
    {
        protected abstract void SingleInheritanceCertainty();

        public T GetScreen<T>() where T : UIScreen
        {
            return GetComponent<T>();
        }

        [System.Obsolete("At least on SydenorApp we use direct static reference like if it was a singleton.")]
        public ScreensController ScreensController
        {
            get
            {
                // Passing true includes inactive objects. Index 0 is the match nearest this
                // object.
                var screensControllers = GetComponentsInParent<ScreensController>(true);
                if (screensControllers == null || screensControllers.Length == 0)
                {
                    return null;
                }
                return screensControllers[0];
            }
        }

        /// <summary>
        /// pushed is true when the screen was just pushed, and false when it surfaces again after
        /// the screen above it closes.
        /// </summary>
        public virtual void OnAppear(bool pushed)
        {
        }

        public virtual void OnFocus(bool focused)
        {
        }

        public virtual void OnClose()
        {
        }
    }
}

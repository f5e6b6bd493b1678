/*
 * Routes each click to an optional synchronous Action and then to an optional asynchronous
 * AsyncAction. The Unity Button stays non-interactable while the async task is tracked. Initialize
 * attaches Clicked to the Button's onClick. For async work, Clicked drops any earlier task, calls
 * AsyncTaskStart, starts the task and waits on it in a coroutine, which ends in AsyncTaskFinish or
 * AsyncTaskFailed. OnDisable and OnDestroy abort the wait and restore interactability. Layout is
 * delegated to an optional SimpleButtonLayout and then announced through OnLayout, which extension
 * components on the same object subscribe to.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ObsoleteAttribute = System.ObsoleteAttribute;

namespace Sydenor.UI.Common.Buttons
{
    public class SimpleButton : UIButton
    {
        /// <summary>
        /// Hides the base member and throws on both get and set, so any remaining caller fails at
        /// run time instead of silently registering a listener that the click flow below never
        /// uses.
        /// </summary>
        [Obsolete("Please use SimpleButton.Action (or AsyncAction) instead of OnClick")]
        public new Button.ButtonClickedEvent OnClick
        {
            get => throw new NotImplementedException("Please use SimpleButton.Action (or AsyncAction) instead of OnClick");
            set => throw new NotImplementedException("Please use SimpleButton.Action (or AsyncAction) instead of OnClick");
        }

        /// <summary>
        /// Action triggered after button was clicked. Can be null.
        /// </summary>
        public Action Action { get; set; }

        /// <summary>
        /// Handling action for button clicking. Can be null. <br/>
        /// Used as a replacement for <see cref="Action"/> for async tasks.
        /// </summary>
        /// <remarks>
        /// In most cases you want to use <see cref="Action"/> property.
        /// </remarks>
        public Func<Task> AsyncAction { get; set; }

        public SimpleButtonLayout ButtonLayout { get; set; }

        public Action OnAsyncTaskStart { get; set; }
        public Action OnAsyncTaskFinish { get; set; }

        public Action OnLayout { get; set; }

        /// <summary>
        /// Treats a MaxWidth of zero or less as no limit. For example, MaxWidth 0 yields
        /// float.MaxValue, while MaxWidth 300 yields 300.
        /// </summary>
        public float CorrectMaxWidth
        {
            get
            {
                if (MaxWidth <= 0)
                {
                    return float.MaxValue;
                }

                return MaxWidth;
            }
        }

        public new bool HasImage => base.HasImage;

        public new bool HasLabel => base.HasLabel;

        private Task runningAsyncTask;

        private Coroutine taskHandler;


        protected override void Initialize() 
        {
            base.Initialize();
            // This is the only link between the Unity Button and Action/AsyncAction, so subclasses
            // overriding Initialize must call this base method.
            ButtonComponent.onClick.AddListener(Clicked);
        }
        
        public void DisableNavigation()
        {
            var navigation = ButtonComponent.navigation;
            navigation.mode = UnityEngine.UI.Navigation.Mode.None;
            ButtonComponent.navigation = navigation;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            ButtonLayout?.Layout(this);
            // Raised after the layout object has positioned the button, so subscribers such as
            // SimpleButtonExtension subclasses place their children against final sizes.
            OnLayout?.Invoke();
        }

        /// <summary>
        /// Without a ButtonLayout only the base width calculation runs; with one, the layout
        /// computes the whole Size.
        /// </summary>
        public virtual void SetPreferredSize()
        {
            if (ButtonLayout == null)
            {
                base.SetPreferredWidth();
                return;
            }

            Size = ButtonLayout.PreferredSize(this);
        }

        [Obsolete("You should call SimpleButton.SetPreferredSize instead of SetPreferredWidth")]
        public override void SetPreferredWidth()
        {
            SetPreferredSize();
        }

        protected void Clicked()
        {
            // Action runs first and synchronously; if AsyncAction is also set, it starts
            // afterwards on the same click.
            Action?.Invoke();

            if (AsyncAction == null)
            {
                return;
            }

            // Only one async task is tracked at a time; a new click abandons the previous one
            // before starting again.
            AbortAsyncAction();
            AsyncTaskStart();
            runningAsyncTask = AsyncAction.Invoke();
            // StartCoroutine needs an active object, so when inactive the task runs without the
            // completion callbacks here.
            if (gameObject != null && gameObject.activeInHierarchy)
            {
                taskHandler = StartCoroutine(WaitForAsyncTask(runningAsyncTask));
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            AbortAsyncAction();
        }

        protected override void OnDestroy()
        {
            AbortAsyncAction();
            base.OnDestroy();
        }

        /// <summary>
        /// Shared by Clicked, OnDisable and OnDestroy to drop the current task and wait, then
        /// restore interactability; the null check covers teardown when the Button may already be
        /// gone.
        /// </summary>
        private void AbortAsyncAction()
        {
            if (taskHandler != null)
            {
                StopCoroutine(taskHandler);
            }
            
            // The abandoned task is passed to AsyncCall instead of being dropped unobserved.
            runningAsyncTask?.AsyncCall();

            taskHandler = null;
            runningAsyncTask = null;

            if (ButtonComponent != null)
            {
                ButtonComponent.interactable = true;
            }
        }

        /// <summary>
        /// WaitUntil polls once per frame. Cancellation counts as a normal finish, and a faulted
        /// task hands its AggregateException to AsyncTaskFailed.
        /// </summary>
        private IEnumerator WaitForAsyncTask(Task task)
        {
            yield return new WaitUntil(() => task.IsCompleted);

            if (task.IsCompletedSuccessfully || task.IsCanceled)
            {
                AsyncTaskFinish();
            }
            else
            {
                AsyncTaskFailed(task.Exception);
            }

            // Clearing the fields keeps a later AbortAsyncAction from stopping an already finished
            // coroutine or passing a completed task to AsyncCall.
            taskHandler = null;
            runningAsyncTask = null;
        }


        /// <summary>
        /// Overrides must keep the interactable toggling or call the base method, since Finish is
        /// the only place that re-enables the button after success.
        /// </summary>
        protected virtual void AsyncTaskStart()
        {
            ButtonComponent.interactable = false;
            OnAsyncTaskStart?.Invoke();
        }

        protected virtual void AsyncTaskFinish()
        {
            ButtonComponent.interactable = true;
            OnAsyncTaskFinish?.Invoke();
        }

        protected virtual void AsyncTaskFailed(Exception e)
        {
            // The default failure handling logs the exception and restores the button. Subclasses
            // can override it to report the exception differently.
            Debug.LogException(e, this);
            AsyncTaskFinish();
        }

}
}

/*
 * Repeats an action for as long as a button is held, by pointer or by the UI submit input while
 * the button is selected. A press starts a coroutine that waits half a second and then sets the
 * pressed flag; from then on Update invokes Action about every 0.15 seconds. Pointer up, pointer
 * exit, deselection, release of submit and disabling all cancel the pending delay and clear the
 * flag.
 */
using System;
using System.Collections;

using PeldaRia.Utils.Clocks;
using PeldaRia.UI;
using PeldaRia.Utils;

using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Sydenor.UI.Common.Buttons
{
    [RequireComponent(typeof(SimpleButton))]
    public class SimpleButtonHoldDownExtension : SimpleButtonExtension, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        private const float TransitionDelay = 0.5f;
        private readonly TimeSpan actionInterval = TimeSpan.FromSeconds(0.15f);

        private bool pressed;
        private bool selected;

        /// <summary>
        /// Clock time of the last invocation, compared with actionInterval in Update.
        /// </summary>
        private TimeSpan lastActionTime;

        public Action Action { get; set; }

        InputAction submitAction;

        protected override void Awake()
        {
            base.Awake();

            // Awake needs the shared input controller instance to exist already.
            submitAction = InputController.Instance.InputActions.UI.Submit;
        }

        protected void Update()
        {
            CheckSubmit();

            // Runs only after the half-second delay; with the 0.15 s interval an action fires
            // roughly every 0.15 s plus up to a frame.
            if (pressed && Clock.Now - lastActionTime > actionInterval)
            {
                Action?.Invoke();
                lastActionTime = Clock.Now;
            }
        }

        private void OnDisable()
        {
            ReleaseHold();
        }

        void CheckSubmit()
        {
            // Submit only counts while this button is selected, so other buttons do not react to
            // the same keypress.
            if (selected)
            {
                if (submitAction.triggered && submitAction.WasPressedThisFrame())
                {
                    StartCoroutine(HoldDown());
                }
                else if (submitAction.WasReleasedThisFrame())
                {
                    ReleaseHold();
                }
            }
        }

        void ReleaseHold()
        {
            // Stops every coroutine on this component, including a HoldDown still in its delay, so
            // a short tap never starts repeating.
            StopAllCoroutines();
            pressed = false;
        }

        private IEnumerator HoldDown()
        {
            yield return new WaitForSeconds(TransitionDelay);
            pressed = true;
            // Resetting to zero makes the interval check pass on the next Update whenever
            // Clock.Now exceeds 0.15 s, so the first repeat comes right after the delay.
            lastActionTime = TimeSpan.Zero;
        }

		public void OnPointerDown(PointerEventData eventData)
		{
            StartCoroutine(HoldDown());
		}

		public void OnPointerUp(PointerEventData eventData)
		{
            ReleaseHold();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			ReleaseHold();
		}

		public void OnSelect(BaseEventData eventData)
		{
			selected = true;
		}

		public void OnDeselect(BaseEventData eventData)
		{
			selected = false;
			ReleaseHold();
		}
	}
}

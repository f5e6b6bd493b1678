/*
 * Colours a button's label, icon, background, border, spinner and countdown from a ButtonColors
 * set, choosing hover or rest colours from a single hover flag. Pointer enter sets the flag;
 * pointer exit, click, deselection and disabling clear it. Every change repaints through
 * RefreshColors and then calls OnHoverStateChanged. HideTextAndIcon overrides the label and icon
 * colours with an almost transparent one, which the spinner uses while it is shown.
 */
using System;

using Sydenor.UI.Common.Styles;

using PeldaRia.UI;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Sydenor.UI.Common.Buttons
{
	[RequireComponent(typeof(SimpleButton))]
	public class SimpleButtonHoverColors : SimpleButtonExtension, IPointerEnterHandler, IPointerExitHandler, IDeselectHandler, IPointerClickHandler
	{
		/// <summary>
		/// True while the pointer is over the button; read by RefreshColors.
		/// </summary>
		private bool hoverState;

		private ButtonColors buttonColors;
		public ButtonColors ButtonColors
		{
			get => buttonColors;
			set
			{
				buttonColors = value;
				RefreshColors();
			}
		}

		private bool textAndIconHidden;
		public bool HideTextAndIcon
		{
			get => textAndIconHidden;
			set
			{
				// Skipping an unchanged value avoids a repaint when it is set repeatedly.
				if (textAndIconHidden == value)
				{
					return;
				}
				textAndIconHidden = value;
				RefreshColors();
			}
		}

		/// <summary>
		/// Called after the repaint, with true on hover start and false on every way hover ends.
		/// </summary>
		public Action<bool> OnHoverStateChanged;

		/// <summary>
		/// Alpha 0.005 rather than a colour with the alpha channel fully transparent.
		/// </summary>
		readonly Color disabledColor = new Color(0, 0, 0, 0.005f);	//"invisible" 

		protected override void Awake()
		{
			base.Awake();

			// don't let Unity UI muck with our colors
			GetComponent<Button>().transition = Selectable.Transition.None;
		}

		private void OnDisable()
		{
			HoverChanged(false);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			HoverChanged(true);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			HoverChanged(false);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			HoverChanged(false);
		}

		public void OnDeselect(BaseEventData eventData)
		{
			HoverChanged(false);
		}

		public virtual void HoverChanged(bool hoverActive)
		{
			// Stored before RefreshColors because the repaint reads the flag.
			hoverState = hoverActive;
			RefreshColors();
			OnHoverStateChanged?.Invoke(hoverActive);
		}

		public void RefreshColors()
		{
			// Without a colour set, label or image nothing is painted, so colours assigned before
			// those exist take effect only on a later refresh.
			if (ButtonColors == null || SimpleButton?.Label == null || SimpleButton.Image == null)
			{
				return;
			}

			if (HideTextAndIcon)
			{
				SimpleButton.Label.Color = disabledColor;
				SimpleButton.Image.Color = disabledColor;
			}
			else
			{
				SimpleButton.Label.Color = hoverState ? ButtonColors.Text.Hover : ButtonColors.Text.Rest;
				SimpleButton.Image.Color = hoverState ? ButtonColors.Icon.Hover : ButtonColors.Icon.Rest;
			}

			SimpleButton.BackgroundColor = hoverState ? ButtonColors.Background.Hover : ButtonColors.Background.Rest;

			// Border, spinner and countdown are looked up without creating them, so only
			// extensions already added are coloured.
			var borderComponent = SimpleButton.Border();
			if (borderComponent != null)
			{
				borderComponent.Color = hoverState ? ButtonColors.Border.Hover : ButtonColors.Border.Rest;
			}

			var spinnerComponent = SimpleButton.Spinner();
			if (spinnerComponent != null)
			{
				// The spinner and countdown colours do not change with hover.
				spinnerComponent.Color = ButtonColors.Spinner;
			}

			var countDown = SimpleButton.CountDown();
			if (countDown != null)
            {
				countDown.Color = ButtonColors.Text.Rest;
			}
		}
	}
}

/*
 * Shows a spinning icon on a button while the button runs an asynchronous task. Awake creates the
 * icon hidden and subscribes Activate and Deactivate to the button's task start and finish events.
 * While the icon is active, Update keeps it centred and turns it; activating also asks the
 * hover-colour extension, if the button has one, to make the label and icon near-invisible, and
 * deactivating reverses that.
 */
using PeldaRia.UI;

using UnityEngine;

namespace Sydenor.UI.Common.Buttons
{
	[RequireComponent(typeof(SimpleButton))]
	public class SimpleButtonSpinner : SimpleButtonExtension
	{

		private UIImage spinnerIcon;

		private float RotationsPerSecond { get; set; } = 0.5f;

		public Color Color
        {
            get => spinnerIcon.Color;
            set => spinnerIcon.Color = value;
        }

		protected override void Awake()
		{
			base.Awake();

			spinnerIcon = UIImage.Create<UIImage>(transform, "spinnerIcon");
			spinnerIcon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-button_spinner");
			spinnerIcon.Size = new Vector2(56, 56);
			// A centre pivot makes the rotation in Update turn the icon about its own middle.
			spinnerIcon.RectTransform.pivot = new Vector2(0.5f, 0.5f);
			spinnerIcon.Active = false;

			SimpleButton.OnAsyncTaskStart += Activate;
			SimpleButton.OnAsyncTaskFinish += Deactivate;

			SimpleButton.HoverColors(false)?.RefreshColors();	//force colors to be correct on first Spinner.Activate()
		}

		private void Update()
		{
			if (!spinnerIcon.Active)
			{
				return;
			}

			// Recentred every frame so a button that resizes mid-spin keeps the icon centred.
			spinnerIcon.Center = SimpleButton.Size / 2f;
			// 0.5 turns a second is −180 degrees a second about Z; a 0.02 s frame turns it −3.6
			// degrees.
			spinnerIcon.transform.Rotate(new Vector3(0, 0, Time.deltaTime * RotationsPerSecond * -360), Space.Self);
		}

		private void OnDisable()
		{
			// Deactivating on disable or destroy restores the hidden label and icon colours.
			Deactivate();
		}

		private void OnDestroy()
		{
			Deactivate();
		}

		public void Activate()
		{
			// Repeat calls do nothing, so overlapping start events do not re-hide the text.
			if (spinnerIcon.Active)
			{
				return;
			}

			spinnerIcon.Active = true;
			var hoverColors = SimpleButton.HoverColors(false);
			if (hoverColors != null)
			{
				hoverColors.HideTextAndIcon = true;
			}
		}

		public void Deactivate()
		{
			if (!spinnerIcon.Active)
			{
				return;
			}

			spinnerIcon.Active = false;
			var hoverColors = SimpleButton.HoverColors(false);
			if (hoverColors != null)
			{
				hoverColors.HideTextAndIcon = false;
			}
		}
	}
}

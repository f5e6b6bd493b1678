using System;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Sys.Debug.AdminDebugView
{
	/// <summary>
	/// Red border that appears at full opacity on Trigger and fades linearly to nothing over the
	/// duration.
	/// </summary>
	public class BorderFlash
	{
		private const float BorderWidth = 4f;

		private readonly UIView view;
		private readonly float duration;
		private float remainingTime;

		public BorderFlash(UIView view, float duration = 0.5f)
		{
			// A zero duration would divide by zero in the alpha calculation.
			if (duration <= 0f)
			{
				throw new ArgumentOutOfRangeException(nameof(duration), duration, "Duration must be positive.");
			}

			this.view = view;
			this.duration = duration;
		}

		/// <summary>
		/// Starts a new flash - shows the border and resets the fade timer.
		/// </summary>
		public void Trigger()
		{
			// Retriggering mid-fade restarts at full opacity rather than stacking.
			remainingTime = duration;
			view.BorderWidth = BorderWidth;
			view.BorderColor = Color.red;
		}

		/// <summary>
		/// Advances the flash, fading the border out and hiding it once elapsed.
		/// </summary>
		public void Update(float deltaTime)
		{
			if (remainingTime <= 0f)
			{
				return;
			}

			remainingTime -= deltaTime;

			if (remainingTime > 0f)
			{
				// Alpha is the remaining fraction, e.g. 0.25 s left of 0.5 s gives 0.5.
				view.BorderColor = new Color(1f, 0f, 0f, remainingTime / duration);
			}
			else
			{
				view.BorderWidth = 0f;
				view.BorderColor = Color.clear;
			}
		}
	}
}

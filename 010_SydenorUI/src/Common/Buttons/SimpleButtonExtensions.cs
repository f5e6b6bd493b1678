namespace Sydenor.UI.Common.Buttons
{
	/// <summary>
	/// Extension methods that fetch or attach the optional behaviour components of a SimpleButton.
	/// Each one reuses an existing component, so a button has at most one of each type.
	/// </summary>
	public static class SimpleButtonExtensions
	{
		/// <summary>
		/// Show a rounded border around the button
		/// </summary>
		/// <param name="button">The button to modify</param>
		/// <param name="create">Create the border if it doesn't already exist</param>
		/// <returns>A <c>SimpleButtonBorder</c> component, or <c>null</c> if <c>create</c> is <c>false</c> and the border doesn't already exist</returns>
		public static SimpleButtonBorder Border(this SimpleButton button, bool create = false)
		{
			var component = button.GetComponent<SimpleButtonBorder>();
			// With create false this only looks the component up, so callers can test for an
			// optional behaviour without adding it.
			if (component == null & create)
			{
				component = button.AddComponent<SimpleButtonBorder>();
			}
			return component;
		}

		/// <summary>
		/// Modify button colors on a pointer hover
		/// </summary>
		/// <param name="button">The button to modify</param>
		/// <param name="create">Create the colors if they don't already exist</param>
		/// <returns>A <c>SimpleButtonHoverColors</c> component, or <c>null</c> if <c>create</c> is <c>false</c> and the component doesn't already exist</returns>
		/// <remarks>
		/// In order for this to be useful, <c>OnHoverStateChanged</c> should be set after calling this function
		/// </remarks>
		public static SimpleButtonHoverColors HoverColors(this SimpleButton button, bool create = false)
		{
			var component = button.GetComponent<SimpleButtonHoverColors>();
			if (component == null & create)
			{
				component = button.AddComponent<SimpleButtonHoverColors>();
			}
			return component;
		}

		/// <summary>
		/// Replace the button icon with a rotating spinner when making an asynchronous request
		/// </summary>
		/// <param name="button">The button to modify</param>
		/// <param name="create">Create the component if it didn't already exist</param>
		public static SimpleButtonSpinner Spinner(this SimpleButton button, bool create = false)
		{
			var component = button.GetComponent<SimpleButtonSpinner>();
			if (component == null & create)
			{
				component = button.AddComponent<SimpleButtonSpinner>();
			}
			return component;
		}

		/// <summary>
		/// Same lookup-or-create rule as the other accessors, for the countdown component.
		/// </summary>
		public static SimpleButtonCountDown CountDown(this SimpleButton button, bool create = false)
		{
			var component = button.GetComponent<SimpleButtonCountDown>();
			if (component == null & create)
			{
				component = button.AddComponent<SimpleButtonCountDown>();
			}
			return component;
		}

		/// <summary>
		/// Same lookup-or-create rule, for the pointer-over component.
		/// </summary>
		public static MouseOverPointer MouseOver(this SimpleButton button, bool create = false)
		{
			var component = button.GetComponent<MouseOverPointer>();
			if (component == null & create)
			{
				component = button.AddComponent<MouseOverPointer>();
			}
			return component;
		}

        /// <summary>
        /// Every call replaces the component's Action, so the most recent caller's action is the
        /// one that repeats.
        /// </summary>
        public static SimpleButtonHoldDownExtension HoldDownAction(this SimpleButton button, System.Action action, bool create = false)
        {
            var component = button.GetComponent<SimpleButtonHoldDownExtension>();
            if (component == null & create)
            {
                component = button.AddComponent<SimpleButtonHoldDownExtension>();
            }

            // The action is assigned whether the component was found or just created.
            if (component != null)
            {
                component.Action = action;
            }

			return component;
		}

		/// <summary>
		/// Same lookup-or-create rule, for the notification badge.
		/// </summary>
		public static SimpleButtonNotification Notification(this SimpleButton button, bool create = false)
		{
			var component = button.GetComponent<SimpleButtonNotification>();
			if (component == null & create)
			{
				component = button.AddComponent<SimpleButtonNotification>();
			}

			return component;
		}

		/// <summary>
		/// Same lookup-or-create rule, for the animated image.
		/// </summary>
		public static SimpleButtonAnimatedImage AnimatedImage(this SimpleButton button, bool create = false)
		{
			var component = button.GetComponent<SimpleButtonAnimatedImage>();
			if (component == null & create)
			{
				component = button.AddComponent<SimpleButtonAnimatedImage>();
			}

			return component;
		}
	}
}

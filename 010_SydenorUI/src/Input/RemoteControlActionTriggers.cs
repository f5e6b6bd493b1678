namespace Sydenor.UI.Input
{
	/// <summary>
	/// Provides the trigger for each action. Adding a new action here is the single place its trigger is
	/// declared.
	/// </summary>
	public static class RemoteControlActionTriggers
	{
		/// <summary>
		/// Anything not listed, including None, counts as a click and fires on release.
		/// </summary>
		public static RemoteControlActionTrigger For(RemoteControlUiAction action)
		{
			switch (action)
			{
				case RemoteControlUiAction.Increase:
				case RemoteControlUiAction.Decrease:
				case RemoteControlUiAction.NavigateUp:
				case RemoteControlUiAction.NavigateDown:
				case RemoteControlUiAction.NavigateLeft:
				case RemoteControlUiAction.NavigateRight:
					return RemoteControlActionTrigger.PressAndRepeat;
				default:
					return RemoteControlActionTrigger.Click;
			}
		}
	}
}

using System.Collections.Generic;
using Sydenor.Backend.Device.RemoteControl;

namespace Sydenor.UI.Input
{
	/// <summary>
	/// Resolves a remote control input into the UI actions it triggers. This is the one place where the
	/// firing semantics live - each view acts on the resolved actions instead of re-interpreting the raw
	/// input and duplicating this logic.
	/// </summary>
	public static class RemoteControlActionResolver
	{
		/// <summary>
		/// Resolves <paramref name="input"/> into the actions it triggers and writes them into
		/// <paramref name="results"/> (cleared first). When several commands map to the same action, the
		/// action is added only once.
		/// </summary>
		public static void ResolveInto(RemoteControlInput input, IReadOnlyDictionary<RemoteControlCommandType, RemoteControlUiAction> bindings, bool shiftingControlAvailable, List<RemoteControlUiAction> results)
		{
			// Results are always cleared, so an unbound command or an unknown phase yields an
			// empty list.
			results.Clear();

			switch (input.Phase)
			{
				case RemoteControlInputPhase.Press:
					// Only press-and-repeat actions fire on press. Click actions fire on release.
					if (bindings.TryGetValue(input.Command, out RemoteControlUiAction repeatAction) && Fires(repeatAction, RemoteControlActionTrigger.PressAndRepeat))
					{
						Add(results, repeatAction);
					}
					break;
				case RemoteControlInputPhase.Release:
					if (bindings.TryGetValue(input.Command, out RemoteControlUiAction action) && Fires(action, RemoteControlActionTrigger.Click))
					{
						Add(results, action);
					}
					break;
				// Every currently held command is checked, so one hold event can produce several
				// actions, de-duplicated by Add.
				case RemoteControlInputPhase.Hold:
					foreach (RemoteControlCommandType held in input.Held)
					{
						if (bindings.TryGetValue(held, out RemoteControlUiAction repeatedAction) && Repeats(repeatedAction, shiftingControlAvailable))
						{
							Add(results, repeatedAction);
						}
					}
					break;
				default:
					break;
			}
		}

		private static bool Fires(RemoteControlUiAction action, RemoteControlActionTrigger trigger)
		{
			return action != RemoteControlUiAction.None && RemoteControlActionTriggers.For(action) == trigger;
		}

		// Increase/decrease repeat while held only when a shifting control is available.
		private static bool Repeats(RemoteControlUiAction action, bool shiftingControlAvailable)
		{
			if (!Fires(action, RemoteControlActionTrigger.PressAndRepeat))
			{
				return false;
			}

			// E.g. Increase held without a shifting control is not repeated, though NavigateUp
			// still is.
			return shiftingControlAvailable || (action != RemoteControlUiAction.Increase && action != RemoteControlUiAction.Decrease);
		}

		private static void Add(List<RemoteControlUiAction> results, RemoteControlUiAction action)
		{
			if (action != RemoteControlUiAction.None && !results.Contains(action))
			{
				results.Add(action);
			}
		}
	}
}

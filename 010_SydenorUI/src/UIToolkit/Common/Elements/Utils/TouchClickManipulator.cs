using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
	/// <summary>
	///     A <see cref="Manipulator" /> that calls <see cref="OnClick" /> when its
	///     <see cref="Manipulator.target" /> is clicked or submitted via navigation.
	/// </summary>
	public class TouchClickManipulator : Manipulator
	{
		public TouchClickManipulator()
		{
		}

		public TouchClickManipulator(Action action)
		{
			// A null action gives a handler that does nothing, which still stops the event.
			OnClick = _ => action?.Invoke();
		}

		/// <summary>
		///     Gets or sets the callback that is called when the target is clicked or submitted.
		/// </summary>
		public Action<Vector2> OnClick { get; set; }

		protected override void RegisterCallbacksOnTarget()
		{
			target.RegisterCallback<ClickEvent>(OnClickInternal);
			target.RegisterCallback<NavigationSubmitEvent>(OnNavigationSubmitInternal);
		}

		protected override void UnregisterCallbacksFromTarget()
		{
			target.UnregisterCallback<ClickEvent>(OnClickInternal);
			target.UnregisterCallback<NavigationSubmitEvent>(OnNavigationSubmitInternal);
		}

		private void OnClickInternal(ClickEvent e)
		{
			if (OnClick == null)
			{
				return;
			}

			// Accept clicks that directly target us or if none of our children handle it
			var isRelevantClick =
				e.target == target || ((e.target as VisualElement)?.focusable == false && target.Children().Any(x => x == e.target));
			if (!isRelevantClick)
			{
				return;
			}
			
			// Nothing sets the active pseudo state for these events, so it is set briefly for the
			// pressed look.
			SimulateClickPseudoClass();
			OnClick.Invoke(e.localPosition);
			// Stops outer manipulators from also firing for the same click.
			e.StopPropagation();
		}

		private void OnNavigationSubmitInternal(NavigationSubmitEvent e)
		{
			if (OnClick != null)
			{
				SimulateClickPseudoClass();
				OnClick.Invoke(Vector2.zero);
				e.StopPropagation();
			}
		}

		private void SimulateClickPseudoClass()
		{
			target.schedule.Execute(() => { target.SetActivePseudoState(true); }).ExecuteLater(0);
			// The active state is shown for about 100 ms.
			target.schedule.Execute(() => { target.SetActivePseudoState(false); }).ExecuteLater(100);
		}
	}
}

/*
 * A dropdown with three kudos buttons for the training screen, each mapped to a KudosType. A click
 * first closes the dropdown if it is shown, then sends through KudosManager only when the manager
 * allows it. A failed send shows an error toast, and analytics fire for every attempt that gets
 * past the permission check. Placement anchors the panel above its toggle button, and navigation
 * moves left and right among the three buttons.
 */
using System;
using System.Linq;
using MPCommon.Messages;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dropdown;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.Training.Customization;
using PeldaRia.Utils;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Kudos
{
	public class KudosWidget: UitkTemplateScript, IDropdown, ITrainingScreenWidget
	{
		private readonly Button[] kudosButtons;
		private readonly KudosButtonWidget widgetToggleButton;

		private KudosManager kudosManager;
		private UitkNavigation navigation;

		string IDropdown.AnalyticsName => null;
		UitkNavigation IDropdown.Navigation => navigation;
		VisualElement IDropdown.Element => Root;

		Action IDropdown.OnCloseAction { get; set; }
		Action IDropdown.CloseDropdown { get; set; }
		/// <summary>
		/// False while no manager is available.
		/// </summary>
		private bool CanSendKudos => kudosManager?.CanSendKudos ?? false;
		/// <summary>
		/// The widget counts as shown while it is attached to a panel.
		/// </summary>
		private bool Shown => Root.panel is not null;

		public KudosWidget(VisualElement root, KudosButtonWidget kudosButton): base(root)
		{
			// The manager is resolved at construction, but the button-enablement subscription only
			// happens in Init, which may also replace the manager.
			kudosManager = Caliburn.Micro.IoC.Get<KudosManager>();
			widgetToggleButton = kudosButton;
			
			// The description key is chosen by the metric or imperial unit system.
			root.AssertQ<Label>("Description").text = I18n.Get(UnitSystem is UnitSystem.Metric ? "KudosWidgetDescription" : "KudosWidgetDescriptionImperial");
			var Nice = root.AssertQ<Button>("KudosNice");
			var GoAhead = root.AssertQ<Button>("KudosGoAhead");
			var FollowMe = root.AssertQ<Button>("KudosFollowMe");
			
			kudosButtons = new[] {Nice, GoAhead, FollowMe};
			
			Nice.Clicked(() => SendKudos(KudosType.Kudos));
			GoAhead.Clicked(() => SendKudos(KudosType.TakePull));
			FollowMe.Clicked(() => SendKudos(KudosType.FollowMe));
		}

		public void Init(KudosManager manager)
		{
			kudosManager = manager;
			kudosManager.CanSendKudosChanged += ChangeKudosButtonsEnablement;
		}
		
		private void SendKudos(KudosType type)
		{
			// The dropdown is hidden even when sending is then blocked.
			if (Shown)
			{
				ParentScreen.HideDropdown();
			}

			if (CanSendKudos is false)
			{
				return;
			}
			
			var result = kudosManager.SendKudos(type);
			if (result is SendKudosResult.Error)
			{
				new Toast(I18n.Get(("KudosFailedToSend")), ToastStyle.Error)
					.Show();
			}

			// Event names embed the enum name, for example TrainingScreen_TakePullKudosButton.
			AnalyticsExtensions.Fire($"TrainingScreen_{type}KudosButton", $"Training_SendKudos_{type}");
		}

		private void ChangeKudosButtonsEnablement(bool enabled)
		{
			kudosButtons.ForEach(button => button.SetSoftEnabled(enabled));
		}
		
		void IDropdown.RefreshPlacement()
		{
			if (widgetToggleButton?.Root is null || Shown is false)
			{
				return; // Widget is not visible.
			}
			
			// The top edge is the toggle's top minus 310, kept at 40 or more: a toggle at 500
			// gives 190, and a toggle at 300 gives -10, which becomes 40.
			Root.style.right = 40;
			var toggleRectInBox = widgetToggleButton.Root.ChangeCoordinatesTo(Root.parent, widgetToggleButton.Root.contentRect);
			float toggleMin = toggleRectInBox.yMin;
			var kudosHeight = 310;
			Root.style.top = MathF.Max(40, toggleMin - kudosHeight);
		}
		
		void IDropdown.ReScan()
		{
			// Navigation is created once, then cleared and rebuilt on each rescan, and focus goes
			// back to the default buttons.
			if (navigation is null)
			{
				navigation = new UitkNavigation(Root);
			}

			navigation.Clear();
			using (var setup = navigation.GetSetup())
			{
				SetUpNavigation(setup);
			}
			navigation.ScanHierarchy(Root);
			navigation.FocusDefault();
		}

		private void SetUpNavigation(INavigationSetup navigation)
		{
			var buttons = kudosButtons.Select(x => (VisualElement)x).ToList();

			navigation.Default = buttons;
			// Left and right move between the three kudos buttons.
			buttons.ForEach(x => x.Navigation(navigation).Left(buttons).Right(buttons));
		}
	}
}

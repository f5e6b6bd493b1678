/*
 * Edits the main widget of one ride screen variant: a main indicator plus up to six mini
 * indicators. Each is previewed with mock values and listed in a seven-line table. Init stores the
 * variant and a change callback, then calls ReloadIndicators, which writes into the elements
 * queried in LoadViews. Every edit (pick, remove, change main type, reset) is saved through the
 * customization manager at once, followed by a reload from the manager and the onChanged callback.
 * The mini list is stored with None entries trimmed out and padded back to six on read, so gaps
 * collapse toward the front.
 */
using System.Linq;
using Sydenor.Backend.Training.Customization;
using Sydenor.UI.Common.ScreenSystem;
using PeldaRia.Utils;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.Training.Customization;
using UnityEngine;
using UnityEngine.UIElements;
using Screens = Sydenor.UI.UIToolkit.UitkScreensManager;
using static Sydenor.UI.Common.Consts.Colors;
using Caliburn.Micro;

namespace Sydenor.UI.UIToolkit.Training.Main.Customize
{
	public class MainWidgetCustomizeScreen : UitkScreen, IScaling<DashboardScaling>
	{
		#region Fields

		private const int MiniIndicatorsCount = 6;
		/// <summary>
		/// Seven table lines: index 0 is the main indicator, and indexes 1 to 6 mirror mini
		/// indicators 0 to 5.
		/// </summary>
		private IndicatorLine[] indicatorLines = new IndicatorLine[MiniIndicatorsCount + 1];
		/// <summary>
		/// Builds the mini indicator visuals and their mock values, and is handed to the picker
		/// screen.
		/// </summary>
		[SerializeField] private MainWidgetIndicators indicators;
		private IRideScreenCustomizationManager customizationManager;
		private VisualElement widgetPreview;
		private Label mainValueLabel;
		private Image mainValueIcon;
		private Label mainValueAvgHeader;
		private Label mainValueAvgLabel;
		private MiniIndicator[] miniIndicators;
		private VisualElement table;
		private Button finishButton;
		private Button resetButton;
		private RideScreenVariant rideScreenVariant;
		/// <summary>
		/// Called after every saved change so the caller can refresh.
		/// </summary>
		private System.Action onChanged;

		#endregion

		#region Properties

		public override string AnalyticName => "main-widget-customization";

		#endregion

		public void Init(RideScreenVariant RideScreenVariant, System.Action onChanged)
		{
			rideScreenVariant = RideScreenVariant;
			this.onChanged = onChanged;
			ReloadIndicators();
		}

		#region Overrides

		protected override void Awake()
		{
			base.Awake();

			customizationManager = IoC.Get<IRideScreenCustomizationManager>();
		}

		protected override void LoadViews()
		{
			base.LoadViews();

			widgetPreview = root.AssertQ("WidgetPreview");

			var topLineContent = widgetPreview.AssertQ("TopLineContent");
			mainValueLabel = topLineContent.AssertQ<Label>("PowerLabel");
			mainValueIcon = topLineContent.AssertQ<Image>("Icon");
			mainValueAvgHeader = topLineContent.AssertQ("AdditionalValue").AssertQ<Label>("Label");
			mainValueAvgLabel = topLineContent.AssertQ("AdditionalValue").AssertQ<Label>("Value");

			var customizables = root.AssertQ("Customizables");
			var firstLine = customizables.AssertQ("FirstLine");
			var secondLine = customizables.AssertQ("SecondLine");
			// The first three children of FirstLine, then the first three of SecondLine, give mini
			// indexes 0 to 5 in that order.
			var indicators = firstLine.Children().Take(3).Concat(secondLine.Children().Take(3));
			miniIndicators = indicators.Select(x => new MiniIndicator(x)).ToArray();
			// SetOrder adds 1 again, so mini index 0 shows 2. This matches its table row Line2,
			// while Line1 (the main indicator) shows 1.
			miniIndicators.Select((x, i) => (x, i)).ForEach(x => x.x.SetOrder(x.i + 1));

			table = root.AssertQ("Table");
			for (var i = 0; i < MiniIndicatorsCount + 1; i++)
			{
				// Row i is found as Line{i+1}, and its order label also shows i+1.
				indicatorLines[i] = new IndicatorLine(table.AssertQ($"Line{i + 1}"), i);
			}

			var saveButtons = root.AssertQ("SaveButtons");
			finishButton = saveButtons.AssertQ<Button>("FinishButton");
			resetButton = saveButtons.AssertQ<Button>("ResetButton");
			finishButton.Clicked(Finish);
			resetButton.Clicked(ResetChanges);
		}

		#endregion

		#region Private Methods

		private void ReloadIndicators()
		{
			var manager = customizationManager.GetMainWidget(rideScreenVariant);

			var mainType = manager.MainIndicatorType;
			mainValueLabel.text = MainWidgetIndicators.GetMainIndicatorMockValue(mainType, UnitSystem);
			mainValueLabel.style.fontSize = MainWidget.GetMainIndicatorFontSize(mainType);
			mainValueAvgLabel.text = MainWidgetIndicators.GetMainIndicatorAvgMockValue(mainType, UnitSystem);
			mainValueAvgHeader.SetDisplay(mainType.HasAvgValue());
			mainValueIcon.vectorImage = Resources.Load<VectorImage>(mainType.GetIconPath());
			mainValueIcon.tintColor = mainType.HasColoredIcon() ? Design3.NonContextual.JonquilYellow.Default : Color.white;
			// The main line only gets an edit action, so it never shows add or remove buttons.
			indicatorLines[0].Set(MainWidgetIndicators.GetMainIndicatorName(mainType), null, ChangeMainLine, null);

			var minis = GetMiniIndicatorFixedCount();
			for (var i = 0; i < MiniIndicatorsCount; i++)
			{
				// The for loop variable is shared across iterations, so the closures capture this
				// copy instead.
				var miniIndicatorIndex = i;
				var miniType = minis[i];

				miniIndicators[i].SetIndicator(miniType, indicators);
				// Only the first empty slot offers add. Because saved lists are trimmed, empty
				// slots are always trailing. For example, [A, B, None, None, None, None] shows add
				// on index 2 only.
				var addAvailable = miniType == TrainingStatsIndicatorType.None && (i == 0 || minis[i - 1] != TrainingStatsIndicatorType.None);

				indicatorLines[i + 1].Set(
					miniType == TrainingStatsIndicatorType.None ? string.Empty : MainWidgetIndicators.GetIndicatorName(miniType),
					addAvailable ? () =>
					{
						ReplaceIndicator(miniIndicatorIndex, TrainingStatsIndicatorType.None);
					} : null,
					miniType == TrainingStatsIndicatorType.None ? null : () =>
					{
						ReplaceIndicator(miniIndicatorIndex, miniType);
					},
					miniType == TrainingStatsIndicatorType.None ? null : () =>
					{
						RemoveIndicator(miniIndicatorIndex);
					});
			}

			ReScan();
		}

		/// <summary>
		/// Opens the picker and, on selection, writes the choice into the padded array at index,
		/// then saves it trimmed. Adding C at index 2 of [A, B] saves [A, B, C]. A None choice is
		/// dropped by the trim.
		/// </summary>
		private void ReplaceIndicator(int index, TrainingStatsIndicatorType currentType = TrainingStatsIndicatorType.None)
		{
			var screen = Screens.Instance.InstantiateScreen<MainWidgetTweakIndicatorScreen>();
			screen.OnChanged += selected =>
			{
				var indicators = GetMiniIndicatorFixedCount();
				indicators[index] = selected;

				var trimmed = indicators.Where(x => x != TrainingStatsIndicatorType.None).ToList();
				customizationManager.SetMainWidget(rideScreenVariant, x => x.SelectedIndicators = trimmed);
				ReloadIndicators();
				onChanged?.Invoke();
			};
			// The serialized indicators field is passed here; the lambda's local of the same name
			// only exists inside the handler.
			screen.Init(indicators, currentType, false);
			Sydenor.UI.Common.ScreenSystem.Screens.Push(screen);
		}

		/// <summary>
		/// Clears one slot and saves the trimmed list, so later entries shift up. Removing index 0
		/// of [A, B, C] saves [B, C].
		/// </summary>
		private void RemoveIndicator(int index)
		{
			var indicators = GetMiniIndicatorFixedCount();
			indicators[index] = TrainingStatsIndicatorType.None;

			var trimmed = indicators.Where(x => x != TrainingStatsIndicatorType.None).ToList();
			customizationManager.SetMainWidget(rideScreenVariant, x => x.SelectedIndicators = trimmed);
			ReloadIndicators();
			onChanged?.Invoke();
		}

		/// <summary>
		/// Opens the main-type picker preset to the current type, then saves and reloads on
		/// selection.
		/// </summary>
		private void ChangeMainLine()
		{
			var screen = Screens.Instance.InstantiateScreen<MainWidgetTweakValuesScreen>();
			var manager = customizationManager.GetMainWidget(rideScreenVariant);
			screen.Init(manager.MainIndicatorType);
			screen.OnSelected += type =>
			{
				customizationManager.SetMainWidget(rideScreenVariant, x => x.MainIndicatorType = type);
				ReloadIndicators();
				onChanged?.Invoke();
			};
			Sydenor.UI.Common.ScreenSystem.Screens.Push(screen);
		}

		/// <summary>
		/// Pads the stored list with None up to six entries; a list of two gets four Nones. A
		/// stored list longer than six makes Enumerable.Repeat throw, because the count goes
		/// negative.
		/// </summary>
		private TrainingStatsIndicatorType[] GetMiniIndicatorFixedCount()
		{
			var manager = customizationManager.GetMainWidget(rideScreenVariant);
			var indicators = manager.SelectedIndicators;
			return indicators.Concat(Enumerable.Repeat(TrainingStatsIndicatorType.None, MiniIndicatorsCount - indicators.Count)).ToArray();
		}

		/// <summary>
		/// Replaces both the mini list and the main type with the defaults for this variant.
		/// </summary>
		private void ResetChanges()
		{
			customizationManager.SetMainWidget(rideScreenVariant, x =>
			{
				x.SelectedIndicators = MainWidgetCustomization.GetDefaultIndicators(rideScreenVariant);
				x.MainIndicatorType = MainWidgetCustomization.GetDefaultMainType(rideScreenVariant);
			});
			ReloadIndicators();
			onChanged?.Invoke();
		}

		#endregion

		/// <summary>
		/// Each table line nests its own navigation over all lines plus both buttons. The buttons
		/// move left and right between each other and up into the lines.
		/// </summary>
		protected override void SetUpNavigation(INavigationSetup navigation)
		{
			navigation.Default = finishButton;
			var buttons = new[] { finishButton, resetButton };
			var lines = indicatorLines.ToList();
			var lineElements = lines.Select(x => x.Root).ToList();
			var allTargets = lineElements.Concat(buttons).ToList();

			lines.ForEach(x => x.AutoNestedNavigation(navigation, allTargets, allTargets));
			buttons.ForEach(button => button.Navigation(navigation).Left(buttons).Right(buttons).Up(lineElements));
		}

		/// <summary>
		/// Changes are already saved as they are made, so escaping only closes.
		/// </summary>
		public override void OnEscape()
		{
			Close();
		}

		/// <summary>
		/// Same as escape; nothing is left to commit.
		/// </summary>
		private void Finish()
		{
			Close();
		}

		/// <summary>
		/// Wraps one preview box and swaps its indicator content when the type changes.
		/// </summary>
		private class MiniIndicator : UitkTemplateScript
		{
			public MainWidgetIndicators.Indicator Indicator { get; private set; }

			public MiniIndicator(VisualElement root) : base(root)
			{
			}

			public void SetOrder(int order)
			{
				Root.AssertQ("OrderIcon").AssertQ<Label>().text = $"{order + 1}";
			}

			/// <summary>
			/// The previous child named Content is removed first, and the new root takes that name.
			/// Repeated calls therefore replace the content rather than stack it. For None the box
			/// is left empty and Indicator keeps its old value.
			/// </summary>
			public void SetIndicator(TrainingStatsIndicatorType type, MainWidgetIndicators indicators)
			{
				var boxBody = Root.AssertQ("BoxBody");
				boxBody.Q("Content")?.RemoveFromHierarchy();
				if (type == TrainingStatsIndicatorType.None)
				{
					return;
				}

				Indicator = indicators.CreateIndicator(type);
				indicators.UpdateMockIndicator(Indicator, UnitSystem);
				boxBody.Add(Indicator.Root);
				// Moves the new content before the other children of BoxBody.
				Indicator.Root.SendToBack();
				Indicator.Root.name = "Content";
			}
		}

		/// <summary>
		/// One table row with a name and add, edit and remove buttons bound to replaceable actions.
		/// </summary>
		private class IndicatorLine : UitkTemplateScript
		{
			private Label label;
			private Button addButton;
			private Button editButton;
			private Button removeButton;
			public System.Action OnAdd;
			public System.Action OnEdit;
			public System.Action OnRemove;

			public IndicatorLine(VisualElement root, int order) : base(root)
			{
				label = root.AssertQ<Label>("IndicatorName");
				addButton = root.AssertQ<Button>("AddButton");
				editButton = root.AssertQ<Button>("EditButton");
				removeButton = root.AssertQ<Button>("RemoveButton");
				root.AssertQ("OrderIcon").AssertQ<Label>().text = $"{order + 1}";

				// Clicks read the current action fields at click time, so Set can rebind them
				// without registering handlers again.
				addButton.Clicked(() => OnAdd?.Invoke());
				editButton.Clicked(() => OnEdit?.Invoke());
				removeButton.Clicked(() => OnRemove?.Invoke());
			}

			/// <summary>
			/// A null action hides its button. Add shows only when the name is empty, and the label
			/// shows only when the name is not empty.
			/// </summary>
			public void Set(string name, System.Action add, System.Action edit, System.Action remove)
			{
				label.text = name;
				OnAdd = add;
				OnEdit = edit;
				OnRemove = remove;
				label.SetDisplay(!string.IsNullOrEmpty(name));
				addButton.SetDisplay(string.IsNullOrEmpty(name) && add != null);
				editButton.SetDisplay(edit != null);
				removeButton.SetDisplay(remove != null);
			}
		}
	}
}

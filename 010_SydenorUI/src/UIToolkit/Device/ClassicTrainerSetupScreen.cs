/*
 * Runs a four-column picker (brand, trainer model, wheel size, resistance level) that fills a
 * shared ClassicTrainerHelper and passes it to a callback when Continue is pressed. CreateScreen
 * stores the helper and callback through Init, which starts LoadTrainers without awaiting it;
 * LoadTrainers needs the TrainerManager that LoadViews resolves. Once the data are grouped,
 * PopulateBrands fills the first column. Each Select method writes its choice into the helper,
 * highlights the matching button and fills the next column, then calls CheckSelection to update
 * Continue. Values already in the helper are replayed with autoSelect, so an earlier choice is
 * shown again.
 */
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.ClassicTrainers;
using Sydenor.Backend.Device.Tire;
using Sydenor.Backend.Device.Trainers;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;

namespace Sydenor.UI.UIToolkit.Device
{
	using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
	public class ClassicTrainerSetupScreen : UitkScreen, IScaling<DashboardScaling>
	{
		public override string AnalyticName => "classic-trainer-setup-screen";

		private TrainerManager trainerManager;

		private Button helpButton;
		private Button closeButton;
		private Button continueButton;

		private VisualElement table;
		private VisualElement loadingSpinner;

		private ScrollView brandScrollView;
		private VisualElement brandList;

		private ScrollView trainerScrollView;
		private VisualElement trainerList;

		private ScrollView wheelSizeScrollView;
		private VisualElement wheelSizeList;

		private ScrollView resistanceScrollView;
		private VisualElement resistanceList;

		/// <summary>
		/// Brands, each with its trainer names, and each name with all of its parameter variants.
		/// GroupBy keeps the order in which keys first appear, so a brand with any featured item
		/// comes before brands with none; for example, featured "Zeta" sorts ahead of non-featured
		/// "Alpha" because false sorts before true. Names inside a brand are alphabetical.
		/// </summary>
		private List<(string, List<(string, List<ClassicTrainerParameters>)>)> trainerData;
		/// <summary>
		/// Maps (brand, name) to its distinct non-null resistance levels, sorted. An empty list
		/// means that model offers no resistance choice.
		/// </summary>
		private Dictionary<(string, string), List<string>> trainerResistances;
		private IReadOnlyList<TireSize> wheelSizes;

		/// <summary>
		/// Shared selection state. It may be null until a brand is clicked, and SelectBrand then
		/// creates it.
		/// </summary>
		private ClassicTrainerHelper trainerHelper;
		private Action<ClassicTrainerHelper> onSelected;

		public static ClassicTrainerSetupScreen CreateScreen(ClassicTrainerHelper trainerHelper, Action<ClassicTrainerHelper> onSelected)
		{
			var screen = Screens.Create<ClassicTrainerSetupScreen>();

			screen.Init(trainerHelper, onSelected);

			return screen;
		}

		protected override void Awake()
		{
			base.Awake();

			IsOverlayScreen = true;
		}

		protected override void LoadViews()
		{
			base.LoadViews();

			// Resolved here because LoadTrainers calls it once loading starts.
			trainerManager = IoC.Get<TrainerManager>();

			helpButton = root.AssertQ<Button>("HelpButton");
			helpButton.Clicked(ShowHelp, "help");

			closeButton = root.AssertQ<Button>("CloseButton");
			closeButton.Clicked(Close, "close");

			continueButton = root.AssertQ<Button>("ContinueButton");
			continueButton.Clicked(Continue, "continue");

			table = root.AssertQ("Table");
			loadingSpinner = root.AssertQ("LoadingSpinner");

			brandScrollView = table.AssertQ("ColumnBrand").AssertQ<ScrollView>();
			brandList = brandScrollView.AssertQ("Options");

			trainerScrollView = table.AssertQ("ColumnTrainer").AssertQ<ScrollView>();
			trainerList = trainerScrollView.AssertQ("Options");

			wheelSizeScrollView = table.AssertQ("ColumnWheelSize").AssertQ<ScrollView>();
			wheelSizeList = wheelSizeScrollView.AssertQ("Options");

			resistanceScrollView = table.AssertQ("ColumnResistance").AssertQ<ScrollView>();
			resistanceList = resistanceScrollView.AssertQ("Options");

			// Removes any options already in the layout, so that the columns only ever hold
			// buttons built from loaded data.
			brandList.Clear();
			trainerList.Clear();
			wheelSizeList.Clear();
			resistanceList.Clear();

			// The table stays disabled with the spinner visible until LoadTrainers has filled the
			// brand column.
			table.SetEnabled(false);
			loadingSpinner.SetDisplay(true);
		}

		/// <summary>
		/// The helper passed on may be a new instance created by SelectBrand, not the one given to
		/// CreateScreen.
		/// </summary>
		private void Continue()
		{
			onSelected?.Invoke(trainerHelper);
			Close();
		}

		void Init(ClassicTrainerHelper trainerHelper, Action<ClassicTrainerHelper> onSelected)
		{
			this.trainerHelper = trainerHelper;
			this.onSelected = onSelected;

			LoadTrainers().AsyncCall();
		}

		private async Task LoadTrainers()
		{
			try
			{
				// Destroying the screen cancels the request. The resulting
				// OperationCanceledException returns quietly, without logging or closing.
				var items = await trainerManager.GetClassicTrainersParametersAsync(destroyCancellationToken);

				this.trainerData = items
					.Where(x => x.IsClassicTrainer)
					.OrderBy(x => !x.IsFeatured).ThenBy(x => x.Brand)
					.GroupBy(x => x.Brand, (brand, g) => (brand, g
						.OrderBy(t => t.Name).GroupBy(t => t.Name, (name, tt) => (name, tt.ToList()))
						.ToList()))
					.ToList();

				// For example, brand "B" and name "T" with variants at levels "2", null and "2"
				// gives the key ("B","T") mapped to ["2"].
				this.trainerResistances = trainerData
					.SelectMany(b => b.Item2.Select(t => (b.Item1, t.Item1, t.Item2.Where(v => v.ResistanceLevel != null).Select(v => v.ResistanceLevel).Distinct().OrderBy(r => r).ToList())))
					.ToDictionary(x => (x.Item1, x.Item2), x => x.Item3);
				this.wheelSizes = TireSizeHelper.TireSizes;

				PopulateBrands();

				table.SetEnabled(true);
				loadingSpinner.SetDisplay(false);
			}
			catch (OperationCanceledException) { return; }
			catch (Exception ex)
			{
				// On any other failure the screen closes without invoking the callback.
				Log.Error(ex, "Trainers load failed");
				Close();
			}
		}

		/// <summary>
		/// Continue needs brand, name and tire size, plus a resistance level unless the model's
		/// list is empty. A (brand, name) key missing from the map yields null, and null compared
		/// with zero is false, so a resistance level is then required.
		/// </summary>
		private void CheckSelection()
		{
			continueButton.SetSoftEnabled(
				trainerHelper?.Brand != null
				&& trainerHelper?.Name != null
				&& trainerHelper?.TireSize != null
				&& (trainerResistances.GetValueOrDefault((trainerHelper.Brand, trainerHelper.Name))?.Count == 0
					|| trainerHelper.ResistanceLevel != null)
			);
		}

		private void PopulateBrands()
		{
			brandList.Clear();
			trainerList.Clear();
			wheelSizeList.Clear();
			resistanceList.Clear();

			foreach (var (brand, trainers) in trainerData)
			{
				var brandName = brand;
				var newItem = new Button(() => SelectBrand(brandName));
				newItem.text = brandName;
				// userData holds the label that each Select method matches to set the "selected"
				// class.
				newItem.userData = brandName;
				newItem.AddToClassList("option-button");

				brandList.Add(newItem);
			}

			ReScan();
			Focus(brandList);

			// Replays a stored brand so that its trainers, and from there its stored name, are
			// restored.
			if (!string.IsNullOrEmpty(trainerHelper?.Brand))
			{
				SelectBrand(trainerHelper.Brand, autoSelect: true);
			}
		}

		/// <summary>
		/// A manual click clears name, resistance and parameters but keeps the tire size, which is
		/// not tied to a model. With autoSelect they are kept so that PopulateTrainers can restore
		/// them.
		/// </summary>
		private void SelectBrand(string name, bool autoSelect = false)
		{
			if (trainerHelper == null)
				trainerHelper = new();

			trainerHelper.Brand = name;

			if (!autoSelect)
			{
				trainerHelper.Name = null;
				trainerHelper.ResistanceLevel = null;
				trainerHelper.ClassicTrainerParameters = null;
			}

			var buttons = brandList.ChildrenList();
			buttons.ForEach(b =>
				b.EnableInClassList(
					"selected",
					b.userData is string bb && bb == name));
			// The scroll is deferred through the element's scheduler instead of running
			// immediately.
			brandScrollView.schedule.Execute(() =>
				brandScrollView.ScrollTo(buttons.FirstOrDefault(b =>
					b.userData is string bb && bb == name)));

			PopulateTrainers(name);
			CheckSelection();
		}

		private void PopulateTrainers(string brand)
		{
			trainerList.Clear();
			wheelSizeList.Clear();
			resistanceList.Clear();

			var brandData = trainerData
				.FirstOrDefault(b => b.Item1 == brand);
			var (foundBrand, brandTrainers) = brandData;

			// A brand that is not found gives the default tuple, whose members are both null.
			if (foundBrand == null && brandTrainers == null)
			{
				Log.Error("Brand {Brand} not found in trainer data", brand);
				return;
			}

			foreach (var (trainer, models) in brandData.Item2)
			{
				var newItem = new Button(() => SelectTrainer(brand, trainer));
				newItem.text = trainer;
				newItem.userData = trainer;
				newItem.AddToClassList("option-button");

				trainerList.Add(newItem);
			}

			ReScan();
			Focus(trainerList);

			// Restores the stored name. This works because SelectBrand left it in place when
			// autoSelect was set.
			if (!string.IsNullOrEmpty(trainerHelper?.Name))
			{
				SelectTrainer(brand, trainerHelper.Name, autoSelect: true);
			}
		}

		private void SelectTrainer(string brand, string trainer, bool autoSelect = false)
		{
			var trainerModels = trainerData
				.FirstOrDefault(b => b.Item1 == brand).Item2
				.FirstOrDefault(t => t.Item1 == trainer);

			var (trainer1, trainer2) = trainerModels;

			if (trainer1 == null && trainer2 == null)
			{
				Log.Error("Trainer {Trainer} not found in brand {Brand} data", trainer, brand);
				return;
			}

			trainerHelper.Name = trainer;
			// The first variant is the default, so a model with no resistance levels still has
			// parameters. SelectResistance replaces it with the variant that matches.
			trainerHelper.ClassicTrainerParameters = trainerModels.Item2.FirstOrDefault();

			if (!autoSelect)
			{
				trainerHelper.ResistanceLevel = null;
			}

			var buttons = trainerList.ChildrenList();
			buttons.ForEach(b =>
				b.EnableInClassList(
					"selected",
					b.userData is string bb && bb == trainer));
			trainerScrollView.schedule.Execute(() =>
				trainerScrollView.ScrollTo(buttons.FirstOrDefault(b =>
					b.userData is string bb && bb == trainer)));

			// Wheel sizes do not depend on the model, but their column is cleared in
			// PopulateTrainers and rebuilt here each time.
			PopulateWheelSizes();
			PopulateResistances(brand, trainer);
			CheckSelection();
		}

		/// <summary>
		/// Rebuilds the wheel-size buttons and highlights any stored size. Focus moves to this
		/// column only while no size is chosen.
		/// </summary>
		private void PopulateWheelSizes()
		{
			wheelSizeList.Clear();

			foreach (var wheels in wheelSizes.Select(ws => ws.Name))
			{
				var newItem = new Button(() => SelectWheelSize(wheels));
				newItem.text = wheels;
				newItem.userData = wheels;
				newItem.AddToClassList("option-button");

				wheelSizeList.Add(newItem);
			}

			ReScan();

			if (trainerHelper.TireSize != null)
			{
				SelectWheelSize(trainerHelper.TireSize.Name);
			}

			if (trainerHelper.TireSize == null)
				Focus(wheelSizeList);
		}

		private void SelectWheelSize(string wheelSize)
		{
			// A name that matches no entry sets TireSize to null.
			trainerHelper.TireSize = wheelSizes.FirstOrDefault(ws => ws.Name == wheelSize);

			var buttons = wheelSizeList.ChildrenList();
			buttons.ForEach(b =>
				b.EnableInClassList(
					"selected",
					b.userData is string bb && bb == wheelSize));

			CheckSelection();
		}

		/// <summary>
		/// With no levels, the whole column is greyed out and left empty. Otherwise its buttons are
		/// built, and a single available level is chosen automatically, then highlighted through
		/// SelectResistance.
		/// </summary>
		private void PopulateResistances(string brand, string trainer)
		{
			resistanceList.Clear();

			var resistances = trainerResistances.GetValueOrDefault((brand, trainer));

			if (resistances == null || resistances.Count < 1)
			{
				// The parent is the column element, so the header is greyed along with the empty
				// list.
				resistanceScrollView.parent.SetEnabled(false);
				return;
			}

			resistanceScrollView.parent.SetEnabled(true);

			foreach (var resistance in resistances)
			{
				var newItem = new Button(() => SelectResistance(brand, trainer, resistance));
				newItem.text = resistance;
				newItem.userData = resistance;
				newItem.AddToClassList("option-button");

				resistanceList.Add(newItem);
			}

			ReScan();

			// For example, a model whose only level is "3" gets "3" set here, and the call below
			// highlights it and picks the matching variant.
			if (trainerHelper.ResistanceLevel == null && resistances.Count == 1)
			{
				trainerHelper.ResistanceLevel = resistances[0];
			}

			// Focus jumps here only once a wheel size exists, so that the wheel-size column is
			// filled in first.
			if (trainerHelper.ResistanceLevel == null && trainerHelper.TireSize != null)
				Focus(resistanceList);

			if (trainerHelper.ResistanceLevel != null)
				SelectResistance(brand, trainer, trainerHelper.ResistanceLevel);
		}

		private void SelectResistance(string brand, string trainer, string resistance)
		{
			trainerHelper.ResistanceLevel = resistance;
			// Picks the variant whose level matches. It is null if none matches, and each ?.
			// guards a brand or name that is not found.
			trainerHelper.ClassicTrainerParameters = trainerData
				.FirstOrDefault(x => x.Item1 == brand).Item2?
				.FirstOrDefault(t => t.Item1 == trainer).Item2?
				.FirstOrDefault(x => x.ResistanceLevel == resistance);

			var buttons = resistanceList.ChildrenList();
			buttons.ForEach(b =>
				b.EnableInClassList(
					"selected",
					b.userData is string bb && bb == resistance));

			CheckSelection();
		}

		public override void OnEscape()
		{
			Close();
		}

		/// <summary>
		/// Where an external browser is available the help page opens directly. Otherwise a dialog
		/// shows a QR code for the same address, with a translated label.
		/// </summary>
		public void ShowHelp()
		{
			if (AppConfig.TargetPlatform.CanUseExternalBrowser)
			{
				UIUtils.OpenUrl("https://help.example/get-started");
				return;
			}

			Screens.ShowUitkDialog(QRDialog.Create(
				QRDialogViewModelFactory.CreateFromStringUrl("https://help.example/get-started", I18n.Get("SocialGetStartedContainerButton"))),
				true);
		}

		/// <summary>
		/// Builds directional links for the buttons in every column. The columns chain left to
		/// right, the brand column's left leads to Help, and the other targets are listed in each
		/// direction.
		/// </summary>
		protected override void SetUpNavigation(INavigationSetup navigation)
		{
			var brandLabels = brandList.Children().Where(x => x is Button).ToList();
			var trainerLabels = trainerList.Children().Where(x => x is Button).ToList();
			var wheelSizeLabels = wheelSizeList.Children().Where(x => x is Button).ToList();
			var resistanceLabels = resistanceList.Children().Where(x => x is Button).ToList();

			brandLabels.ForEach(x => x.Navigation(navigation)
				.Up(brandList, closeButton)
				.Down(brandList, helpButton)
				.Left(helpButton)
				.Right(trainerList, closeButton)
			);
			trainerLabels.ForEach(x => x.Navigation(navigation)
				.Up(trainerList, closeButton)
				.Down(trainerList, helpButton)
				.Left(brandList)
				.Right(wheelSizeList, closeButton)
			);
			wheelSizeLabels.ForEach(x => x.Navigation(navigation)
				.Up(wheelSizeList, closeButton)
				.Down(wheelSizeList, continueButton, helpButton)
				.Left(trainerList)
				.Right(resistanceList, continueButton, closeButton)
			);
			resistanceLabels.ForEach(x => x.Navigation(navigation)
				.Up(resistanceList, closeButton)
				.Down(resistanceList, continueButton, helpButton)
				.Left(wheelSizeList)
				.Right(continueButton, closeButton)
			);

			closeButton.Navigation(navigation)
				.Down(resistanceList, wheelSizeList, trainerList, brandList)
				.Up(continueButton)
				.Left(resistanceList, wheelSizeList, trainerList, brandList);

			helpButton.Navigation(navigation)
				.Up(brandList, trainerList, closeButton)
				.Right(continueButton, brandList, trainerList, closeButton);

			continueButton.Navigation(navigation)
				.Up(resistanceList, wheelSizeList, closeButton)
				.Left(resistanceList, wheelSizeList, trainerList, brandList, helpButton);

			// Continue takes initial focus even before it is soft-enabled.
			navigation.Default = continueButton;
		}
	}
}

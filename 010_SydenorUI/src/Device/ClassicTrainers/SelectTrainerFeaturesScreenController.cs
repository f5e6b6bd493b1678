/*
 * Lets the user pick a resistance level and a wheel size for a classic trainer given through
 * SetTrainer, then passes the filled helper to OkAction. Start loads all classic trainer
 * parameters asynchronously. It keeps those matching the helper's brand and name, derives their
 * resistance levels and builds the features list. Selecting a feature row fills the levels list
 * with either resistance levels or tire size names. Selecting a value writes it into both that
 * feature row and the helper. SetTrainer must run before Start, because the load filters by the
 * helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device.Tire;
using Sydenor.Backend.Device.ClassicTrainers;
using Sydenor.Backend.Device.Trainers;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Toasts;

namespace Sydenor.UI.Device.ClassicTrainers
{
	public class SelectTrainerFeaturesScreenController : AppScreenController
	{
		private SelectTrainerFeaturesScreen screen;
		private TrainerManager trainerManager;
		private List<ClassicTrainerParameters> trainers;
		/// <summary>
		/// Sorted resistance levels of the matching trainers, or null when none has one; null is
		/// what turns the resistance-level feature off.
		/// </summary>
		private List<string> resistanceLevels = new List<string>();
		private ClassicTrainerHelper trainerHelper;

		/// <summary>
		/// Starts as WheelSize; SetFeaturesList switches it to ResistanceLevel when that row
		/// exists, and FeatureSelectionChanged then sets it from the clicked row.
		/// </summary>
		public TrainerFeatureType SelectedFeatureType { get; private set; } = TrainerFeatureType.WheelSize;

		/// <summary>
		/// Continue invokes this with the helper after filling in its matching parameters;
		/// NavigateBack invokes CancelAction, including when no trainer matches.
		/// </summary>
		public Action<ClassicTrainerHelper> OkAction;
		public Action CancelAction;

		protected override void Awake()
		{
			base.Awake();

			trainerManager = Caliburn.Micro.IoC.Get<TrainerManager>();
			screen = GetComponent<SelectTrainerFeaturesScreen>();
		}

		protected override void Start()
		{
			base.Start();

			LoadTrainers();
		}

		/// <summary>
		/// Declared async void so it can be the toast's retry callback; every exception is handled
		/// here because none could reach a caller, and finally clears the progress indicator on
		/// every path.
		/// </summary>
		private async void LoadTrainers()
		{
			screen.SetProgress(true);
			try
			{
				var trainers = await trainerManager.GetClassicTrainersParametersAsync();
				// The screen may have been destroyed during the await, so stop without touching
				// its views.
				if (IsDestroyed)
					return;

				this.trainers = trainers.Where(data => data.IsClassicTrainer 
				                                       && data.Name == trainerHelper.Name 
				                                       && data.Brand == trainerHelper.Brand).ToList();

				// With no match, the screen backs out through CancelAction.
				if (this.trainers.Count == 0)
				{
					log.Error("Trainer {Brand} {Name} not found", trainerHelper.Brand, trainerHelper.Name);
					NavigateBack();
					return;
				}

				// Order matters: the resistance levels decide which feature rows exist, and
				// selecting row 0 then fills the levels list for the first row.
				SetResistanceLevels();
				SetFeaturesList();
				FeatureSelectionChanged(0, 0);
			}
			catch (Exception exc)
			{
				log.Error("Trainers load failed", exc);
				// The toast's retry button runs the whole load again.
				var toast = new Toast(I18n.Settings.Get("classicTrainersSynchronizationFailed"), ToastStyle.Error);
				toast.AddButton(new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Highlight, I18n.General.Get("tryAgainButton"),
					LoadTrainers));
				toast.Show();
			}
			finally
			{
				screen.SetProgress(false);
			}
		}

		/// <summary>
		/// Also true before loading, since the field starts as an empty list rather than null.
		/// </summary>
		public bool ResistanceLevelSupported => resistanceLevels != null;

		/// <summary>
		/// Calls FeaturesSelected only when every applicable feature has a value; the resistance
		/// level counts only when it is supported.
		/// </summary>
		private void CheckAndPerformAllFeaturesSelected()
		{
			if (ResistanceLevelSupported && string.IsNullOrEmpty(trainerHelper.ResistanceLevel))
				return;

			if (trainerHelper.TireSize == null)
				return;

			screen.FeaturesSelected();
		}

		private void SetFeaturesList()
		{
			var features = new List<TrainerFeature>();
			if (ResistanceLevelSupported)
			{
				features.Add(new TrainerFeature(TrainerFeatureType.ResistanceLevel, I18n.Settings.Get("classicTrainersResistanceLevel"), trainerHelper.ResistanceLevel));
				SelectedFeatureType = TrainerFeatureType.ResistanceLevel;
			}

			// Wheel size is always listed: it is row 1 when resistance levels exist and row 0
			// otherwise.
			features.Add(new TrainerFeature(TrainerFeatureType.WheelSize, I18n.Settings.Get("classicTrainersWheelSize"), trainerHelper.TireSize?.Name));

			(screen.FeaturesListView.DataSource as FeaturesListViewDataSource).Data = features;
			CheckAndPerformAllFeaturesSelected();
		}

		private void SetLevelsListValues()
		{
			List<string> levels;
			int selectedIndex;
			// Example: with levels ["1","2","3"] and the helper at "2", row 1 is selected; an
			// unset or unlisted value gives -1 and clears the selection.
			if (SelectedFeatureType == TrainerFeatureType.ResistanceLevel)
			{
				levels = resistanceLevels;
				(screen.LevelsListView.DataSource as LevelsListViewDataSource).Data = levels;
				selectedIndex = GetPreselectedResistanceLevel(levels);
			}
			else
			{
				levels = TireSizeHelper.TireSizes.Select(ts => ts.Name).ToList();
				(screen.LevelsListView.DataSource as LevelsListViewDataSource).Data = levels;
				selectedIndex = GetPreselectedWheelSize(levels);
			}

			if (selectedIndex >= 0)
				screen.LevelsListView.SelectItem(new global::PeldaRia.UI.ListView.ListViewPath(0, selectedIndex));
			else
				screen.LevelsListView.DeselectAllItems();

			screen.LevelsListView.ReloadData();
		}

		public void NavigateBack()
		{
			CancelAction?.Invoke();
		}

		public void Continue()
		{
			// Takes the first trainer with the chosen brand and name and, when resistance levels
			// exist, the chosen level; if no row matches, the parameters end up null.
			trainerHelper.ClassicTrainerParameters = trainers.FirstOrDefault(data => data.Brand == trainerHelper.Brand
			                                                                         && data.Name == trainerHelper.Name
			                                                                         && (resistanceLevels == null || data.ResistanceLevel == trainerHelper.ResistanceLevel));

			OkAction?.Invoke(trainerHelper);
		}

		private List<string> GetTrainerResistanceLevels()
		{
			// Drops null levels and keeps duplicates, sorting as strings, so "10" comes before
			// "2"; returns null if trainers is null.
			return trainers?.Where(t => t.ResistanceLevel != null).OrderBy(t => t.ResistanceLevel).Select(t => t.ResistanceLevel).ToList();
		}

		/// <summary>
		/// Must run before Start's load, because LoadTrainers filters by this helper's brand and
		/// name.
		/// </summary>
		public void SetTrainer(ClassicTrainerHelper trainerHelper)
		{
			this.trainerHelper = trainerHelper;
			screen.SetSelectedTrainerName(trainerHelper.Brand + " " + trainerHelper.Name);
		}

		private void SetResistanceLevels()
		{
			var resistanceLevels = GetTrainerResistanceLevels();
			// An empty list becomes null, which makes ResistanceLevelSupported false.
			this.resistanceLevels = resistanceLevels.Any() ? resistanceLevels : null;

			// A level already on the helper is kept; otherwise a single available level is chosen
			// automatically, e.g. ["3"] sets "3".
			if (trainerHelper.ResistanceLevel != null)
				return;

			if (this.resistanceLevels?.Count == 1)
				trainerHelper.ResistanceLevel = this.resistanceLevels[0];
		}

		/// <summary>
		/// row indexes the list that SetLevelsListValues last filled, so the value belongs to
		/// SelectedFeatureType.
		/// </summary>
		public void FeatureValueSelectionChanged(int section, int row)
		{
			string value = (screen.LevelsListView.DataSource as LevelsListViewDataSource).Data[row];
			var trainerFeatures = (screen.FeaturesListView.DataSource as FeaturesListViewDataSource).Data;

			if (SelectedFeatureType == TrainerFeatureType.ResistanceLevel)
			{
				var resistanceLevelFeature = trainerFeatures.FirstOrDefault(feature => feature.TrainerFeatureType == TrainerFeatureType.ResistanceLevel);
				if (resistanceLevelFeature != null)
					resistanceLevelFeature.SelectedValue = value;

				trainerHelper.ResistanceLevel = value;
			}
			else
			{
				// Any row that is not the resistance level is taken as the wheel-size row.
				var wheelSizeFeature = trainerFeatures.FirstOrDefault(feature => feature.TrainerFeatureType != TrainerFeatureType.ResistanceLevel);
				if (wheelSizeFeature != null)
					wheelSizeFeature.SelectedValue = value;
				// Matched by name, ignoring case; no match leaves TireSize null.
				trainerHelper.TireSize = TireSizeHelper.TireSizes.FirstOrDefault(size => size.Name.Equals(value, StringComparison.InvariantCultureIgnoreCase));
			}

			screen.FeaturesListView.ReloadData();
			screen.LevelsListView.ReloadData();
			CheckAndPerformAllFeaturesSelected();
		}

		/// <summary>
		/// Makes the clicked row the active feature and refills the levels list for it.
		/// </summary>
		public void FeatureSelectionChanged(int section, int row)
		{
			var feature = (screen.FeaturesListView.DataSource as FeaturesListViewDataSource).Data[row];
			SelectedFeatureType = feature.TrainerFeatureType;

			screen.SetSelectedFeature(feature.FeatureName);
			screen.FeaturesListView.ReloadData();
			SetLevelsListValues();
		}

		private int GetPreselectedResistanceLevel(List<string> levels)
		{
			if (trainerHelper.ResistanceLevel == null)
				return -1;

			return levels.IndexOf(trainerHelper.ResistanceLevel);
		}

		private int GetPreselectedWheelSize(List<string> tireSizes)
		{
			if (trainerHelper.TireSize == null)
				return -1;

			return tireSizes.IndexOf(trainerHelper.TireSize.Name);
		}
	}
}

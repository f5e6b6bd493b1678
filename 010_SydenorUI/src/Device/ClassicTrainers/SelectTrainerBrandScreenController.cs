/*
 * Drives a two-list picker for a classic trainer. It fetches trainer parameters from the
 * TrainerManager and keeps only the classic ones. It fills the brand list, then the name list of
 * the chosen brand, and writes each choice into the shared ClassicTrainerHelper. SetTrainer must
 * supply that helper before Start begins loading, because preselection reads its Brand and Name.
 * Choosing a trainer name hands that same helper instance to OkAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device.ClassicTrainers;
using Sydenor.Backend.Device.Trainers;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.UI.ListView;
using UnityEngine;

namespace Sydenor.UI.Device.ClassicTrainers
{
    public class SelectTrainerBrandScreenController : AppScreenController
    {
        private TrainerManager trainerManager;
        private List<ClassicTrainerParameters> trainers;
        private ClassicTrainerHelper trainerHelper;
        private SelectTrainerBrandScreen screen;
        
        public Action<ClassicTrainerHelper> OkAction;
        public Action CancelAction;
        
        protected override void Awake()
        {
            base.Awake();
            trainerManager = Caliburn.Micro.IoC.Get<TrainerManager>(null);
            screen = GetComponent<SelectTrainerBrandScreen>();
        }
        
        protected override void Start()
        {
            base.Start();
            LoadTrainers();
        }
        
        /// <summary>
        /// Async void, so both Start and the toast's retry button can launch it. The progress
        /// indicator shows for the whole attempt and is hidden in finally, whether loading
        /// succeeds, fails or stops early.
        /// </summary>
        private async void LoadTrainers()
        {
            screen.SetProgress(true);
            
            try
            {
                IReadOnlyCollection<ClassicTrainerParameters> trainers = 
                        await trainerManager.GetClassicTrainersParametersAsync();
                
                // The await may finish after this component is destroyed, so the lists are not
                // filled in that case.
                if (IsDestroyed)
                {
                    return;
                }
                
                this.trainers = trainers
                        .Where(data => data.IsClassicTrainer)
                        .ToList();

                ShowTrainersBrands();
            }
            catch (Exception e)
            {
                log.Error("Trainers load failed", e);
                
                // A failed load leaves the lists untouched and offers a retry that runs this whole
                // method again.
                Toast toast = new Toast(I18n.Settings.Get("classicTrainersSynchronizationFailed"), ToastStyle.Error);
                toast.AddButton(new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Highlight,
                        I18n.General.Get("tryAgainButton"), LoadTrainers));
                toast.Show();
            }
            finally
            {
                screen.SetProgress(false);
            }
        }
        
        /// <summary>
        /// Featured trainers sort first, then by brand. GroupBy keeps the order in which each brand
        /// first appears, so a brand with any featured trainer is listed among the featured ones.
        /// Example: Zeta (featured) and Alfa (not featured) give [Zeta, Alfa]. Returns null while
        /// trainers have not loaded.
        /// </summary>
        private List<string> GetTrainerBrands()
        {
            return trainers?
                    .OrderBy(t => !t.IsFeatured)
                    .ThenBy(t => t.Brand)
                    .GroupBy(t => t.Brand)
                    .Select(tt => tt.First().Brand)
                    .ToList();
        }

        /// <summary>
        /// Distinct trainer names of one brand, in alphabetical order, or null before loading.
        /// </summary>
        private List<string> GetTrainers(string brand)
        {
            return trainers?
                    .Where(t => t.Brand == brand)
                    .OrderBy(t => t.Name)
                    .GroupBy(t => t.Name)
                    .Select(t => t.First().Name)
                    .ToList();
        }

        private void ShowTrainersBrands()
        {
            List<string> trainerBrands = GetTrainerBrands();
            ((BrandsListViewDataSource)screen.BrandsListView.DataSource).Data = trainerBrands;
            
            // Reselects the brand already held by the helper if the list still has it.
            // BrandSelectionChanged then reloads the brand list itself, so only the no-match path
            // reloads here.
            int i = GetPreselectedBrand(trainerBrands);
            if (i >= 0)
            {
                screen.BrandsListView.SelectItem(new ListViewPath(0, i));
                BrandSelectionChanged();
            }
            else
            {
                screen.BrandsListView.ReloadData();
            }
        }
        
        /// <summary>
        /// Row handler for the brand list. A new brand invalidates the earlier name and resistance
        /// level, so both are cleared before the names list is rebuilt.
        /// </summary>
        public void BrandSelectionChanged(int section, int row)
        {
            trainerHelper.Brand = ((BrandsListViewDataSource)screen.BrandsListView.DataSource).Data[row];
            trainerHelper.Name = null;
            trainerHelper.ResistanceLevel = null;
            BrandSelectionChanged();
        }

        private void BrandSelectionChanged()
        {
            screen.BrandsListView.ReloadData();
            
            screen.SetSelectedTrainerBrand(trainerHelper.Brand);
            
            List<string> trainerNames = GetTrainers(trainerHelper.Brand);
            ((TrainersListViewDataSource)screen.TrainersListView.DataSource).Data = trainerNames;
            // A name kept in the helper is reselected only if the new brand offers it; otherwise
            // any old selection is cleared.
            int i = GetPreselectedTrainer(trainerNames);
            if (i >= 0)
            {
                screen.TrainersListView.SelectItem(new ListViewPath(0, i));
            }
            else
            {
                screen.TrainersListView.DeselectAllItems();
            }
            screen.TrainersListView.ReloadData();
            
            screen.TrainersListView.BackgroundColor = Colors.White25;
        }
        
        public void TrainerSelectionChanged(int section, int row)
        {
            string trainerName = ((TrainersListViewDataSource)screen.TrainersListView.DataSource).Data[row];
            // The resistance level is cleared only when the name really changes, so picking the
            // same trainer again keeps its level. OkAction fires in both cases.
            if (trainerName != trainerHelper.Name)
            {
                screen.TrainersListView.ReloadData();

                trainerHelper.Name = trainerName;
                trainerHelper.ResistanceLevel = null;
            }
            
            OkAction?.Invoke(trainerHelper);
        }
        
        public void SetTrainer(ClassicTrainerHelper trainerHelper)
        {
            this.trainerHelper = trainerHelper;
        }

        private int GetPreselectedBrand(List<string> trainerBrands)
        {
            if (trainerHelper.Brand == null)
            {
                return -1;
            }
            return trainerBrands.IndexOf(trainerHelper.Brand);
        }
        
        private int GetPreselectedTrainer(List<string> trainerNames)
        {
            if (trainerHelper.Name == null)
            {
                return -1;
            }
            return trainerNames.IndexOf(trainerHelper.Name);
        }
    }
}

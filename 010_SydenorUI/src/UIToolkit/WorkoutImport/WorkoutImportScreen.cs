/*
 * Imports a workout file and lets the user confirm or discard it. LoadViews shows a loading box,
 * attaches a LoadWorkoutController and opens its file picker after a short delay. When a file is
 * read, its content is sent to the workout manager, and the returned data fills the title,
 * description and profile fields. Upload saves any edits and opens the workout's detail page,
 * while cancel deletes the imported workout. Every failure logs, shows an error toast and closes
 * the overlay. One cancellation source shared across the screen lets the loading cancel button
 * stop an import already in progress.
 */
using Caliburn.Micro;
using PeldaRia.Utils.Threading;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client.Model.Exceptions;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.Workout;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.WorkoutImport {
    public class WorkoutImportScreen : UitkScreen, IScaling<TrainingScaling> {
        /// <summary>
        /// Created once per screen and never reset; CancelLoad cancels it, and ImportWorkoutAsync
        /// reads it both as the token and to tell a user cancellation from other errors.
        /// </summary>
        private CancellationTokenSource importCts = new CancellationTokenSource();

        // IoC managed resources
        private IWorkoutManager workoutManager;

        // Services
        private LoadWorkoutController loadWorkoutController;

        // Views
        private VisualElement importBox;
        private TextField workoutTitleField;
        private TextField workoutDescriptionField;
        private WorkoutProfile workoutProfile;
        private Button cancelLoadButton;
        private Button uploadButton;

        private VisualElement loadingBox;
        private Button cancelButton;

        private string importedWorkoutInitialName;
        /// <summary>
        /// Remains 0 until an import succeeds; the buttons that use it sit in importBox, which is
        /// displayed only after that.
        /// </summary>
        private int importedWorkoutId;

        public override string AnalyticName => "workout-import";

        public override void OnEscape() => Close();

        protected override void Awake() {
            base.Awake();
            IsOverlayScreen = true;
        }

        protected override void LoadViews() {
            base.LoadViews();

            importBox = root.AssertQ("Box");
            workoutTitleField = importBox.AssertQ<TextField>("TitleField");
            workoutDescriptionField = importBox.AssertQ<TextField>("DescriptionField");
            workoutProfile = importBox.AssertQ<WorkoutProfile>("WorkoutProfile");
            cancelButton = importBox.AssertQ<Button>("CancelButton");
            uploadButton = importBox.AssertQ<Button>("UploadButton");
            loadingBox = root.AssertQ("Loading");
            cancelLoadButton = loadingBox.AssertQ<Button>("CancelButton");

            // AsyncClicked takes the Task-returning handlers, while the loading cancel uses the
            // synchronous Clicked.
            cancelButton.AsyncClicked(DeleteWorkout);
            uploadButton.AsyncClicked(OnWorkoutUpdate);
            cancelLoadButton.Clicked(CancelLoad);

            importBox.SetDisplay(false);
            loadingBox.SetDisplay(true);

            workoutManager = IoC.Get<IWorkoutManager>();

            loadWorkoutController = gameObject.AddComponent<LoadWorkoutController>();
            // The controller calls ImportWorkout with the file name and its content once a file
            // has been read.
            loadWorkoutController.OnWorkoutFileLoad = ImportWorkout;

            // Opening file dialog right away seems too fast for UI to render, we need to give it some time to do that.
            root.schedule.Execute(() => {
                // There is not much we can do if we keep getting errors when opening native dialol
                loadWorkoutController.OpenFilePicker(Close);
            }).ExecuteLater(100);
        }

        public override void Close() {
            // The null-conditional covers Close running before LoadViews has created the
            // controller.
            loadWorkoutController?.CloseBrowser();
            base.Close();
        }

        protected override void SetUpNavigation(INavigationSetup navigation) {
            // Each focusable element points all four directions at root, so directional input does
            // not leave the overlay.
            var all = root.Query()
                .Where(x => x.focusable)
                .ToList();

            foreach (var e in all)
                e.Navigation(navigation)
                    .Left(root)
                    .Right(root)
                    .Up(root)
                    .Down(root);

            // The default is formed with Or from the upload button and the loading cancel button,
            // the two choices depending on which box is displayed.
            navigation.Default = uploadButton
                .Or(cancelLoadButton);
        }

        private void ImportWorkout(string fileName, string content) {
            // A synchronous wrapper is needed because the controller callback cannot return a
            // Task; AsyncCall starts the import without awaiting it.
            ImportWorkoutAsync(fileName, content).AsyncCall();
        }

        private async Task ImportWorkoutAsync(string fileName, string content) {
            ImportWorkoutDialogViewModel data;
            try {
                data = await workoutManager.ImportWorkoutAsync(fileName, content, importCts.Token);
            } catch (BffApiException e) {
                // A 400 status means the server rejected the file itself, so the toast uses the
                // invalid-file key; any other API status gets the generic key.
                if ((int)e.StatusCode == 400) {
                    OnFail(e, "The workout file is invalid", "WorkoutImportFailedInvalidFile");
                    return;
                }

                OnFail(e, "Failed to import workout");
                return;
            } catch (OperationCanceledException) when (importCts.IsCancellationRequested) {
                // CancelLoad has already closed the overlay, so a cancelled import shows no toast.
                return;
            } catch (Exception e) {
                OnFail(e, "Failed to import workout");
                return;
            }

            // This check must be below async call! So existing UI element is not propagated to view updates!
            if (this == null) {
                return;
            }

            if (data != null) {
                workoutTitleField.value = data.Name;
                workoutDescriptionField.value = data.Description;

                // The total duration is the sum of the segment durations; segments of 300 and 600
                // give 900.
                workoutProfile.SetData(data.Segments, data.Segments.Sum(x => x.Duration));

                importedWorkoutId = data.WorkoutId;
                importedWorkoutInitialName = data.Name;

                loadingBox.SetDisplay(false);
                importBox.SetDisplay(true);

                Focus(uploadButton);
            } else if (!importCts.IsCancellationRequested) {
                // Call OnFail only when no request to cancel was submitted.
                OnFail(null, "Failed to import workout");
            } else {
                // With no data after a cancellation, the overlay closes without a toast.
                Close();
            }
        }

        private void CancelLoad() {
            importCts.Cancel();
            Close();
        }

        private async Task DeleteWorkout() {
            try {
                await workoutManager.DeleteWorkoutAsync(importedWorkoutId);
            } catch (Exception e) {
                OnFail(e, "Failed to delete workout");
                return;
            }

            Close();
        }

        private async Task OnWorkoutUpdate() {
            // Before View shows up, input fields are populated from downloaded workout data.
            // So we just have to validate empty title & description.
            var title = string.IsNullOrWhiteSpace(workoutTitleField.value) ? importedWorkoutInitialName : workoutTitleField.value;
            try {
                await workoutManager.UpdateWorkoutAsync(importedWorkoutId, title,
                    workoutDescriptionField.value);
            } catch (Exception e) {
                OnFail(e, "Failed to update workout");
                return;
            }

            // The overlay closes before the redirect to the workout detail starts, and the
            // redirect is not awaited.
            Close();
            AddressRedirectionDeeplinkResolver.GoToWorkoutDetail(importedWorkoutId).AsyncCall();
        }

        /// <summary>
        /// The exception is optional because a null import result fails without one; the toast key
        /// defaults to the generic import-failure message.
        /// </summary>
        private void OnFail(Exception e, string logMsg,
            string toastMessageKey = "WorkoutImportFailed") {
            if (e != null) {
                Log.Warn(e, "{Log}: {Err}", logMsg, e.Message);
            }

            new Toast(Backend.Translation.I18n.Get(toastMessageKey), ToastStyle.Error).Show();

            Close();
        }
    }
}

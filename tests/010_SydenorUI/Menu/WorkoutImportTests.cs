/*
 * Drives the workout import screen through the FileBrowser the test registers under Resources. It
 * types a temporary .zwo path into the browser's Path field and clicks Select. The first test uses
 * a real WorkoutManager over a Fake BFF client that records the upload and the later update. The
 * other two fake IWorkoutManager itself, once to return no workout and once to hang until
 * cancelled. Each test gets a fresh rig and browser object, and Dispose destroys both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SimpleFileBrowser;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Route;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.Workout;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.WorkoutImport;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UIElements;
using Xunit;
using static Sydenor.Tests.SydenorUI.Menu.SettingsTests;

namespace Sydenor.Tests.SydenorUI.Menu
{
    /// <summary>
    /// A workout file imported through the import screen from its shipped view: the picked file
    /// goes to the BFF through the app's workout manager, and the name given on the screen is saved.
    /// </summary>
    [Collection("EngineLoop")]
    public class WorkoutImportTests : IDisposable
    {
        private readonly UIRig rig = new UIRig(View(typeof(WorkoutImportScreen)));
        /// <summary>
        /// The object's name is the key the constructor registers it under, and it stays the
        /// template the screen's browser is made from.
        /// </summary>
        private readonly GameObject browser = new GameObject("SimpleFileBrowserCanvas");

        public WorkoutImportTests()
        {
            // The player's file browser prefab, as the boot scene registers it.
            browser.SetActive(false);
            // The object is deactivated before the FileBrowser is added, so in Unity the component
            // does not wake on this registered template.
            browser.AddComponent<FileBrowser>();
            Resources.Register("SimpleFileBrowserCanvas", browser);
        }

        public void Dispose()
        {
            // The browser is destroyed before the rig, because the constructor registered it
            // outside the rig.
            UnityEngine.Object.DestroyImmediate(browser);
            rig.Dispose();
        }

        [Fact]
        public void APickedWorkoutFileIsImportedAndSavedUnderTheNameGivenOnTheScreen()
        {
            // The profile draws FTP-relative segments with the rider's FTP.
            rig.User.Ftp = 250;
            // File name and content are joined into one string, so a single assert checks both
            // what was sent and under which name.
            string uploaded = null;
            (int id, string name, string description) updated = default;
            var client = Fake.Of<IBffWorkoutsClient>(
                ("ImportWorkoutAsync", a =>
                {
                    // Arguments 0 and 1 are the file name and the stream. For example,
                    // "sweet-spot.zwo" plus the file's text gives "sweet-spot.zwo:
                    // <workout_file>…".
                    uploaded = (string)a[0] + ": " + new StreamReader((Stream)a[1]).ReadToEnd();
                    // The screen's fields are filled from this reply: id 41, name and description.
                    // The one segment is 600 s at 0.9 of FTP, which is 225 W with the FTP of 250
                    // set above.
                    return Task.FromResult(new ImportWorkoutDialogContractData
                    {
                        WorkoutId = 41, Name = "Sweet spot", Description = "3 x 10 min",
                        Segments = new List<WorkoutSegment> { new WorkoutSegment { Duration = 600, PrimaryType = SegmentType.Ftp, PrimaryValue = 0.9f } },
                    });
                }),
                ("UpdateWorkoutAsync", a =>
                {
                    updated = ((int)a[0], (string)a[1], (string)a[2]);
                    return Task.FromResult(new WorkoutDetailContractData());
                }));
            // A real WorkoutManager, so the screen's calls pass through app code before they reach
            // the fake client. Its user is the rig's user, with the FTP set above.
            rig.Services[typeof(IWorkoutManager)] = new WorkoutManager(client, Fake.Of<IUserProfileManager>(("GetUser", _ => rig.User)), Fake.Of<IRouteManager>());
            // A fresh temporary folder each run keeps the file name fixed while never reusing an
            // old file.
            var file = Path.Combine(Directory.CreateTempSubdirectory("sydenor-import-").FullName, "sweet-spot.zwo");
            File.WriteAllText(file, "<workout_file><name>Sweet spot</name></workout_file>");

            // As the workouts page's create entry opens it; the file is typed into the browser and selected.
            var import = UitkScreensManager.Instance.InstantiateScreen<WorkoutImportScreen>();
            Screens.Push(import);
            // The browser's copy is only found by its object name once the screen has opened it.
            Until(() => GameObject.Find("FileBrowser") != null);
            var picker = GameObject.Find("FileBrowser").transform;
            picker.Find("Path").GetComponent<TMP_InputField>().text = file;
            // The Select press is sent as a pointer click straight to the button's handlers, with
            // no real pointer involved.
            ExecuteEvents.Execute(picker.Find("Select").gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
            var box = import.RootVisualElement.Q("Box");
            // The import has answered once the Box is displayed, and only then are its fields
            // filled.
            Until(() => box.resolvedStyle.display == DisplayStyle.Flex);
            Until(() => box.resolvedStyle.display == DisplayStyle.Flex);

            Assert.Equal("sweet-spot.zwo: <workout_file><name>Sweet spot</name></workout_file>", uploaded);
            Assert.Equal("Sweet spot", box.Q<TextField>("TitleField").value);
            Assert.Equal("3 x 10 min", box.Q<TextField>("DescriptionField").value);
            // Only the title is edited. The description must reach UpdateWorkoutAsync unchanged.
            box.Q<TextField>("TitleField").value = "Sweet spot, shorter";
            Click(box.Q<Button>("UploadButton"));
            // Waits for the update call, recognised by the id 41 from the import reply.
            Until(() => updated.id == 41);

            Assert.Equal((41, "Sweet spot, shorter", "3 x 10 min"), updated);
            // After a successful upload the import screen is no longer on the screen stack.
            Assert.Null(Screens.GetScreen<WorkoutImportScreen>());
        }

        // Opens the import screen as the workouts page does and selects a workout file in the picker.
        private static WorkoutImportScreen OpenAndPick()
        {
            // Same steps as in the first test, but it returns as soon as Select is clicked and
            // does not wait for a reply.
            var file = Path.Combine(Directory.CreateTempSubdirectory("sydenor-import-").FullName, "sweet-spot.zwo");
            File.WriteAllText(file, "<workout_file><name>Sweet spot</name></workout_file>");
            var import = UitkScreensManager.Instance.InstantiateScreen<WorkoutImportScreen>();
            Screens.Push(import);
            Until(() => GameObject.Find("FileBrowser") != null);
            var picker = GameObject.Find("FileBrowser").transform;
            picker.Find("Path").GetComponent<TMP_InputField>().text = file;
            ExecuteEvents.Execute(picker.Find("Select").gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
            return import;
        }

        [Fact]
        public void AnImportThatGivesNoWorkoutClosesWithTheFailureToast()
        {
            // A null view model from the manager means the import gave no workout.
            rig.Services[typeof(IWorkoutManager)] = Fake.Of<IWorkoutManager>(
                ("ImportWorkoutAsync", _ => Task.FromResult<Sydenor.Backend.Workout.Model.ImportWorkoutDialogViewModel>(null)));

            OpenAndPick();
            // The screen closes on its own after the null result. The failure toast is checked
            // only after that.
            Until(() => Screens.GetScreen<WorkoutImportScreen>() == null);

            Assert.True(Toast.IsShown(I18n.Get("WorkoutImportFailed")));
        }

        [Fact]
        public void CancellingTheLoadClosesWithoutAToast()
        {
            // The upload only ends when cancelled, as the app's request queue ends it.
            var upload = new TaskCompletionSource<Sydenor.Backend.Workout.Model.ImportWorkoutDialogViewModel>();
            // The flag lets the cancel click wait until the upload call has really started. A
            // click sent earlier would find nothing running to cancel.
            var uploading = false;
            rig.Services[typeof(IWorkoutManager)] = Fake.Of<IWorkoutManager>(("ImportWorkoutAsync", a =>
            {
                uploading = true;
                ((CancellationToken)a[2]).Register(() => upload.SetCanceled());
                // The returned task ends only when the token passed as argument 2 is cancelled,
                // and then it ends as canceled rather than with a result.
                return upload.Task;
            }));

            var import = OpenAndPick();
            Until(() => uploading);
            // The cancel button is looked up inside the Loading element, which is shown while the
            // upload runs.
            Click(import.RootVisualElement.Q("Loading").Q<Button>("CancelButton"));

            // Proves that the Cancel click reached the token the screen gave the manager.
            Assert.True(upload.Task.IsCanceled);
            Assert.Null(Screens.GetScreen<WorkoutImportScreen>());
            // A cancelled load closes the screen just as a failed one does, but without the
            // failure toast.
            Assert.False(Toast.IsShown(I18n.Get("WorkoutImportFailed")));
        }
    }
}

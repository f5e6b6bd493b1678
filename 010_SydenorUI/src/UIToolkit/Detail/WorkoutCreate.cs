/*
 * Offers two ways to add a workout from a detail page: importing one in an in-app screen, or
 * creating one on the riders portal in the browser. The import button shows only when import is
 * supported. The create button asks the URL provider for an authenticated link and falls back to
 * the public link if that request throws.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Workout.Content.Container;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.WorkoutImport;
using Sydenor.UI.Workout;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class WorkoutCreate : DetailContainerScript
    {
        private readonly SydenorUrlProvider urlProvider;

        public WorkoutCreate(VisualElement root, WorkoutUploadContainer container) : this(root)
        {
            InitContainer(container);
        }

        public WorkoutCreate(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<WorkoutUploadContainer>(Set);

            urlProvider = Caliburn.Micro.IoC.Get<SydenorUrlProvider>();

            Button buttonImport = root.Q<Button>("ButtonImport");

            buttonImport.Clicked(ImportWorkout);
            // The button is wired either way, but it is hidden on platforms where import is
            // unsupported.
            buttonImport.SetDisplay(LoadWorkoutController.IsImportWorkoutSupported);
            
            root.Q<Button>("ButtonCreate").AsyncClicked(CreateWorkout);
        }

        /// <summary>
        /// Loading changes nothing here, because the buttons are wired once in the constructor.
        /// </summary>
        public void Set(WorkoutUploadContainer container)
        {
        }

        private void ImportWorkout()
        {
            Screens.Push(UitkScreensManager.Instance.InstantiateScreen<WorkoutImportScreen>());
        }

        private async Task CreateWorkout()
        {
            try
            {
                Uri authUrl = await urlProvider.GetAuthUrl((SydenorAuthUrl)RidersPortalAuthUrl.WorkoutCreate);
                // If the element was detached while the URL was being fetched, no browser is
                // opened.
                if (IsDetached)
                {
                    return;
                }

                UIUtils.OpenUrl(authUrl);
            }
            catch
            {
                // Any exception while getting the authenticated URL falls back to the public page
                // for the same workout-create target.
                UIUtils.OpenUrl(urlProvider.GetPublicUrl((SydenorPublicUrl)RidersPortalAuthUrl.WorkoutCreate.ToPublic()));
            }
        }
    }
}

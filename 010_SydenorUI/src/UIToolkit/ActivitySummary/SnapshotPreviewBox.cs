/*
 * Shows a strip of preview images chosen for an activity summary and lets the user change that
 * choice on a separate selection screen. The public Set takes a fetch function, switches to a
 * loading state and loads the view model asynchronously. The private Set then picks one of three
 * states from the result: no uploads, uploads but none selected, or up to four preview images. The
 * loaded view model is kept in a field and shared with the selection screen, whose
 * SelectionChanged event feeds UpdateSelectedImages. Once the user has changed the selection,
 * later fetches are refused so a refresh cannot overwrite their choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Snapshots.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.ActivitySummary.Snapshots;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.Backend.Network.Storage.Model;
using Res = Sydenor.Backend.Translation.I18n;

namespace Sydenor.UI.UIToolkit.ActivitySummary
{
    public class SnapshotPreviewBox : UitkTemplateScript
    {
        private const string SnapshotPlaceholderImagePath = "Images/Design3/snapshot-placeholder";
        private const string SnapshotClassName = "snapshot";
        private const float DefaultImageHeight = 320f;
        private const int ImagePreviewCount = 4;

        private ActivitySummarySnapshotsViewModel snapshots;
        /// <summary>
        /// Shared by every instance and loaded from Resources only by a constructor call that finds
        /// it null; each preview image gets it as its initial background.
        /// </summary>
        private static Texture2D snapshotPlaceholderTexture;

        private readonly VisualElement snapshotPreviewLine;
        private readonly VisualElement infoLine;
        private readonly VisualElement widgetPlaceholder;
        private readonly VisualElement imagePlaceholder;
        private readonly VisualElement imageShade;
        private readonly Label imageCountLabel;
        private readonly Button selectImagesButton;
        private readonly LoadingSpinner loadingOverlay;
        
        /// <summary>
        /// Caller callback, subscribed to each selection screen alongside UpdateSelectedImages so
        /// it hears every selection change.
        /// </summary>
        private readonly Action<IReadOnlyList<string>> onSelectSnapshots;
        /// <summary>
        /// Rebuilt on every button click so that it targets the newest selection screen; it is null
        /// until the first click.
        /// </summary>
        private Action updateSnapshotSelectionScreen;
        
        /// <summary>
        /// Set once a selection differs from the current one and never reset, which makes every
        /// later call to the public Set return early.
        /// </summary>
        public bool UserChangedSelection { get; private set; }

        /// <summary>
        /// Returns a new list each time, or an empty list before any view model has loaded.
        /// </summary>
        public List<string> SelectedSnapshots => snapshots?.SelectedMedia?.ToList() ?? new List<string>();

        public UitkNavigation.NavTarget NavigationTarget => Root.Or(selectImagesButton);

        public SnapshotPreviewBox(VisualElement root, Action<IReadOnlyList<string>> onSelectSnapshots) : base(root)
        {
            if (snapshotPlaceholderTexture == null)
            {
                snapshotPlaceholderTexture = Resources.Load<Texture2D>(SnapshotPlaceholderImagePath);
            }

            snapshotPreviewLine = root.AssertQ("ImagePreview");
            infoLine = root.AssertQ("InfoLine");
            widgetPlaceholder = root.AssertQ("WidgetPlaceholder");
            imagePlaceholder = root.AssertQ("ImagePlaceholder");
            imageShade = root.AssertQ("Shade");
            imageCountLabel = root.AssertQ<Label>("ImageCountLabel");
            selectImagesButton = root.AssertQ<Button>("SelectSnapshotsButton");
            loadingOverlay = root.AssertQ<LoadingSpinner>("LoadingOverlay");

            selectImagesButton.clicked += OnSelectImagesButtonClicked;
            this.onSelectSnapshots = onSelectSnapshots;
        }

        /// <summary>
        /// Old preview images are removed before loading starts. The fetch runs without being
        /// awaited here, so this method returns while the loading state is still shown.
        /// </summary>
        public void Set(Func<Task<ActivitySummarySnapshotsViewModel>> snapshotFetchFunc)
        {
            if (UserChangedSelection)
            {
                Log.Warn("Trying to refresh snapshots after user has made its selection!");
                return;
            }
            
            snapshotPreviewLine.Children().Where(x => x.ClassListContains(SnapshotClassName)).ToArray().ForEach(x => x.RemoveFromHierarchy());
            SetStateLoading();
            LoadSnapshots(snapshotFetchFunc).AsyncCall();
        }

        private async Task LoadSnapshots(Func<Task<ActivitySummarySnapshotsViewModel>> snapshotFetchFunc)
        {
            try
            {
                // Any exception from the fetch or from applying its result hides the whole
                // component instead of leaving the spinner up.
                Set(await snapshotFetchFunc());
            }
            catch (Exception e)
            {
                Log.Warn(e, "Snapshots fetch has failed!");
                SetDisplay(false);
            }
        }

        /// <summary>
        /// Assumes a non-null model. The no-uploads check comes first, so an activity without
        /// uploaded images never reaches the selection check.
        /// </summary>
        private void Set(ActivitySummarySnapshotsViewModel uploadedSnapshots)
        {
            snapshots = uploadedSnapshots;
            if (snapshots.UploadedImages.IsNullOrEmpty())
            {
                SetStateNoImages();
                return;
            }
            
            if (!snapshots.HasSelected)
            {
                SetStateNoSelectedImages();
                return;
            }

            SetNormalState(snapshots.GetByName(snapshots.SelectedMedia.ToArray()));
        }

        /// <summary>
        /// Needs a loaded view model, because snapshots is dereferenced directly. A selection with
        /// the same items, in any order, changes nothing and does not set UserChangedSelection.
        /// </summary>
        public void UpdateSelectedImages(IEnumerable<string> selection)
        {
            if (snapshots.SelectedMedia.SetEquals(selection))
            {
                return;
            }

            UserChangedSelection = true;
            snapshots.SelectOnly(selection);
            snapshotPreviewLine.Children().Where(x => x.ClassListContains(SnapshotClassName)).ToArray().ForEach(x => x.RemoveFromHierarchy());
            Set(snapshots);
            // Pushes the new selection back to the latest selection screen, if one was opened, so
            // that it stays in sync.
            updateSnapshotSelectionScreen?.Invoke();
        }

        /// <summary>
        /// The loading and no-images states show the widget placeholder and make the root
        /// focusable. The two states that have uploads hide the placeholder and turn root
        /// focusability off.
        /// </summary>
        private void SetStateLoading()
        {
            widgetPlaceholder.SetDisplay(true);
            snapshotPreviewLine.SetDisplay(false);
            infoLine.SetDisplay(false);
            Root.focusable = true;
            loadingOverlay.SetDisplay(true);
        }
        
        private void SetStateNoImages()
        {
            widgetPlaceholder.SetDisplay(true);
            snapshotPreviewLine.SetDisplay(false);
            infoLine.SetDisplay(false);
            Root.focusable = true;
            loadingOverlay.SetDisplay(false);
        }

        private void SetStateNoSelectedImages()
        {
            widgetPlaceholder.SetDisplay(false);
            snapshotPreviewLine.SetDisplay(false);
            infoLine.SetDisplay(true);
            imageCountLabel.text = Res.Get("SumScreenSnapshotsEmptyCount");
            Root.focusable = false;
            loadingOverlay.SetDisplay(false);
        }

        private void SetNormalState(IReadOnlyCollection<RemoteStorageMediaInfo> selectedImages)
        {
            widgetPlaceholder.SetDisplay(false);
            snapshotPreviewLine.SetDisplay(true);
            infoLine.SetDisplay(true);
            Root.focusable = false;
            
            // remove loose images
            snapshotPreviewLine.Children().Where(x => x.ClassListContains(SnapshotClassName)).ToList().ForEach(x => x.RemoveFromHierarchy());

            // add up to 4 images
            foreach (var info in selectedImages.Take(ImagePreviewCount))
            {
                BasicRemoteImage loadedImage = new BasicRemoteImage
                {
                    name = info.Name,
                    ScaleMode = BasicRemoteImage.ScalingMode.DynamicWidth
                };
                loadedImage.AddToClassList(SnapshotClassName);
                loadedImage.style.height = DefaultImageHeight;
                loadedImage.style.backgroundImage = snapshotPlaceholderTexture;
                loadedImage.Url = info.Url;
                
                snapshotPreviewLine.Add(loadedImage);
            }

            // A single image shows the image placeholder next to it, while two or more show the
            // shade instead. BringToFront keeps both above the images just added.
            bool singleImage = selectedImages.Count == 1;
            imagePlaceholder.SetDisplay(singleImage);
            imagePlaceholder.BringToFront();
            imageShade.SetDisplay(!singleImage);
            imageShade.BringToFront();

            // The count covers all selected images, so six selected images give four thumbnails
            // and a count of six.
            imageCountLabel.text = Res.Get("SumScreenSnapshotsCount", selectedImages.Count);
            loadingOverlay.SetDisplay(false);
        }

        private void OnSelectImagesButtonClicked()
        {
            // Each click creates and pushes a new screen and subscribes both handlers to it.
            SnapshotSelectionScreen screen = UitkScreensManager.Instance.InstantiateScreen<SnapshotSelectionScreen>();

            updateSnapshotSelectionScreen = () => screen.Set(snapshots.UploadedImages, snapshots.SelectedMedia);
            updateSnapshotSelectionScreen();
            screen.SelectionChanged += UpdateSelectedImages;
            screen.SelectionChanged += onSelectSnapshots;
            Screens.Push(screen);
        }
    }
}

/*
 * Overlay screen that lets the user pick, in order, up to a fixed maximum of snapshot images from
 * a list of remote media. Set builds one focusable, clickable element per media item and names it
 * after that item, so clicks, selection state and the order badge all find it by name; Set must
 * run before any interaction. Clicks go through ToggleImageSelection, which edits the ordered
 * selectedImages list and redraws the badges via UpdateSelection. Update puts images far outside
 * the view into resource saving mode once the list is long, and confirming hands the selection to
 * SelectionChanged before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Snapshots.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Toasts;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.Backend.Network.Storage.Model;

namespace Sydenor.UI.UIToolkit.ActivitySummary.Snapshots
{
    public class SnapshotSelectionScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Above this many images, images outside the visible area are put into resource saving
        /// mode by Set and Update.
        /// </summary>
        private const int MaxUnoptimizedImageCount = 10;
        /// <summary>
        /// Extra distance beyond the left and right edges of the root within which an image still
        /// counts as visible.
        /// </summary>
        private const float ImagesHidingMargin = 500;
        private const string SnapshotClassName = "snapshot";
        private readonly List<ResourceSavingBasicRemoteImage> imagesInList = new();

        [SerializeField]
        private VisualTreeAsset snapshotTemplate;

        /// <summary>
        /// Selected image names in selection order; a name's position gives its badge number. Null
        /// until Set runs.
        /// </summary>
        private List<string> selectedImages;

        private Button closeButton;
        private VisualElement imageList;
        private Button confirmButton;

        public override string AnalyticName => "activity-summary/snapshot-selection";

        public Action<IReadOnlyList<string>> SelectionChanged { get; set; }

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
        }

        protected override void Update()
        {
            // Runs only for long lists. With a root 1000 wide, an image spanning 1600 to 1800 lies
            // past 1500 and saves resources, one ending at -600 lies before -500 and does too, and
            // anything overlapping -500 to 1500 loads normally.
            if (imagesInList.Count > MaxUnoptimizedImageCount)
            {
                foreach (var image in imagesInList)
                {
                    var worldBound = image.worldBound;
                    var needResourceSaving = worldBound.xMax < -ImagesHidingMargin || worldBound.xMin > root.layout.width + ImagesHidingMargin;
                    image.ResourceSavingMode = needResourceSaving;
                }
            }
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.clicked += Close;

            imageList = root.AssertQ("ImageList");
            // Removing the horizontal scroller from the hierarchy means no horizontal scrollbar is
            // drawn for the list.
            root.Q<Scroller>(null, "unity-scroller--horizontal").RemoveFromHierarchy();

            confirmButton = root.AssertQ<Button>("ConfirmButton");
            confirmButton.clicked += SaveAndClose;
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = closeButton;
            closeButton.Navigation(navigation).Down(imageList).Left(imageList).Right(imageList);
            confirmButton.Navigation(navigation).Up(imageList).Left(imageList).Right(imageList);

            // Set marks the snapshot elements focusable, so here they form a single row: each
            // links up to the close button and down to confirm, the first has no left neighbour
            // and the last has no right one.
            var images = imageList.Query().Where(x => x.focusable).ToList();
            for (var i = 0; i < images.Count; i++)
            {
                var imageNav = images[i].Navigation(navigation);
                imageNav.Up(closeButton).Down(confirmButton);
                if (i > 0)
                {
                    imageNav.Left(images[i - 1]);
                }

                if (i < images.Count - 1)
                {
                    imageNav.Right(images[i + 1]);
                }
            }
        }

        public override void OnEscape()
        {
            Close();
        }

        public void Set(IEnumerable<RemoteStorageMediaInfo> imageInfos, IEnumerable<string> selected)
        {
            imageList.Clear();
            imagesInList.Clear();
            selectedImages = selected.ToList();

            foreach (var imageInfo in imageInfos)
            {
                var image = snapshotTemplate.CloneTree();
                image.name = imageInfo.Name;
                image.AddToClassList(SnapshotClassName);
                image.focusable = true;

                var resourceSavingImage = image.AssertQ<ResourceSavingBasicRemoteImage>("Image");

                // In long lists every image starts in saving mode; Update then takes the ones near
                // the visible area out of it.
                if (imageInfos.Count() > MaxUnoptimizedImageCount)
                {
                    resourceSavingImage.ResourceSavingMode = true;
                }

                resourceSavingImage.Url = imageInfo.Url;
                imagesInList.Add(resourceSavingImage);
                // The click finds the selection entry by element name, which is the media name.
                image.Clicked(() => ToggleImageSelection(image.name));

                imageList.Add(image);
            }

            UpdateSelection();
            ReScan();
        }

        private void UpdateSelection()
        {
            var images = imageList.Query(null, SnapshotClassName).ToList();
            foreach (var image in images)
            {
                var selectIcon = image.AssertQ("SelectIcon");
                var deselectIcon = image.AssertQ("DeselectIcon");

                if (selectedImages.Contains(image.name))
                {
                    selectIcon.style.display = DisplayStyle.Flex;
                    deselectIcon.style.display = DisplayStyle.None;

                    var order = selectIcon.AssertQ<Label>("Order");
                    // The badge shows the 1-based selection position, so with selection [b, a]
                    // image a shows 2.
                    order.text = $"{selectedImages.IndexOf(image.name) + 1}";
                }
                else
                {
                    selectIcon.style.display = DisplayStyle.None;
                    deselectIcon.style.display = DisplayStyle.Flex;
                }

                imageList.Add(image);
            }

            confirmButton.text = I18n.Get("SumScreenSnapshotsConfirm", selectedImages.Count).ToUpper();
        }
        
        private void ToggleImageSelection(string imageName)
        {
            if (selectedImages.Contains(imageName))
            {
                selectedImages.Remove(imageName); 
            }
            else if (selectedImages.Count < ActivityConstants.MaxSnapshotsSelectionCount)
            {
                selectedImages.Add(imageName);
            }
            else
            {
                // At the limit a new image is not added: a toast is shown and the method returns
                // before analytics and redraw.
                new Toast(I18n.Get("SumScreenMaxSnapshotsReached"), ToastStyle.Info.With(iconPath: "Images/Vector/icon-snapshot")).Show();
                return;
            }

            // Analytics reports on or off from the state after the change.
            AnalyticsExtensions.Fire($"{AnalyticName}/snapshot", $"snapshot/{imageName}/selection_{(selectedImages.Contains(imageName) ? "on" : "off")}");
            
            UpdateSelection();
        }
        
        private void SaveAndClose()
        {
            if (selectedImages != null)
            {
                // Nothing is reported if Set was never called; the screen closes either way.
                SelectionChanged?.Invoke(selectedImages);
            }

            Close();
        }
    }
}

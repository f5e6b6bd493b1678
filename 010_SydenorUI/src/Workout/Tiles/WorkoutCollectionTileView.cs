/*
 * A tile for a workout collection. It shows the collection name, the item count and a background
 * image loaded from a URL over a shared default texture, plus an empty-state view when the
 * collection has no items. A normal click opens the detail page. In the empty state, a click opens
 * the collection's link, first enriched with authentication, and falls back to the plain URL if
 * that fails. ContentReady stays false until Set has fully applied data.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Sort;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Workout.WorkoutCollection.Content.Container;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Tiles;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;
using PeldaRia.Utils.Units;
using TMPro;
using UnityEngine;

namespace Sydenor.UI.Workout.Tiles
{
    public class WorkoutCollectionTileView : BaseCollectionTileView, ISettableTile<WorkoutCollectionTileContainer>
    {
        private const string DefaultBackgroundImagePath = "Images/Design3/Tiles/workout-collection-default-background";
        
        /// <summary>
        /// Static, so one loaded texture is shared by every instance; it is loaded on the first
        /// Initialize.
        /// </summary>
        private static Texture2D workoutCollectionDefaultBackgroundTexture;
        private UIView baseCollectionBackground;
        private UICachedRawImageView collectionBackgroundImage;
        /// <summary>
        /// Cleared at the start of Set and set at the end, so ContentReady stays false when Set
        /// returns early for missing data.
        /// </summary>
        private bool contentReady;
        private SydenorUrlProvider urlProvider;

        public override bool ContentReady => base.ContentReady && contentReady;

        protected override bool ShowBackground => false;

        /// <summary>
        /// Hides the base Data with a typed view; `as` yields null if the base holds another type.
        /// </summary>
        public new WorkoutCollectionTileContainer Data
        {
            get => base.Data as WorkoutCollectionTileContainer;
            set => base.Data = value;
        }

        protected override void Awake()
        {
            base.Awake();
            urlProvider = IoC.Get<SydenorUrlProvider>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            InitTextures();
            baseCollectionBackground = UIRect.Create<UIView>(transform, nameof(baseCollectionBackground));
            baseCollectionBackground.BackgroundColor = Colors.Design3.Background.Canvas;
            // The solid background goes to sibling index 0 and the image to index 1, so the other
            // children draw on top of both.
            baseCollectionBackground.SetAsFirstSibling();
            collectionBackgroundImage = UIRect.Create<UICachedRawImageView>(transform, nameof(collectionBackgroundImage));
            collectionBackgroundImage.Texture = workoutCollectionDefaultBackgroundTexture;
            collectionBackgroundImage.SetSiblingIndex(1);
        }
        
        public override void OnClicked()
        {
            // Normal click handling runs only when the empty view is hidden; an empty view without
            // an active link ignores the click.
            if (!emptyView.Active)
            {
                base.OnClicked();
            }
            else
            {
                if (emptyView.LinkActive)
                {
                    OpenUrl(Data.Data.LinkUrl)
                        .AsyncCall();
                }
            }
        }

        private async Task OpenUrl(string targetUrl)
        {
            try
            {
                // A malformed or relative string makes the Uri constructor throw, and the catch
                // below then opens the raw string.
                var url = await urlProvider.EnrichUrlWithAuth(new Uri(targetUrl));
                // The tile may have been destroyed during the await; in that case nothing is
                // opened.
                if (IsDestroyed())
                {
                    return;
                }

                UIUtils.OpenUrl(url);
            }
            catch (Exception e)
            {
                log.Warn(e, "Failed to open auth URL: {TargetUrl}", targetUrl);
                // Any failure falls back to opening the URL without authentication.
                UIUtils.OpenUrl(targetUrl);
            }
        }

        public void Set(WorkoutCollectionTileContainer dataContainer, UnitSystem unitSystem)
        {
            contentReady = false;
            // Data is stored even when the container holds no view model.
            Data = dataContainer;
            var vm = dataContainer.Data;
            if (vm == null)
            {
                return;
            }
            SetDetailPageAddress(new CollectionDetailScreenAddress(vm.Slug, nameof(Workout)));
            collectionLabel.Text = vm.Name;
            countLabel.Text = I18n.Get("CollectionTileViewWorkoutsCountLabel", vm.ItemsCount);
            // Clears the URL and restores the default texture before the new URL is assigned, so
            // each collection starts from the default background.
            collectionBackgroundImage.Url = null;
            collectionBackgroundImage.Texture = workoutCollectionDefaultBackgroundTexture;
            collectionBackgroundImage.Url = vm.ImageUrl;
            emptyView.Set(vm.Name, vm.Description, vm.IconUrl);
            // The empty view is shown only for a collection with zero items.
            emptyView.Active = vm.ItemsCount == 0;
            emptyView.SetLink(vm.LinkUrl);

            NeedsLayoutChildren = true;
            contentReady = true;
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            LayoutTitle();
            LayoutCount();
            LayoutBackground();
        }
        
        private void LayoutTitle()
        {
            collectionLabel.HorizontalAlignment = HorizontalAlignmentOptions.Left;
            // A 16-unit margin on each side gives a width of Width minus 32.
            collectionLabel.TrimSize(Width - 32);
            collectionLabel.Left = 16;
            collectionLabel.Top = 24;
        }

        private void LayoutCount()
        {
            countLabel.TrimSize(Width - 32);
            countLabel.Left = 16;
            // The count sits 8 units below the title.
            countLabel.Top = collectionLabel.Bottom + 8;
        }
        
        protected override void LayoutBackground()
        {
            baseCollectionBackground.Width = Width;
            // Leaves a 12-unit strip at the bottom uncovered; for example, a 200-high tile gets a
            // 188-high background.
            baseCollectionBackground.Height = Height - 12;
            baseCollectionBackground.Position = Vector2.zero;
            collectionBackgroundImage.Width = Width;
            collectionBackgroundImage.Height = Height - 12;
            collectionBackgroundImage.Position = Vector2.zero;
        }
        
        private void InitTextures()
        {
            // Loads the default texture only once for all instances.
            if (workoutCollectionDefaultBackgroundTexture is null)
            {
                workoutCollectionDefaultBackgroundTexture = Resources.Load<Texture2D>(DefaultBackgroundImagePath);
            }
        }
    }
}

/*
 * Maps tile size types to style class names and pixel sizes, and defines the Tile base class that
 * every tile builds on. The Tile constructor finds the background, the optional caption and the
 * tag and attribute lists in the cloned template. It keeps the tag and attribute templates,
 * empties the lists, translates static texts and routes root clicks to Click. Subclasses then set
 * Analytics and ClickAction in their Set methods and add tags or attributes through the protected
 * helpers. When tile analytics are enabled, a scheduled check runs every 200 ms and sends a single
 * view event once the tile is on screen.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;
using Attribute = Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts.Attribute;
using Rect = UnityEngine.Rect;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public static class TileSizeTypeExtensions
    {
        /// <summary>
        /// Any enum value not listed here throws ArgumentOutOfRangeException, and so do GetWidth
        /// and GetHeight.
        /// </summary>
        public static string GetClassName(this Backend.ContentProvider.Container.TileSizeType sizeType)
        {
            return sizeType switch
            {
                Backend.ContentProvider.Container.TileSizeType.Tiny => "tile--tiny",
                Backend.ContentProvider.Container.TileSizeType.Small => "tile--small",
                Backend.ContentProvider.Container.TileSizeType.Medium => "tile--medium",
                Backend.ContentProvider.Container.TileSizeType.Large => "tile--large",
                Backend.ContentProvider.Container.TileSizeType.Huge => "tile--huge",
                _ => throw new ArgumentOutOfRangeException(nameof(sizeType), sizeType, null)
            };
        }

        /// <summary>
        /// Small and Medium share a width of 264 and differ only in height. Tiny is a wide, short
        /// strip of 552 by 120.
        /// </summary>
        public static float GetWidth(this Backend.ContentProvider.Container.TileSizeType sizeType)
        {
            return sizeType switch
            {
                Backend.ContentProvider.Container.TileSizeType.Tiny => 552f,
                Backend.ContentProvider.Container.TileSizeType.Small => 264f,
                Backend.ContentProvider.Container.TileSizeType.Medium => 264f,
                Backend.ContentProvider.Container.TileSizeType.Large => 408f,
                Backend.ContentProvider.Container.TileSizeType.Huge => 840f,
                _ => throw new ArgumentOutOfRangeException(nameof(sizeType), sizeType, null)
            };
        }

        public static float GetHeight(this Backend.ContentProvider.Container.TileSizeType sizeType)
        {
            return sizeType switch
            {
                Backend.ContentProvider.Container.TileSizeType.Tiny => 120f,
                Backend.ContentProvider.Container.TileSizeType.Small => 264f,
                Backend.ContentProvider.Container.TileSizeType.Medium => 348f,
                Backend.ContentProvider.Container.TileSizeType.Large => 556f,
                Backend.ContentProvider.Container.TileSizeType.Huge => 480f,
                _ => throw new ArgumentOutOfRangeException(nameof(sizeType), sizeType, null)
            };
        }

        /// <summary>
        /// For example, Huge gives (840, 480).
        /// </summary>
        public static Vector2 GetSize(this Backend.ContentProvider.Container.TileSizeType sizeType)
        {
            return new Vector2(sizeType.GetWidth(), sizeType.GetHeight());
        }
    }

    public class Tile : UitkTemplateScript
    {
        protected readonly VisualElement attributes;

        private readonly VisualTreeAsset attributeAsset;
        protected readonly VisualElement background;

        protected readonly Label captionTag;

        private Action clickAction;
        private IUiAnalyticsManager analyticsManager = null;

        /// <summary>
        /// Limits each setup to one view event; SetUpViewAnalyticsCheck resets it.
        /// </summary>
        private bool viewAnalyticsSent = false;
        /// <summary>
        /// The handle is kept so that a new setup can pause the earlier schedule before starting
        /// another.
        /// </summary>
        private IVisualElementScheduledItem viewAnalyticsCheck;

        protected readonly VisualElement tags;

        private readonly VisualTreeAsset tagAsset;

        /// <summary>
        /// Whether analytics ViewEvents are sent for this tile.
        /// Global switch for all these tiles is UitkTileAssets.TileAnalyticsEnabled
        /// </summary>
        public ITileAnalyticsData Analytics { get; protected set; }

        public Action ClickAction
        {
            get => clickAction;
            // A non-null action adds the pointer-cursor class and null removes it, so the cursor
            // always matches whether Click will do anything.
            set
            {
                clickAction = value;
                Root.EnableInClassList("custom-cursor--pointer", value != null);
            }
        }

        public Tile(VisualElement root) : base(root)
        {
            // The check starts before any subclass sets Analytics. It simply returns while
            // Analytics is null, so Set can fill it in later.
            if (UitkTileAssets.TileAnalyticsEnabled)
            {
                SetUpViewAnalyticsCheck();
            }

            root.AddToClassList("tile-instance");

            background = root.AssertQ("TileBackground");
            captionTag = root.Q<Label>("CaptionTag");

            tags = root.Q("TagList");
            // TagList and AttributeList are optional. If either is missing, its field stays null,
            // so AddTag and AddAttribute must only be used with templates that contain the list.
            // Once AttributeList exists, it must contain an Attribute element.
            tagAsset = tags?.Q("Tag")?.GetTemplate();
            // The sample child is removed only after its template has been captured.
            tags?.Clear();
            attributes = root.Q("AttributeList");
            attributeAsset = attributes?.AssertQ("Attribute")?.GetTemplate();
            attributes?.Clear();

            // This lets code that holds only the VisualElement get back to its Tile.
            Root.userData = this;

            // Lazy lists build tiles after their screen's translation pass, so a tile translates
            // its own static texts (binding-path labels and buttons).
            AutomaticTranslation();

            Root.Clicked(Click);
        }

        /// <summary>
        /// Layout used in grids: 24 px gaps to the right and below, no shrinking, and the root is
        /// both pickable and focusable.
        /// </summary>
        public virtual void SetGridMargins()
        {
            Root.style.marginRight = 24;
            Root.style.marginBottom = 24;
            Root.style.flexShrink = 0;
            Root.pickingMode = PickingMode.Position;
            Root.focusable = true;
        }
        
        public virtual void SetForContainerPlacement()
        {
            Root.focusable = false;
            Root.style.flexShrink = 0;
        }
        
        public virtual void SetCollectionEditMode(bool on)
        {
            
        }
        public void Click()
        {
            // Click analytics are sent only when there is an action to run, and they are sent
            // before it runs.
            if (ClickAction == null) return;

            Root.FireAnalytics(Analytics);
            ClickAction();
        }

        protected void AddAttribute(string value, string iconPath, Color? labelColor = null, Color? iconColor = null)
        {
            attributes.Add(new Attribute(attributeAsset.CloneTree(), value, iconPath, labelColor, iconColor).Root);
        }

        protected void AddTag(string text = null, Color? backgroundColor = null, Color? textColor = null,
            string iconPath = null, Color? iconColor = null)
        {
            tags.Add(new Tag(tagAsset.CloneTree(), text, backgroundColor, textColor, iconPath, iconColor).Root);
        }
        
        protected void SetCaptionTag(string text)
        {
            this.captionTag?.SetTextOrHide(text);
        }

        /// <summary>
        /// This is public, so the check can be restarted. It reuses the analytics manager, clears
        /// the sent flag and pauses any earlier schedule. The random 0–200 ms start spreads out the
        /// checks of many tiles created at the same moment.
        /// </summary>
        public void SetUpViewAnalyticsCheck()
        {
            if (analyticsManager == null)
            {
                analyticsManager = IoC.Get<IUiAnalyticsManager>();
            }
            viewAnalyticsSent = false;
            viewAnalyticsCheck?.Pause();
            viewAnalyticsCheck = Root.schedule.Execute(() =>
            {
                CheckAndSendViewAnalytics();
            }).Every(200).StartingIn(UnityEngine.Random.Range(0, 200));
        }

        private void CheckAndSendViewAnalytics()
        {
            if (viewAnalyticsSent)
            {
                viewAnalyticsCheck.Pause();
                return;
            }

            if (Analytics == null)
            {
                return;
            }

            // The tile is skipped while it is detached from a panel or not yet laid out, because
            // its world bounds are not meaningful yet.
            if (Root.panel == null || !Root.IsLayouted())
            {
                return;
            }

            Rect visibleArea = Root.panel.visualTree.worldBound;
            Rect myArea = Root.worldBound;

            // Any overlap with the panel's root bounds counts as visible. For example, a tile
            // spanning x from −100 to 50 is partly on screen and is reported.
            if (myArea.xMax < 0 || // Is to the left of the screen
                myArea.xMin > visibleArea.width ||  // Is to the right of the screen
                myArea.yMax < 0 ||  // Is to the top of the screen
                myArea.yMin > visibleArea.height)  // Is to the bottom of the screen
            {
                return;
            }
            analyticsManager.FireViewAnalytics(Root, Analytics);
            // Setting the flag makes the next tick pause the schedule.
            viewAnalyticsSent = true;
        }
    }
}

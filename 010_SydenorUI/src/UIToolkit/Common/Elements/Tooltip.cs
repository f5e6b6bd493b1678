/*
 * Shows a content box with a pointer caret above or below a target element, placed in panel
 * coordinates from the target's world bounds. The tooltip itself is a zero-size absolute anchor at
 * the target's horizontal center and at its top or bottom edge. The box and caret hang off that
 * anchor, and elements added to the tooltip go into the box. Once the tooltip is attached, a tick
 * on every scheduler pass repositions it only when the target bounds or the box layout changed
 * since the last placement. Changes of target, side or content, and target geometry events, force
 * a placement.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements
{
    [UxmlElement( "Tooltip" )]
    public partial class Tooltip : VisualElement
    {
        public const string UssClassName = "tooltip";
        public const string BoxClassName = "tooltip--box";
        public const string CaretClassName = "tooltip--caret";
        private const string CaretIconPath = "Images/Design3/tooltip-caret";

        private const float CaretThickness = 16;
        private const float CaretLength = 40;
        private const float Insets = 24;

        private readonly VisualElement box;
        private readonly VisualElement caret;

        private VisualElement target;
        private PositionType positioning;

        /// <summary>
        /// Because Add on the tooltip lands in the box, the constructor uses hierarchy.Add to place
        /// the box and caret as direct children.
        /// </summary>
        public override VisualElement contentContainer => box;

        public event Action<VisualElement> OnTargetChanged;

        /// <summary>
        /// Snapshots from the last placement, which NeedsUpdate compares against.
        /// </summary>
        private Rect lastTargetWorldBound = Rect.zero;
        private Rect lastBoxDimensions = Rect.zero;

        #region constructors

        public Tooltip()
        {
            pickingMode = PickingMode.Ignore;
            usageHints |= UsageHints.DynamicTransform;
            usageHints |= UsageHints.GroupTransform;

            AddToClassList( UssClassName );

            RegisterCallback( new EventCallback<AttachToPanelEvent>( _ => OnAttachToPanel() ) );

            style.position = Position.Absolute;
            style.width = style.height = 0;

            box = new VisualElement { name = "ToolTipBox" };
            box.AddToClassList( BoxClassName );
            box.AddToClassList( "background-inset" );
            box.style.position = Position.Absolute;
            box.style.alignSelf = Align.Center;
            box.style.paddingLeft = box.style.paddingRight = box.style.paddingTop = box.style.paddingBottom = Insets;
            hierarchy.Add( box );

            caret = new VisualElement { name = "ToolTipCaret" };
            caret.AddToClassList( CaretClassName );
            caret.style.position = Position.Absolute;
            caret.style.alignSelf = Align.Center;
            caret.style.width = CaretLength;
            // The caret is 18 px tall while the box edge sits 15 px from the anchor, so the two
            // overlap by 3 px.
            caret.style.height = CaretThickness + 2;
            caret.style.backgroundImage = Resources.Load<Texture2D>( CaretIconPath );
            hierarchy.Add( caret );

            // Hidden until SetPositionToTarget finds a target, with both the target and the
            // tooltip on a panel.
            this.SetDisplay( false );
        }

        #endregion

        #region public properties

        public VisualElement Target
        {
            get => target;
            set
            {
                // Setting the same target does nothing. Otherwise the geometry listener moves from
                // the old target to the new one, so moves and resizes of the target force a
                // placement. Null is allowed and hides the tooltip in the forced update.
                if ( Equals( target, value ) )
                    return;

                target?.UnregisterCallback<GeometryChangedEvent>( TargetGeometryCallback );

                target = value;
                target?.RegisterCallback<GeometryChangedEvent>( TargetGeometryCallback );
                OnTargetChanged?.Invoke( target );
                Update( true );
            }
        }

        public PositionType PreferredPosition
        {
            get => positioning;
            set
            {
                if ( positioning == value )
                    return;

                positioning = value;
                Update( true );
            }
        }

        #endregion


        public void SetContent( params VisualElement[] elements )
        {
            box.Clear();
            elements?.ForEach( box.Add );

            Update( true );
        }

        #region event handling

        private void OnAttachToPanel()
        {
            // Every(0) runs on each scheduler pass; the change check in Update skips placement on
            // passes where nothing moved.
            schedule.Execute( () => Update() ).Every( 0 );
        }

        private void Update( bool force = false )
        {
            if ( !force && !NeedsUpdate() )
                return;

            UpdatePosition();

            // A null target is stored as Rect.zero; NeedsUpdate returns false for a null target
            // before comparing.
            lastTargetWorldBound = target?.worldBound ?? Rect.zero;
            lastBoxDimensions = box.layout;
        }

        private bool NeedsUpdate()
        {
            if ( target == null )
                return false;

            if ( !target.worldBound.IsApproximately( lastTargetWorldBound ) )
                return true;

            if ( !lastBoxDimensions.IsApproximately( box.layout ) )
                return true;

            return false;
        }

        private void UpdatePosition()
        {
            var position = SetPositionToTarget();
            // Visibility follows whether placement succeeded, so a target outside the panel or an
            // unmeasured box leaves the tooltip displayed but not visible.
            this.SetVisible( position );
        }

        private void TargetGeometryCallback( GeometryChangedEvent evt )
        {
            Update( true );
        }

        #endregion

        private bool SetPositionToTarget()
        {
            if ( panel == null || target == null || target.panel == null )
            {
                this.SetDisplay( false );
                return false;
            }

            this.SetDisplay( true );

            var targetRect = target.worldBound;
            var hostRect = new Rect( Vector2.zero, panel.visualTree.layout.size );

            var thisRect = box.layout;
            var totalHeight = thisRect.height + CaretThickness;

            // float.IsNormal rejects zero, NaN and infinite sizes, so a box that is not laid out
            // yet is skipped. Once its layout changes, it no longer matches the snapshot, and the
            // next tick places it again.
            if ( !float.IsNormal( thisRect.width ) || !float.IsNormal( thisRect.height ) || !hostRect.Overlaps( targetRect ) )
                return false; // skip updating if the layout has not been calculated yet or if the rects do not overlap

            var position = PreferredPosition;
            // Flips sides when the preferred side lacks room: a target with yMin 50 under a box 80
            // tall needs 96 px above, and 50 - 96 < 0, so it goes to Bottom. Nothing checks that
            // the other side fits.
            if ( position == PositionType.Top && targetRect.yMin - totalHeight < 0 )
                position = PositionType.Bottom;
            else if ( position == PositionType.Bottom && targetRect.yMax + totalHeight > hostRect.height )
                position = PositionType.Top;

            var margin = CaretLength * .5f;
            // Keeps the anchor at least half the 40 px caret from each host edge, e.g. a target
            // centered at x 5 anchors at 20.
            var centerX = Mathf.Clamp( targetRect.center.x, margin, hostRect.width - margin );

            style.left = centerX;
            style.top = Mathf.Clamp( position == PositionType.Top ? targetRect.yMin : targetRect.yMax, 0, hostRect.height );

            if ( position == PositionType.Top )
            {
                caret.style.bottom = 0;
                caret.style.top = StyleKeyword.None;
                caret.style.rotate = new Rotate( 0 );

                box.style.bottom = CaretThickness - 1;
                box.style.top = StyleKeyword.None;
            }
            else
            {
                caret.style.top = 0;
                caret.style.bottom = StyleKeyword.None;
                // Rotated 180 degrees so the caret points the other way when the box hangs below
                // the target.
                caret.style.rotate = new Rotate( 180 );

                box.style.top = CaretThickness - 1;
                box.style.bottom = StyleKeyword.None;
            }

            // The box starts centered on the anchor and is clamped so its edges stay inside the
            // host. With a 1000 px host, a 300 px box and centerX 900, left -150 is clamped to
            // rightLimit -200, placing the box from 700 to 1000.
            var left = -thisRect.width / 2;
            var leftLimit = -centerX;
            var rightLimit = -(thisRect.width - (hostRect.width - centerX));

            box.style.left = Mathf.Clamp( left, leftLimit, rightLimit );

            return true;
        }

        public enum PositionType
        {
            Top,
            Bottom
        }
    }
}

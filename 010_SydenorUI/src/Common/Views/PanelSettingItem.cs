/*
 * Builds setting rows for a panel. An abstract base places a muted title at the left and a bold
 * value label, both centred vertically. The switch row adds a toggle near the right edge and puts
 * the value just to its left. Setting Title or Value flags a relayout, so the label sizes are
 * measured again. Through the filter-section interface, the switch row joins controller navigation
 * as a single node built from its toggle.
 */
using System.Diagnostics.CodeAnalysis;
using static Sydenor.UI.Common.Consts.Colors;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Search.FilterPanel;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Views
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public abstract class PanelSettingsItem : UIRect
    {
        protected UILabel titleLabel;
        protected UILabel valueLabel;

        public string Title
        {
            get => titleLabel.Text;
            set
            {
                titleLabel.Text = value;
                NeedsLayoutChildren = true;
            }
        }

        public string Value
        {
            set
            {
                valueLabel.Text = value;
                NeedsLayoutChildren = true;
            }
            get => valueLabel.Text;
        }

        protected override void Initialize()
        {
            base.Initialize();

            LayoutChildrenMode = LayoutChildrenModeType.RelativeToContent;
            Height = 72;
            
            titleLabel = LabelFactory.Design3.Create(transform, nameof(titleLabel), LabelStyles.Text24,
                Design3.Text.Muted);
            
            valueLabel = LabelFactory.Design3.Create(transform, nameof(valueLabel), LabelStyles.Text40ExtraBold,
                Design3.Text.Default);
            // The value is right-aligned because subclasses position it by its right edge.
            valueLabel.Alignment = TextAnchor.MiddleRight;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            titleLabel.TrimSize();
            titleLabel.Left = 0;
            titleLabel.CenterY = Height * 0.5f;
            
            // Only the vertical position of the value is set here. Its horizontal position is left
            // to subclasses, as PanelSwitchItem does through Right.
            valueLabel.TrimSize();
            valueLabel.CenterY = Height * 0.5f;
        }
    }

    public class PanelSwitchItem : PanelSettingsItem, IFilterSection 
    {
        private UISwitch uiSwitch;

        public Toggle.ToggleEvent OnValueChanged 
        { 
            get => uiSwitch.OnValueChanged; 
            set => uiSwitch.OnValueChanged = value;
        }

        public bool IsOn
        {
            get => uiSwitch.IsOn;
            set
            {
                // The switch is written only when the value really changes. Repeated sets with the
                // same value leave it untouched.
                if (uiSwitch.IsOn == value) return;
                uiSwitch.IsOn = value;
            }
        }
        

        protected override void Initialize()
        {
            base.Initialize();

            uiSwitch = ToggleFactory.Design3.Create(transform, "uiSwitch", SwitchStyles.Large);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            // The switch sits 20 px in from the right edge. The value ends 40 + 20 = 60 px to the
            // left of the switch.
            uiSwitch.Right = Width - 20;
            uiSwitch.CenterY = Height * 0.5f;
            valueLabel.Right = uiSwitch.Left - 40 - 20;
        }
        
        /// <summary>
        /// Neighbouring sections see the whole row as the one switch node, placed in every side of
        /// the returned box.
        /// </summary>
        public Node.NavBox GetBorderNodes(UINavigation navigation)
        {
            var switchNode = navigation.Add(uiSwitch.ToggleComponent);
            
            return new Node.NavBox(switchNode);
        }
        
        public void Navigation(UINavigation navigation, Node.NavBox neighbours,
            RectTransform panel, bool last)
        {
            // The switch node is linked to the four neighbours that the caller passes in. The
            // panel and last arguments are not read here.
            var switchNode = navigation.Add(uiSwitch.ToggleComponent);
            switchNode.Left(neighbours.Left).Right(neighbours.Right).Up(neighbours.Top).Down(neighbours.Bottom);
        }

        public System.Action NeedsNavigationUpdate { get; set; }
    }
}

/*
 * A filter panel row with a switch and a text label to its right, vertically centred on the
 * switch. Changes to the switch are forwarded as parameterless OnValueChanged calls. The switch's
 * toggle component is the only navigation node this row registers, and it is linked up and down to
 * the neighbouring sections.
 */
#nullable enable
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using static Sydenor.UI.Common.Navigation.Node;
using Sydenor.UI.Common.Search.FilterPanel;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;

namespace Sydenor.UI.Workout.Search.FilterPanel
{

public class FilterPanelToggleSectionView : UIRect, IFilterSection
{
    private UISwitch toggle;
    public bool IsOn
    {
        get => toggle.IsOn;
        set => toggle.IsOn = value;
    }
    public System.Action OnValueChanged;
    
    private UILabel label;

    public void SetText(string text)
    {
        label.Text = text;
        label.TrimWidth();
    }
    
    protected override void Initialize()
    {
        base.Initialize();
        
        toggle = ToggleFactory.Design3.Create(transform, nameof(toggle), SwitchStyles.Large);
        // The switch's new bool is discarded, so listeners must read IsOn to get the current
        // state.
        toggle.OnValueChanged.AddListener((_) => OnValueChanged?.Invoke());

        label = LabelFactory.Design3.Create(transform, nameof(label), LabelStyles.Text24Bold, Colors.Design3.Text.Muted);

        // The row height follows the switch, and the label is centred on the switch in
        // LayoutChildren.
        Height = toggle.Height;
    }

    protected override void LayoutChildren()
    {
        base.LayoutChildren();
        
        toggle.Left = 0;
        toggle.Top = 0;

        label.Left = toggle.Right + 16;
        label.CenterY = toggle.CenterY;
    }

    public System.Action? NeedsNavigationUpdate { get; set; }
    
    public NavBox GetBorderNodes(UINavigation navigation) => new(navigation.Add(toggle.ToggleComponent));

    public void Navigation(UINavigation navigation, NavBox neighbours, UnityEngine.RectTransform panel, bool last)
    {
        // The row has a single node, so left and right are not linked and only up and down lead
        // out of it.
        var n = navigation.Add(toggle.ToggleComponent);
        n.Up(neighbours.Top);
        n.Down(neighbours.Bottom);
    }
}

}

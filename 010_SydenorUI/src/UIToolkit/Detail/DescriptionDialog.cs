/*
 * Shows a dialog containing a block of text in a scroll view and lets keyboard or controller input
 * scroll it. The layout comes from the dialog asset registered for this type. The constructor
 * fills the "Text" label, adds mouse-wheel scrolling on desktop, and registers panel callbacks.
 * The scroll handlers are hooked to the shared InputController's Down and Up events only while the
 * dialog is attached to a panel, and are unhooked on detach.
 */
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Common;
using UnityEngine;
using UnityEngine.UIElements;
using Consts = Sydenor.UI.Common.Consts;

namespace Sydenor.UI.UIToolkit.Detail;

using static UitkScreensManager;

public class DescriptionDialog : UitkDialog
{
    public DescriptionDialog(string text)
    {
        Root = Instance.GetDialogAsset<DescriptionDialog>().Instantiate();

        Root.AssertQ<Label>("Text").text = text;
        scrollView = Root.AssertQ<ScrollView>("ScrollView");

        if (Platform.IsDesktop)
        {
            scrollView.AddManipulator(new MouseScrollManipulator());
        }

        // The handlers are removed on detach so the shared InputController does not keep calling
        // into a dialog that is no longer shown.
        Root.RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanel, TrickleDown.NoTrickleDown);
        Root.RegisterCallback<AttachToPanelEvent>(OnAttachToPanel, TrickleDown.NoTrickleDown);
    }

    public override VisualElement Root { get; }

    public override PlacementStyle Style => new()
    {
        OverlayColor = Consts.Colors.Design3.Background.OverlayDialog,
        VerticalPadding = 0f,
    };

    /// <summary>
    /// Escape simply closes the dialog; there is no other state to tear down.
    /// </summary>
    public override void OnEscape()
    {
        Close();
    }

    /// <summary>
    /// Offset in scroll-view units applied for each Down or Up input.
    /// </summary>
    private const float NavigationScrollStep = 150;
    private readonly ScrollView scrollView;

    private void ScrollDown()
    {
        // Keeps the horizontal offset and adds one step to the vertical one, for example from 300
        // to 450.
        scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, scrollView.scrollOffset.y + NavigationScrollStep);
    }

    private void ScrollUp()
    {
        scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, scrollView.scrollOffset.y - NavigationScrollStep);
    }

    private void OnDetachFromPanel(DetachFromPanelEvent a)
    {
        var ic = InputController.Instance;
        ic.Down -= ScrollDown;
        ic.Up -= ScrollUp;
    }

    private void OnAttachToPanel(AttachToPanelEvent a)
    {
        var ic = InputController.Instance;
        ic.Down += ScrollDown;
        ic.Up += ScrollUp;
    }
}

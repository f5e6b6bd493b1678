/*
 * Shows a wide promotional dialog offering an FTP test, with a picture above the title and
 * message. SetPreferredSize grows the base height to fit the image scaled to the content width.
 * LayoutChildren then pushes the text and buttons below the image by moving the top inset. Proceed
 * hides the dialog and redirects to the ftp-test workout collection. Skip hides it and runs the
 * callback stored by SetSkipAction.
 */
using System;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using PeldaRia.UI.Dialogs;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.Workout.Dialogs.FtpTestPromo
{

public class FtpTestPromoDialog : Design3Dialog
{
    public const int FreshFtpTestNeededLimit = 30;
    
    private const string ImagePath = "Images/Design3/MainScreen/Workout/ftp-promo-dialog";
    
    private Action skipAction;
    private UIRawImage image;
    
    public override Color? CustomOverlayColor => Colors.Design3.Background.OverlayDialog;
    
    protected override void Initialize()
    {
        base.Initialize();
        
        DefaultWidth = 960;
        BackgroundColor = Colors.Clear;
        
        SetTitle(I18n.Get("WorkoutFtpTestPromoDialogTitle"));
        SetMessage(I18n.Get("WorkoutFtpTestPromoDialogMessage"));

        AddButton(I18n.Get("WorkoutFtpTestPromoDialogButtonAction"), DialogActionStyle.Default, ProceedButtonAction);
        ButtonFactory.Design3.Style(
            AddButton(I18n.Get("WorkoutFtpTestPromoDialogButtonSkip"), DialogActionStyle.Cancel, SkipButtonAction),
            ButtonStyles.Tertiary.XLarge);

        image = UIRect.Create<UIRawImage>(transform, nameof(image));
        image.Texture = Resources.Load<Texture>(ImagePath);
        image.Top = Insets.top;
    }
    
    public override void SetPreferredSize()
    {
        base.SetPreferredSize();

        var maxWidth = Width - Insets.leftRight;
        image.SetWidthPreserveAspect(maxWidth);

        // The fixed 40 and 48 add spacing, and 48 is the same gap LayoutChildren leaves between
        // the image bottom and the text.
        Height += image.Height + 40 + 48;
    }

    protected override void LayoutChildren()
    {
        image.CenterX = Width * 0.5f;
        // The top inset is recomputed from the image bottom on every layout, so the base layout
        // places the title, message and buttons below the picture.
        Insets = new Insets(Insets.left, image.Bottom + 48, Insets.right, Insets.bottom);
        base.LayoutChildren();
    }
    
    public void SetSkipAction(Action skip)
    {
        skipAction = skip;
    }
    
    private void ProceedButtonAction()
    {
        this.HideDialog();
        AddressRedirectionDeeplinkResolver
            .GoToCollectionDetail("ftp-test", "Workout")
            .AsyncCall();
    }

    private void SkipButtonAction()
    {
        this.HideDialog();
        // If no skip action was set, Skip only hides the dialog.
        skipAction?.Invoke();
    }
}

}

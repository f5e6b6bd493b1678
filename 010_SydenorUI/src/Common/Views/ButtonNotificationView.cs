/*
 * Draws a round red badge that shows a count for a button. A fixed square holds a circular
 * background with a label centred in it, and the badge stays hidden until a positive count
 * arrives. SetNotificationCount shows or hides the badge, sets the text and flags a relayout.
 * LayoutChildren then sizes the circle and centres the label in it.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using UnityEngine;
using Colors = Sydenor.UI.Common.Consts.Colors;

namespace Sydenor.UI.Common.Views
{
public class ButtonNotificationView : UIRect
{
    private const int MaxNotificationsCount    = 99;
    private const int NotificationViewSize     = 48;
    private const int NotificationBackgroundSize = 32;
    
    private UIView  notificationBackground;
    private UILabel notificationLabel;
 
    protected override void Initialize()
    {
        base.Initialize();

        Size = new Vector2(NotificationViewSize, NotificationViewSize);

        notificationBackground = Create<UIView>(transform);
        notificationBackground.name = "notificationBackground";
        notificationBackground.Size = new Vector2(NotificationBackgroundSize, NotificationBackgroundSize);
        // A radius of half the side turns the square into a circle: 32 / 2 = 16.
        notificationBackground.SetCornerRadius(NotificationBackgroundSize / 2);
        notificationBackground.BackgroundColor = Colors.Design3.NonContextual.CrimsonRed.Default;

        notificationLabel = LabelFactory.Design3.Create(notificationBackground.transform, nameof(notificationLabel),
            LabelStyles.Text20ExtraBold, Colors.Design3.Text.Default);
        
        // The badge starts hidden, so nothing is drawn until SetNotificationCount gets a count
        // above zero.
        notificationBackground.Active = false;
    }

    public void SetNotificationCount(int notificationCount = 0)
    {
        // A zero or negative count, including the default argument, hides the badge and leaves the
        // old label text in place.
        if (notificationCount <= 0)
        {
            notificationBackground.Active = false;
            return;
        }
        
        notificationBackground.Active = true;
        // Large counts are capped at 99. For example, 150 is shown as "99", with no extra mark.
        notificationCount = Mathf.Clamp(notificationCount, 1, MaxNotificationsCount);
        notificationLabel.Text = notificationCount.ToString();
        // A new text can change the label width, so LayoutChildren must trim it and centre it
        // again.
        NeedsLayoutChildren = true;
    }

    protected override void LayoutChildren()
    {
        base.LayoutChildren();

        notificationBackground.Size = new Vector2(NotificationBackgroundSize, NotificationBackgroundSize);
        notificationBackground.Center = Size / 2;
        notificationLabel.TrimSize();
        notificationLabel.Center = notificationBackground.Size / 2;
    }
}
}

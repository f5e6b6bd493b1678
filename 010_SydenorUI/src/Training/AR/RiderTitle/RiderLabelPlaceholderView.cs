namespace Sydenor.UI.Training.AR.RiderTitle
{
    /// <summary>
    /// View for placing labels when removing actual labels.
    /// </summary>
    public class RiderLabelPlaceholderView : RiderLabelBase
    {
    }
}

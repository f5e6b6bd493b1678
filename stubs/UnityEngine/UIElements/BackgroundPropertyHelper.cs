// Stand-in for UnityEngine.UIElements.BackgroundPropertyHelper (the engine's UI Toolkit): the background size that matches an
// image scale mode.
namespace UnityEngine.UIElements
{
    public static class BackgroundPropertyHelper
    {
        public static BackgroundSize ConvertScaleModeToBackgroundSize(ScaleMode scaleMode = ScaleMode.StretchToFill) => scaleMode switch
        {
            ScaleMode.ScaleAndCrop => new BackgroundSize(BackgroundSizeType.Cover),
            ScaleMode.ScaleToFit => new BackgroundSize(BackgroundSizeType.Contain),
            _ => new BackgroundSize(Length.Percent(100f), Length.Percent(100f))
        };
    }
}

// Stand-in for UnityEngine.UIElements.BackgroundPropertyHelper (the engine's UI Toolkit): the background
// size that gives an image's scale mode: stretched to the box, covering it, or contained in it.
namespace UnityEngine.UIElements
{
    public static class BackgroundPropertyHelper
    {
        public static BackgroundSize ConvertScaleModeToBackgroundSize(ScaleMode scaleMode = ScaleMode.StretchToFill)
        {
            return scaleMode switch
            {
                ScaleMode.ScaleAndCrop => new BackgroundSize(BackgroundSizeType.Cover),
                ScaleMode.ScaleToFit => new BackgroundSize(BackgroundSizeType.Contain),
                _ => new BackgroundSize(Length.Percent(100), Length.Percent(100))
            };
        }
    }
}

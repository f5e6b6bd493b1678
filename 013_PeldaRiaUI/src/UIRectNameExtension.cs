namespace PeldaRia.UI
{
    public static class UIRectNameExtension
    {
        /// <summary>
        /// Names the rect's object and hands the rect back, so a created view can be named inline.
        /// </summary>
        public static T Name<T>(this T rect, string name) where T : UIRect
        {
            rect.name = name;
            return rect;
        }
    }
}

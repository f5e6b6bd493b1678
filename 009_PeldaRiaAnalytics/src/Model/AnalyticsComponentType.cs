namespace PeldaRia.Analytics.Model;

/// <summary>
/// The kind of UI part a screen view or interaction is about.
/// </summary>
public enum AnalyticsComponentType
{
    Unknown,
    Screen,
    View,
    Rect,
    Tile,
    Element,
    ScreenSection,
    UIElement
}

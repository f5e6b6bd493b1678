namespace PeldaRia.Analytics.Model;

/// <summary>
/// The kind of app the events come from.
/// </summary>
public enum AnalyticAppType
{
    Unknown,
    Ios,
    Tvos,
    Osx,
    Android,
    Desktop
}

namespace Sydenor.Backend.ContentProvider
{
  /// <summary>
  /// Sorts screen types into the legacy set and all others.
  /// </summary>
  public static class ScreenTypeHelper
  {
    /// <summary>
    /// Only the seven listed screen types count as legacy; any other value, including new ones,
    /// returns false.
    /// </summary>
    public static bool IsLegacyScreen(this ScreenType thiz)
    {
      switch (thiz)
      {
        case ScreenType.UserProfile:
        case ScreenType.Login:
        case ScreenType.PairedDevices:
        case ScreenType.Career:
        case ScreenType.Garage:
        case ScreenType.Achievements:
        case ScreenType.AvatarPresets:
          return true;
        default:
          return false;
      }
    }
  }
}

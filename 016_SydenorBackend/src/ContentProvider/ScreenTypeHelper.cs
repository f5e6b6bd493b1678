using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Sydenor.Backend.ContentProvider
{
  /// <summary>
  /// Sorts screen types into the legacy set and all others.
  /// </summary>
  public static class ScreenTypeHelper
  {
    // Of each value's names the one declared first.
    private static readonly Dictionary<ScreenType, string> Paths = typeof(ScreenType)
      .GetFields(BindingFlags.Public | BindingFlags.Static)
      .GroupBy(field => (ScreenType)field.GetValue(null))
      .ToDictionary(names => names.Key, names => names.First().Name);

    /// <summary>
    /// An address's path: the first commit's name of the screen, declared first of its value's
    /// names (ToString may give any of them).
    /// </summary>
    public static string ToPath(this ScreenType thiz) => Paths.TryGetValue(thiz, out var path) ? path : thiz.ToString();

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

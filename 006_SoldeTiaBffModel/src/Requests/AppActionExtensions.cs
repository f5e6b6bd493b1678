/*
 * Maps AppAction values to and from the camel-case strings used on the wire: ToWireValue goes one
 * way, TryParseWireValue the other, and both read the same private constants so the two directions
 * stay in step.
 */
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Requests;

/// <summary>
/// Extensions for converting <see cref="AppAction"/> to wire string format.
/// The wire format must match exactly what the C# backend DTO expects.
/// </summary>
public static class AppActionExtensions
{
  /// <summary>
  /// Each constant serves both directions, so changing one changes what is sent and what is
  /// accepted.
  /// </summary>
  private const string TrainerConnectedWireValue = "trainerConnected";
  private const string GarageVisitedWireValue = "garageVisited";
  private const string RidersPortalOpenedWireValue = "ridersPortalOpened";
  private const string AppTourFinishedWireValue = "appTourFinished";
  private const string TutorialFinishedWireValue = "tutorialFinished";

  /// <summary>
  /// Converts AppAction enum value to wire format string expected by backend.
  /// </summary>
  public static string ToWireValue(this AppAction action) =>
    action switch
    {
      AppAction.TrainerConnected => TrainerConnectedWireValue,
      AppAction.GarageVisited => GarageVisitedWireValue,
      AppAction.RidersPortalOpened => RidersPortalOpenedWireValue,
      AppAction.AppTourFinished => AppTourFinishedWireValue,
      AppAction.TutorialFinished => TutorialFinishedWireValue,
      _ => null
    };

  /// <summary>
  /// Checks the five wire values in turn and stops at the first match; matching ignores case, so
  /// "TRAINERCONNECTED" parses as TrainerConnected.
  /// </summary>
  public static bool TryParseWireValue(
    string wireValue,
    out AppAction action)
  {
    if (IsWireValue(wireValue, TrainerConnectedWireValue))
    {
      action = AppAction.TrainerConnected;
      return true;
    }

    if (IsWireValue(wireValue, GarageVisitedWireValue))
    {
      action = AppAction.GarageVisited;
      return true;
    }

    if (IsWireValue(wireValue, RidersPortalOpenedWireValue))
    {
      action = AppAction.RidersPortalOpened;
      return true;
    }

    if (IsWireValue(wireValue, AppTourFinishedWireValue))
    {
      action = AppAction.AppTourFinished;
      return true;
    }

    if (IsWireValue(wireValue, TutorialFinishedWireValue))
    {
      action = AppAction.TutorialFinished;
      return true;
    }

    // No match, including null input, leaves action at its default value and returns false.
    action = default;
    return false;
  }

  private static bool IsWireValue(string candidate, string wireValue) =>
    string.Equals(candidate, wireValue, System.StringComparison.OrdinalIgnoreCase);
}

/*
 * Reads the Firebase uid and the route id from either activity shape behind IActivityData. Any
 * other type, including null, gives null or 0.
 */
using Sydenor.Backend.Activity.Model.DataContainer;
using Sydenor.Backend.Activity.Model.Upload;

namespace Sydenor.Backend.Activity.Model
{
  public static class ActivityDataAdapter
  {
    public static string GetFirebaseUid(IActivityData activity)
    {
      switch (activity)
      {
        case ActivityData data:
          return data.User.FirebaseUid;
        case ActivityUploadData data:
          return data.User.FirebaseUid;
      }

      return null;
    }

    public static int GetRouteId(IActivityData activity)
    {
      switch (activity)
      {
        case ActivityData data:
          return data.RouteId;
        case ActivityUploadData data:
          // A missing route, a null id or id text that is not a number gives 0.
          return int.TryParse(data.Route?.Id, out var routeId) ? routeId : 0;
      }

      return 0;
    }
  }
}

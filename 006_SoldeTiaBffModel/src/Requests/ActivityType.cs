/*
 * Activity is either Indoor, 0 and the default, or Outdoor, 1.
 */
namespace SoldeTia.Bff.Model.Requests
{
    public enum ActivityType
    {
        Indoor = 0,
        Outdoor = 1
    }
}

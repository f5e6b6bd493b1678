namespace Sydenor.Backend.Activity.Model
{
  /// <summary>
  /// A recorded activity in either upload format; ActivityDataAdapter reads the common fields.
  /// </summary>
  public interface IActivityData
  {
  }
}

namespace Sydenor.Backend.ContentProvider
{
  /// <summary>
  /// This address leads to a screen where is a search bar + results for query or instructions for user to use search
  /// </summary>
  public class SearchRoutesScreenAddress : BaseScreenAddress
  {
    /// <summary>
    /// Shared parameterless instance; it holds the same empty parameter set as any new instance.
    /// </summary>
    public static readonly SearchRoutesScreenAddress Any = new SearchRoutesScreenAddress();

    public SearchRoutesScreenAddress() : base(ScreenType.SearchRoutesScreen, AddressParameters.Builder().Build())
    {
    }
  }
}

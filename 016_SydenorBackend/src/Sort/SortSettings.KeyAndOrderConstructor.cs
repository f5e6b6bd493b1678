namespace Sydenor.Backend.Sort
{
    public readonly partial struct SortSettings
    {
    	/// <summary>
    	/// Takes the key and order as given; a null key leaves the settings not defined.
    	/// </summary>
    	public SortSettings(SortSettingsOptions options, string sortKey, SortOrder sortOrder)
    	{
    		Options = options;
    		SortKey = sortKey;
    		SortOrder = sortOrder;
    	}
    }
}

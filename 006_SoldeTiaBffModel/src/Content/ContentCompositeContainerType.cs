namespace SoldeTia.Bff.Model.Content
{
	/// <summary>
	/// How a content composite is laid out; the numbers are serialized.
	/// </summary>
	public enum ContentCompositeContainerType
	{
		Page = 0,
		Swimlane = 1,
		Grid = 2,
		CollectionDetail = 3,
		SwimlaneDetail = 4,

		// Other names of the types above (same values), as the app's code names them.
		SwimLane = Swimlane,
		SwimLaneDetail = SwimlaneDetail,
	}
}

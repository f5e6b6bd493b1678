/*
 * Defines the kinds of AR scene object and rider model part categories, numbered from one.
 */
namespace PeldaRia.AR
{
	public enum ARObjectType
	{
		Sign,
		Box,
		Sphere,
		SplitGate,
		FinishGate,
		Bariccade,
		Custom
	}

	public enum ARModelCategory
	{
		Body  = 1, // matches PeldaRia.AssetBundles.ModelStringProvider's modelCatg
		/// <summary>
		/// Later members count up implicitly: Helm is 2, Bike is 5.
		/// </summary>
		Helm,
		Glasses,
		Boots,
		Bike
	}
}

/*
 * Content container data type with no members of its own.
 */
using SoldeTia.Bff.Model.Content;

namespace Sydenor.Backend.ContentProvider.Container
{
	public class AddressNotBffSupportedContainer: IContentContainerContractData
	{
		public AddressNotBffSupportedContainer()
		{
		}
	}
}

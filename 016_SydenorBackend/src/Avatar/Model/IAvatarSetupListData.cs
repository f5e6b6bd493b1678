/*
 * List entry for an avatar setup: display texts, ownership, optional price and available colours.
 */
namespace Sydenor.Backend.Avatar.Model
{
    public interface IAvatarSetupListData
    {
	    string Id { get; set; }
	    string IconUrl { get; set; }
	    string Title { get; set; }
	    string Description { get; set; }
	    bool Owned { get; set; }
	    int? Price { get; set; }
	    AvatarColorsData AvailableColors { get; set; }
    }
}

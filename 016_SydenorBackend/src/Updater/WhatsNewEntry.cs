/*
 * Copies one remote what's-new record into an entry whose properties can only be set here,
 * wrapping its call to action in a RemoteAppAction.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Sys;

namespace Sydenor.Backend.Updater
{
    public class WhatsNewEntry
    {
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string ImageUrl { get; private set; }
        public RemoteAppAction Cta { get; private set; }

        public WhatsNewEntry(WhatsNewContractData whatsNewData)
        {
            Name = whatsNewData.Name;
            Description = whatsNewData.Description;
            ImageUrl = whatsNewData.ImageUrl;
            // A missing Cta stays null instead of producing an empty action.
            Cta = whatsNewData.Cta != null ? new RemoteAppAction(whatsNewData.Cta) : null;
        }
    }
}

/*
 * Builds a display-ready hint from a backend contract, translating its type into a title and
 * copying the description and image URL unchanged.
 */
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Settings
{
    public class SettingsHintData
    {
        public string Title { get; }
        public string Description { get; }
        public string ImageUrl { get; }

        public SettingsHintData(SettingsHintContractData contractData)
        {
            Title = contractData.Type.ConvertToSettingsType().GetTranslatedTitle();
            Description = contractData.Description;
            ImageUrl = contractData.Url;
        }
    }
}

/*
 * Badge reference: an id, a display title and an image URL.
 */
namespace SoldeTia.Bff.Model.Response
{
    public class BadgeContractData
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Url { get; set; }
    }
}

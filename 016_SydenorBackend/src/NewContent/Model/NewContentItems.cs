/*
 * Generic result holder pairing a content kind with its total count and its items.
 */
namespace Sydenor.Backend.NewContent.Model
{
    public class NewContentItems<T>
    {
        public NewContentType Type { get; set; }
        public int TotalCount { get; set; }
        public T[] Items { get; set; }
    }
}

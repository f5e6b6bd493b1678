namespace Sydenor.Backend.Utils
{
    /// <summary>
    /// Which page of a list a request asks for: skip Offset items, then take at most Limit.
    /// </summary>
    public class RequestPagination
    {
        public int Offset { get; set; }

        public int Limit { get; set; }
    }
}

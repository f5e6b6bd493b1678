namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One page of a list; TotalCount tells how many items all pages hold together.
    /// </summary>
    [Serializable]
    public class PagedListResponse<T>
    {
        public List<T> Data { get; set; }

        public int TotalCount { get; set; }
    }
}

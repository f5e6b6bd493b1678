namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Base of the new-content lists.
    /// </summary>
    [Serializable]
    public class BaseNewContentContractData
    {
        /// <summary>
        /// How many new items there are, which may be more than the list holds.
        /// </summary>
        public int ResultCount { get; set; }
    }

    /// <summary>
    /// Content of one kind added lately.
    /// </summary>
    [Serializable]
    public class NewContentListContractData<T> : BaseNewContentContractData
    {
        public T[] Items { get; set; }
    }
}

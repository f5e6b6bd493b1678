namespace MPCommon.Messages
{
    /// <summary>
    /// Represents reusable message
    /// </summary>
    internal interface IRecyclable
    {
        void Recycle();
    }
}

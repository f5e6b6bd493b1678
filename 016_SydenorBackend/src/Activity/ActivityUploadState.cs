namespace Sydenor.Backend.Activity
{
    /// <summary>
    /// No explicit values, so inserting a member shifts the number of every later one.
    /// </summary>
    public enum ActivityUploadState
    {
        None,
        Uploading,
        Uploaded,
        Success,
        Error,
        Pending
    }
}

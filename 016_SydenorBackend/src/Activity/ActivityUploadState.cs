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
        Pending,
        UploadSkipped,

        // Another name of Error (same value), as the app's code names it.
        Failed = Error,
        Completed = Success,
    }
}

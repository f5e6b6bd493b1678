// Stand-in for NativeShare (the mobile share-sheet plug-in): there is no share sheet here, so Share
// reports at once that nothing was shared.
using System.Collections.Generic;

public class NativeShare
{
    public enum ShareResult
    {
        Shared,
        NotShared
    }

    public delegate void ShareResultCallback(ShareResult result, string shareTarget);

    private readonly List<string> files = new List<string>();
    private ShareResultCallback callback;

    public NativeShare AddFile(string filePath)
    {
        if (!string.IsNullOrEmpty(filePath))
            files.Add(filePath);
        return this;
    }

    public NativeShare SetCallback(ShareResultCallback callback)
    {
        this.callback = callback;
        return this;
    }

    public void Share()
    {
        callback?.Invoke(ShareResult.NotShared, null);
    }
}

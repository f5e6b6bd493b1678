// Stand-in for WclBleNativeProxy (the Windows Bluetooth LE library, a device library): the base of
// an object that owns a native handle; Dispose frees it once, and later use throws.
using System;

public abstract class WclBleNativeProxy : IDisposable
{
    private bool disposed;

    protected abstract void Free();

    protected void CheckDisposed()
    {
        if (disposed)
            throw new ObjectDisposedException(GetType().Name);
    }

    public void Dispose()
    {
        if (disposed)
            return;
        Free();
        disposed = true;
    }
}

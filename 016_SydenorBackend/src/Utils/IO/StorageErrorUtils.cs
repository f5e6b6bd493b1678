using System;
using System.IO;

namespace Sydenor.Backend.Utils.IO
{
    public static class StorageErrorUtils
    {
        // HRESULTs of ERROR_DISK_FULL and ERROR_HANDLE_DISK_FULL (Windows), and ENOSPC as
        // .NET reports it on Unix.
        private const int ErrorDiskFull = unchecked((int)0x80070070);
        private const int ErrorHandleDiskFull = unchecked((int)0x80070027);
        private const int ENOSPC = 28;

        /// <summary>
        /// True when the exception, or one inside it, says the disk is full.
        /// </summary>
        public static bool IsOutOfStorage(Exception exception)
        {
            for (var e = exception; e != null; e = e.InnerException)
            {
                if (e is IOException io &&
                    (io.HResult == ErrorDiskFull || io.HResult == ErrorHandleDiskFull || io.HResult == ENOSPC))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

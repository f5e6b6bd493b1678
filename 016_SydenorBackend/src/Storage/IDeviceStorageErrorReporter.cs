/*
 * Contract that takes a storage exception and answers with a bool, in the Try pattern.
 */
using System;

namespace Sydenor.Backend.Storage
{
    public interface IDeviceStorageErrorReporter
    {
        bool TryReport(Exception exception);
    }
}

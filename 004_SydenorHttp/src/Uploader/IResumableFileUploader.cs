/*
 * File uploader contract that adds Pause and Resume to a disposable upload.
 */
using System;

namespace Sydenor.Http.Uploader
{
    public interface IResumableFileUploader : IFileUploader, IDisposable
    {
        void Pause();

        void Resume();
    }
}

/*
 * Factory contract for basic and resumable file uploaders. Each takes a Uri or string, a file path
 * and an options object that defaults to null. The resumable variants return a type that adds
 * pause and resume.
 */
using System;
using Sydenor.Http.Uploader.Model;

namespace Sydenor.Http.Uploader
{
    public interface IFileUploaderFactory
    {
        IFileUploader CreateBasicFileUploader(Uri uri, string file, FileUploaderOptions options = null);

        IFileUploader CreateBasicFileUploader(string uri, string file, FileUploaderOptions options = null);

        IResumableFileUploader CreateResumableFileUploader(Uri uri, string file, ResumableFileUploaderOptions options = null);

        IResumableFileUploader CreateResumableFileUploader(string uri, string file, ResumableFileUploaderOptions options = null);
    }
}

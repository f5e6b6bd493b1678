/*
 * Checks upload arguments in the order uri, options, file path, then turns the path into a
 * FileInfo; the first failing check throws.
 */
using System;
using System.IO;
using Sydenor.Http.Uploader.Model;

namespace Sydenor.Http.Uploader;

internal static class UploadArguments
{
    public static FileInfo Validate(Uri uri, string sourceFile, FileUploaderOptions options)
    {
        if (uri == null)
        {
            throw new ArgumentNullException(nameof(uri));
        }

        if (options == null)
        {
            throw new ArgumentNullException(nameof(options));
        }

        // A blank or whitespace-only path also throws ArgumentNullException. File.Exists is false
        // for a directory, so a directory path gives FileNotFoundException.
        if (string.IsNullOrWhiteSpace(sourceFile))
        {
            throw new ArgumentNullException(nameof(sourceFile));
        }

        if (!File.Exists(sourceFile))
        {
            throw new FileNotFoundException($"File '{sourceFile}' not found");
        }

        return new FileInfo(sourceFile);
    }
}

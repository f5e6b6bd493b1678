// Stand-in for the app's servers: the CDN, serving the files of the data folder's Cdn/ as they are
// (app-versions.json, the translation bundles, and what later areas put there) and the routes' AR
// files computed from their tracks, with the ETag, Last-Modified and Range handling that downloads
// use. A missing file is a 404.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.FileProviders;
using Microsoft.Net.Http.Headers;

namespace BackendStandIn.Areas
{
    public static class Cdn
    {
        public static void Map(ServerHost host)
        {
            var files = new PhysicalFileProvider(Path.Combine(host.State.DataFolder, "Cdn"));
            var contentTypes = new FileExtensionContentTypeProvider();
            var started = DateTimeOffset.UtcNow;
            host.Routes("CdnUrl").MapMethods("/{**path}", new[] { HttpMethods.Get, HttpMethods.Head }, (HttpContext context, string path) =>
            {
                if (host.State.ArFiles.TryGetValue(path ?? "", out var arFile))
                    return Results.File(arFile, "application/gzip", lastModified: started,
                        entityTag: new EntityTagHeaderValue($"\"{started.UtcTicks:x}-{arFile.Length:x}\""), enableRangeProcessing: true);
                var file = files.GetFileInfo(path ?? "");
                if (!file.Exists || file.IsDirectory)
                    return Replies.NotFound(context);
                if (!contentTypes.TryGetContentType(file.Name, out var contentType))
                    contentType = "application/octet-stream";
                var tag = new EntityTagHeaderValue($"\"{file.LastModified.UtcTicks:x}-{file.Length:x}\"");
                return Results.File(file.PhysicalPath, contentType, lastModified: file.LastModified, entityTag: tag, enableRangeProcessing: true);
            });
        }
    }
}

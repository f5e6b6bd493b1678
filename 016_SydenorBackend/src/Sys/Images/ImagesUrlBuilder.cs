/*
 * Static facade over a single ImagorBuilder, created once from the configured images service URL
 * and secret key. Both methods delegate to it and return an image setup or a signed URL for the
 * given source URL.
 */
using Sydenor.Backend.Settings;
using Sydenor.Imagor;

namespace Sydenor.Backend.Sys.Images
{
    public static class ImagesUrlBuilder
    {
        private static readonly ImagorBuilder ImagesBuilder = new ImagorBuilder(AppConfig.Services.ImagesServiceUrl,
            AppConfig.Secret.ImagesServiceSecretKey);

        public static ImagorImageSetup BuildImage(string imageUrl)
        {
            return ImagesBuilder.BuildImage(imageUrl);
        }

        public static string BuildSignedUrl(string imageUrl)
        {
            return ImagesBuilder.BuildSignedUrl(imageUrl);
        }
    }
}

using System;
using System.Security.Cryptography;
using System.Text;

namespace Sydenor.Imagor
{
    /// <summary>
    /// Builds URLs of the image service (an imagor server): the operations and the source image
    /// form a path, which is signed with the service's secret key (HMAC-SHA1, URL-safe Base64) and
    /// put after the service address. Without a key the path is marked "unsafe".
    /// </summary>
    public class ImagorBuilder
    {
        public enum ImageHorizontalAlign
        {
            Left,
            Center,
            Right,
            Middle = Center,
        }

        public enum ImageVerticalAlign
        {
            Up,
            Middle,
            Down,
        }

        private readonly string serverUrl;
        private readonly string secretKey;

        public ImagorBuilder(string serverUrl, string secretKey)
        {
            this.serverUrl = (serverUrl ?? string.Empty).TrimEnd('/');
            this.secretKey = secretKey;
        }

        public ImagorImageSetup BuildImage(string imageUrl)
        {
            return new ImagorImageSetup(this, imageUrl);
        }

        /// <summary>
        /// The image as it is, through the service.
        /// </summary>
        public string BuildSignedUrl(string imageUrl)
        {
            return BuildImage(imageUrl).ToFullUrl();
        }

        internal string Sign(string path)
        {
            if (string.IsNullOrEmpty(secretKey))
            {
                return serverUrl + "/unsafe/" + path;
            }

            using var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(secretKey));
            var hash = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(path)))
                .Replace('+', '-')
                .Replace('/', '_');
            return serverUrl + "/" + hash + "/" + path;
        }
    }
}

/*
 * Fixed full links: the knowledge base, a support mailto address that needs a mail handler rather
 * than a browser, and a fallback loading-screen image.
 */
namespace Sydenor.Backend.Http.UrlProvider
{
    public static class SydenorDirectUrls
    {
        public const string SydenorKnowledgeBase = "https://support.vendor.example";
        public const string SydenorSupportEmail = "mailto:support@vendor.example";
        
        public const string FallbackLoadingScreenImageUrl = "https://cdn.vendor.example/cms/braking_c27d759067/braking_c27d759067.png";
    }
}

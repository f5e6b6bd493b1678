/*
 * Shortened links on one shared host for the terms of use, third-party libraries, the home page,
 * the store pages of the app and the companion app, and knowledge-base articles. Because these are
 * const strings, their values are compiled into callers, so a changed link takes effect only once
 * those callers are rebuilt.
 */
namespace Sydenor.Backend.Http.UrlProvider
{
    public static class SydenorShortenedUrls
    {
        public const string TermsUrl = "https://links.example/terms-of-use";
        public const string ThirdPartyUrl = "https://links.example/third-party-libraries";
        public const string SydenorComUrl = "https://links.example/home-page";
        public const string SydenorPlayUrl = "https://links.example/google-play";
        public const string SydenorAppStoreUrl = "https://links.example/app-store";
        public const string KbGetStarted = "https://links.example/get-started";
        public const string KbVirtualShifting = "https://links.example/virtual-shifting";

        public const string SydenorCompAppUrl = "https://links.example/companion";

        public const string SydenorCompAppAppStoreUrl = "https://links.example/companion-app-store";
        public const string SydenorCompAppPlayUrl = "https://links.example/companion-play-store";
        
        
        //Knowledge base links
        //Anticheat
        public const string AnticheatKbUrl = "https://links.example/kb-anticheat";
        //Time Sync
        public const string TimeSyncKbUrl = "https://links.example/kb-time-sync";
    }
}

/*
 * Holds font size constants and lazily loads TextMeshPro font assets from Resources under Fonts/,
 * caching them by key. It also picks a font from a size and typeface, and replaces TMP's global
 * fallback font list with three Noto Sans assets for Japanese, Korean and Simplified Chinese.
 * Fallback assets that fail to load are skipped with a warning rather than added as null.
 */
using System.Collections.Generic;
using NLog;
using PeldaRia.Logging;
using UnityEngine;
using TMPro;

namespace Sydenor.UI.Common.Consts
{
    public static class Fonts
    {
        private const string FontResourcesPathFormat = "Fonts/{0}";
        private const string WorkSansBlackKey = "WorkSans-Black";
        private const string WorkSansBoldKey = "WorkSans-Bold";
        private const string DriveMonoExtraBoldKey = "DriveMono-Extrabold";
        private const string FallbackFontsPath = "Fonts/Fallback";
        private const string NotoSansJPMedium = "NotoSansJP-Medium SDF";
        private const string NotoSansKRMedium = "NotoSansKR-Medium SDF";
        private const string NotoSansSCMedium = "NotoSansSC-Medium SDF";

        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Failed loads are cached as null as well, so a missing font is not looked up again and
        /// keeps returning null.
        /// </summary>
        private static readonly Dictionary<string, TMP_FontAsset> fontCache = new Dictionary<string, TMP_FontAsset>();

        public const int SuperTinySize   = 9;
        public const int ExtraTinySize   = 10;
        public const int TinySize        = 12;
        public const int SmallSize       = 14;
        public const int RegularSize     = 16;
        public const int LargeSize       = 19;
        public const int XLargeSize      = 25;
        public const int XXLargeSize     = 36;
        public const int HugeSize        = 54;

        public const int ScreenTitleSize   = 36;
        public const int ViewTitleSize     = 25;
        public const int SplitDistanceSize = 28;
        public const int SplitRiderNameSize = 28;
        public const int CurrentPowerSize = 40;
        public const int CurrentValueSize = 18;
        public const int UserViewTitleSize = 28;
        public const int StatisticsMainValueSize = 34;
        public const int StatisticsTitleSize = 24;
        public const int AutoConnectDeviceSize = 24;

        public static TMP_FontAsset WorkSansBold => GetFont(WorkSansBoldKey);
        public static TMP_FontAsset WorkSansBlack => GetFont(WorkSansBlackKey);
        public static TMP_FontAsset DriveMonoExtraBold => GetFont(DriveMonoExtraBoldKey);

        public static void InitFallbackFonts()
        {
            var fallbackFontAssets = TMP_Settings.fallbackFontAssets;

            void AddFallbackFont(string fontAssetName)
            {
                var fontAsset = Resources.Load<TMP_FontAsset>($"{FallbackFontsPath}/{fontAssetName}");
                if (fontAsset != null)
                {
                    fallbackFontAssets.Add(fontAsset);
                }
                else
                {
                    Log.Warn("Fallback font asset {FontAssetName} failed to load", fontAssetName);
                }
            }

            // If TMP_Settings has no fallback list, nothing is created and the call does nothing.
            if (fallbackFontAssets == null) return;

            // Clearing first means repeated calls do not add duplicate fallback entries.
            fallbackFontAssets.Clear();
            AddFallbackFont(NotoSansJPMedium);
            AddFallbackFont(NotoSansKRMedium);
            AddFallbackFont(NotoSansSCMedium);
        }

        /// <summary>
        /// Monospaced ignores the size. Proportional switches weight at LargeSize, so 16 gives
        /// WorkSansBold and 19 gives WorkSansBlack. Any other typeface value returns null.
        /// </summary>
        public static TMP_FontAsset GetFont(int fontSize, FontTypeFace typeFace = FontTypeFace.Proportional)
        {
            if (typeFace == FontTypeFace.Monospaced)
            {
                return DriveMonoExtraBold;
            }

            if (typeFace == FontTypeFace.Proportional)
            {
                if (fontSize < LargeSize)
                {
                    return WorkSansBold;
                }

                return WorkSansBlack;
            }

            return null;
        }


        /// <summary>
        /// This private string overload is the single cache entry point for every font property in
        /// this class.
        /// </summary>
        private static TMP_FontAsset GetFont(string fontName)
        {
            if (fontCache.ContainsKey(fontName))
            {
                return fontCache[fontName];
            }


            // The key becomes the path under Resources, so "Design3/Heading-Pro-Double-Regular"
            // loads from "Fonts/Design3/Heading-Pro-Double-Regular".
            var font = Resources.Load<TMP_FontAsset>(string.Format(FontResourcesPathFormat, fontName));
            fontCache.Add(fontName, font);

            return font;
        }

        /// <summary>
        /// Design3 keys include their subfolder and go through the same cache as the other fonts;
        /// its size constants are separate from the sizes above.
        /// </summary>
        public static class Design3
        {
            public static class HeadingPro
            {
                public const string DoubleRegular500Key   = "Design3/Heading-Pro-Double-Regular";
                public const string DoubleBold600Key      = "Design3/Heading-Pro-Double-Bold";
                public const string DoubleExtraBold700Key = "Design3/Heading-Pro-Double-ExtraBold";
                public const string ExtraBoldItalic800Key = "Design3/Heading-Pro-Extrabold-Italic";

                public static TMP_FontAsset DoubleRegular500   => GetFont(DoubleRegular500Key);
                public static TMP_FontAsset DoubleBold600      => GetFont(DoubleBold600Key);
                public static TMP_FontAsset DoubleExtraBold700 => GetFont(DoubleExtraBold700Key);
                public static TMP_FontAsset ExtraBoldItalic800 => GetFont(ExtraBoldItalic800Key);
            }

            public const int Size12  =  12;
            public const int Size14  =  14;
            public const int Size16  =  16;
            public const int Size18  =  18;
            public const int Size20  =  20;
            public const int Size22  =  22;
            public const int Size24  =  24;
            public const int Size28  =  28;
            public const int Size32  =  32;
            public const int Size36  =  36;
            public const int Size40  =  40;
            public const int Size48  =  48;
            public const int Size56  =  56;
            public const int Size60  =  60;
            public const int Size64  =  64;
            public const int Size72  =  72;
            public const int Size84  =  84;
            public const int Size96  =  96;
            public const int Size120 = 120;
            public const int Size220 = 220;
        }
    }
}

/*
 * Maps a language and a count to the plural category name that I18nBundle appends to a key.
 */
using System;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Translation {
    public static class I18nPluralRules {
        public const string Zero = "zero";
        public const string One = "one";
        public const string Two = "two";
        public const string Few = "few";
        public const string Many = "many";
        public const string Other = "other";

        public static string GetCategory(string lang, long count) {
            // The sign is ignored, so -1 counts as 1; for long.MinValue, Math.Abs throws
            // OverflowException.
            var n = Math.Abs(count);
            switch (lang) {
                // Czech: 1 is one, 2 to 4 is few, and everything else, 0 included, is other.
                case I18nLanguages.Czech: {
                    if (n == 1) {
                        return One;
                    }
                    if (n >= 2 && n <= 4) {
                        return Few;
                    }
                    break;
                }
                case I18nLanguages.Francais: {
                    if (n == 0 || n == 1) {
                        return One;
                    }
                    break;
                }
                case "ja": {
                    return Other;
                }
                // Polish: 1 is one. A last digit of 2 to 4 is few unless the last two digits are
                // 12 to 14, so 22 is few while 12, 5 and 0 are many.
                case "pl": {
                    if (n == 1) {
                        return One;
                    }
                    var n100 = n % 10;
                    if (n100 >= 2 && n100 <= 4) {
                        n100 = n % 100;
                        if (n100 < 12 || n100 > 14) {
                            return Few;
                        }
                    }
                    return Many;
                }
                // Every other language, a null one included: only 1 is one.
                default: {
                    if (n == 1) {
                        return One;
                    }
                    break;
                }
            }
            return Other;
        }
    }
}

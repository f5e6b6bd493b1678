/*
 * One locale of a downloaded translation file: its two-letter code, its language name and its flat
 * key-to-text content.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.Translation {
    [JetBrains.Annotations.UsedImplicitly]
    public class LocalazyLocaleData {
        public string TwoLetterCodeIso { get; set; }
        public string LangName { get; set; }
        public Dictionary<string, string> Content { get; set; } 
    }
}

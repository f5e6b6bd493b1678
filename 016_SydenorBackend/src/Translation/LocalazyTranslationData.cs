/*
 * One downloaded translation file: its file name and the content for each locale.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.Translation {
    using JetBrains.Annotations;

    [UsedImplicitly]
    public class LocalazyTranslationData {
        public string FileName { get; set; }
        public List<LocalazyLocaleData> Locales { get; set; }
    }
}

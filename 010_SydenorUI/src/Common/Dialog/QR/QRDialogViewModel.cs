/*
 * Holds the immutable title, message and URL for QRDialog, and rejects null for each of them.
 */
using System;

namespace Sydenor.UI.Common.Dialog.QR
{
    public class QRDialogViewModel
    {
        public string Title { get; }
        public string Message { get; }
        public string URL { get; }

        public QRDialogViewModel(string title, string message, string url)
        {
            // Empty strings are accepted here; QRDialog treats an empty title or message as
            // absent.
            Title = title ?? throw new ArgumentNullException(nameof(title));
            Message = message ?? throw new ArgumentNullException(nameof(message)); ;
            URL = url ?? throw new ArgumentNullException(nameof(url)); ;
        }
    }
}

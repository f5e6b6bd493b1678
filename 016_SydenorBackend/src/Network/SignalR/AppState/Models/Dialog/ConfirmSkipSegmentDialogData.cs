using System;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    /// <summary>
    /// The skip-segment confirmation carries no fields; any two instances are equal.
    /// </summary>
    public class ConfirmSkipSegmentDialogData : IDialogData, IEquatable<ConfirmSkipSegmentDialogData>
    {
        public override bool Equals(object? obj) => obj is ConfirmSkipSegmentDialogData other && Equals(other);

        public bool Equals(ConfirmSkipSegmentDialogData? other) => other != null;

        public override int GetHashCode() => typeof(ConfirmSkipSegmentDialogData).GetHashCode();
    }
}

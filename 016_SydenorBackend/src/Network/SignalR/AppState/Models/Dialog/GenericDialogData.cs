/*
 * Server-defined generic dialog serialized to JSON, with value equality over every field; buttons
 * are compared element by element, in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public class GenericDialogData : IDialogData, IEquatable<GenericDialogData>
    {
        [JsonPropertyName("dialogId")]
        public string? DialogId { get; set; }

        [JsonPropertyName("type")]
        public string? DialogType { get; set; }

        /// <summary>
        /// New instances default to the confirm layout and the generic fallback unless JSON or the
        /// caller sets them.
        /// </summary>
        [JsonPropertyName("layout")]
        public string Layout { get; set; } = "confirm";

        [JsonPropertyName("fallback")]
        public string Fallback { get; set; } = "generic";

        /// <summary>
        /// A null severity is left out of the written JSON rather than written as null.
        /// </summary>
        [JsonPropertyName("severity")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public string? Severity { get; set; }

        [JsonPropertyName("content")]
        public GenericDialogContentData? Content { get; set; }

        [JsonPropertyName("buttons")]
        public List<GenericDialogButtonData>? Buttons { get; set; }

        [JsonPropertyName("dismissAction")]
        public string? DismissAction { get; set; }

        #region IEquatable<GenericDialogData>

        /// <summary>
        /// The exact-type check means a subclass instance never equals an instance of this class.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((GenericDialogData)obj);
        }

        public bool Equals(GenericDialogData? other)
        {
            // Content goes through static object.Equals, so two nulls are equal and otherwise
            // Content's own Equals decides.
            return other != null
                   && DialogId == other.DialogId
                   && DialogType == other.DialogType
                   && Layout == other.Layout
                   && Fallback == other.Fallback
                   && Severity == other.Severity
                   && Equals(Content, other.Content)
                   && ButtonsEqual(other.Buttons)
                   && DismissAction == other.DismissAction;
        }

        bool ButtonsEqual(List<GenericDialogButtonData>? other)
        {
            // Two nulls count as equal and one null as unequal; otherwise the lists must match in
            // length, order and element equality.
            if (Buttons == null || other == null) return Buttons == other;
            return Buttons.SequenceEqual(other);
        }

        public override int GetHashCode()
        {
            HashCode hashCode = new HashCode();

            hashCode.Add(DialogId);
            hashCode.Add(DialogType);
            hashCode.Add(Layout);
            hashCode.Add(Fallback);
            hashCode.Add(Severity);
            hashCode.Add(Content);
            hashCode.Add(DismissAction);

            // Each button is folded in, in order, matching the ordered comparison in ButtonsEqual;
            // a null list adds nothing.
            if (Buttons != null)
            {
                foreach (GenericDialogButtonData button in Buttons)
                {
                    hashCode.Add(button);
                }
            }

            return hashCode.ToHashCode();
        }

        #endregion
    }
}

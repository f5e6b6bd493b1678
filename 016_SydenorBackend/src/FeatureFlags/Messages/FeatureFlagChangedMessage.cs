/*
 * Carries a flag's key with its old and new values, published when a refresh finds a changed
 * value. Typed accessors return default when the stored value has a different type; for example,
 * NewAsInt on a JSON text value gives 0.
 */
namespace Sydenor.Backend.FeatureFlags.Messages
{
    public class FeatureFlagChangedMessage
    {
        public string Flag { get; }
        public bool OldAsBool => OldValue is bool b && b;
        public bool NewAsBool => NewValue is bool b && b;
        public int OldAsInt => OldValue as int? ?? default;
        public int NewAsInt => NewValue as int? ?? default;
        public float OldAsFloat => OldValue as float? ?? default;
        public float NewAsFloat => NewValue as float? ?? default;
        public string OldAsString => OldValue?.ToString();
        public string NewAsString => NewValue?.ToString();
        
        private object OldValue { get; }
        private object NewValue { get; }

        public FeatureFlagChangedMessage(string key, object oldValue, object newValue)
        {
            Flag = key;
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}

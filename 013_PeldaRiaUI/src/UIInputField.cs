using TMPro;
using UnityEngine;

namespace PeldaRia.UI
{
    /// <summary>
    /// A view with a TMP_InputField that edits the text of Label; Placeholder shows while the text
    /// is empty.
    /// </summary>
    public class UIInputField : UIView
    {
        private bool wasFocused;

        public TMP_InputField InputFieldComponent { get; private set; }

        /// <summary>
        /// True while the field is being edited.
        /// </summary>
        public bool IsFocused => InputFieldComponent.isFocused;

        /// <summary>
        /// True when the field was being edited at the end of the last frame, so also during the
        /// frame in which editing ended.
        /// </summary>
        public bool WasFocused => wasFocused;

        protected override void Initialize()
        {
            base.Initialize();

            InputFieldComponent = AddComponent<TMP_InputField>();
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            wasFocused = IsFocused;
        }
    }
}

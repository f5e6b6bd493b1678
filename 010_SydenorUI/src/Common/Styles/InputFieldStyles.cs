/*
 * Provides input field presets, and each property builds a new InputFieldStyle on every read. All
 * four share inset 36, the Canvas background and the Default text and Disabled placeholder
 * colours, and differ in height and label style.
 */
using Sydenor.UI.Common.Consts;

namespace Sydenor.UI.Common.Styles
{
    public static class InputFieldStyles
    {
        /// <summary>
        /// Large is the only preset that passes caretWidth, and it passes the default of 1, so all
        /// four get the same caret width.
        /// </summary>
        public static InputFieldStyle Large => new(height: 120, inset: 36, backgroundColor: Colors.Design3.Background.Canvas, labelStyle: LabelStyles.Title40, textColor: Colors.Design3.Text.Default, placeholderColor: Colors.Design3.Text.Disabled, caretWidth: 1);
        public static InputFieldStyle NormalBold => new(height: 120, inset: 36, backgroundColor: Colors.Design3.Background.Canvas, labelStyle: LabelStyles.Text24Bold, textColor: Colors.Design3.Text.Default, placeholderColor: Colors.Design3.Text.Disabled);
        public static InputFieldStyle CompactBold => new(height: 74, inset: 36, backgroundColor: Colors.Design3.Background.Canvas, labelStyle: LabelStyles.Text24Bold, textColor: Colors.Design3.Text.Default, placeholderColor: Colors.Design3.Text.Disabled);
        public static InputFieldStyle SidePanel => new(height: 120, inset: 36, backgroundColor: Colors.Design3.Background.Canvas, labelStyle: LabelStyles.Text24, textColor: Colors.Design3.Text.Default, placeholderColor: Colors.Design3.Text.Disabled);
    }
}

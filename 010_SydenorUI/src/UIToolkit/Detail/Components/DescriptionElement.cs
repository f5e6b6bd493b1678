/*
 * Shows a description label that merges runs of blank lines and hides itself when the text is
 * empty. It reveals the "More" element and makes the background clickable only when the label is
 * elided or `alwaysAllowClick` is set. Elision is not read in `SetText`; it is polled by a
 * registered update function. Each change in elision re-runs `UpdateMoreButton`, which also asks
 * the parent screen to rescan. A click opens a dialog with the full text unless a custom action
 * was passed in.
 */
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail.Components
{
    public class DescriptionElement : UitkTemplateScript
    {
        readonly VisualElement descriptionBackground;
        readonly Label label;
        readonly VisualElement descriptionMore;
        readonly bool alwaysAllowClick;
        string text;
        /// <summary>
        /// Holds the last elision state seen, so the "More" state and the screen rescan are only
        /// redone when `label.isElided` actually changes.
        /// </summary>
        bool isElided;

        public DescriptionElement(VisualElement root, Action customShowMoreAction = null, bool alwaysAllowClick = false) : base(root)
        {
            root.delegatesFocus = true;
            descriptionBackground = root.AssertQ("DescriptionBackground");
            label = root.AssertQ<Label>("Text");
            descriptionMore = root.AssertQ("More");
            this.alwaysAllowClick = alwaysAllowClick;

            RegisterUpdateFunc(UpdateDescriptionElision, TimeSpan.Zero);
            SetDisplay(false);

            descriptionBackground.DeactivateChildrenPicking(false);
            descriptionBackground.Clicked(customShowMoreAction ?? ShowDescriptionDialog, "showfulldescription");
        }

        public void SetText(string text)
        {
            this.text = RemoveLineSpaces(text);
            label.text = this.text;

            var noText = string.IsNullOrEmpty(this.text);
            SetDisplay(!noText);
            descriptionBackground.pickingMode = noText ? PickingMode.Ignore : PickingMode.Position;

            // Runs immediately with the cached `isElided`; the update function corrects it once
            // the new text has been laid out.
            UpdateMoreButton();
        }

        // Has to be asynchronous because of UITK bug with isElided and Layout.
        void UpdateDescriptionElision()
        {
            if (!label.GetDisplay() || label.layout.height < 10)
                return; //should not be calculated    

            // Skipping unchanged states keeps the per-update poll from triggering a `ReScan` every
            // time.
            if (isElided == label.isElided)
                return;

            isElided = label.isElided;
            UpdateMoreButton();
        }

        void UpdateMoreButton()
        {
            // The same condition drives the "More" visibility, focusability and picking, so a
            // non-elided description can be neither seen as expandable nor clicked.
            descriptionMore.SetDisplay(alwaysAllowClick || isElided);
            descriptionBackground.focusable = (alwaysAllowClick || isElided);
            descriptionBackground.pickingMode = alwaysAllowClick || isElided ? PickingMode.Position : PickingMode.Ignore;

            ParentScreen?.ReScan();
        }

        private static string RemoveLineSpaces(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            // Any two or more line breaks, each followed by whitespace, collapse into one
            // `Environment.NewLine`. For example, "a\n\n  b" becomes "a", a newline, then "b", and
            // the following indentation is dropped too. A single "\n" between lines is left as it
            // is.
            return System.Text.RegularExpressions.Regex.Replace(
    text, @"(?:(?:\r\n|\n|\r)\s*){2,}",
    System.Environment.NewLine);
        }

        void ShowDescriptionDialog()
        {
            // Passes the cleaned text stored by `SetText`, not the raw input.
            Screens.ShowUitkDialog(new DescriptionDialog(text), true);
        }
    }
}

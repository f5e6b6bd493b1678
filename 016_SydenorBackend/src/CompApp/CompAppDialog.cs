/*
 * Builds a generic CompApp dialog fluently. Confirm creates the builder with the "confirm" layout,
 * and chained calls record title, message, severity, buttons, a dismiss id, a fallback and an
 * optional legacy variant. Buttons and their callbacks sit in two collections keyed by the same
 * button id, and Button rejects duplicate ids. Build validates the ids and snapshots everything
 * into a CompAppDialogDefinition with a fresh dialog id and its own copies of the button list and
 * callback map, so later builder calls do not alter a definition already built.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.AppState.Models.Dialog;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;

namespace Sydenor.Backend.CompApp
{
    /// <summary>
    /// Fluent builder for a CompApp generic dialog. Assembles the serializable protocol
    /// dialog, the button callback map and an optional legacy fallback.
    /// </summary>
    public class CompAppDialog
    {
        private readonly string dialogType;
        private readonly string layout;
        /// <summary>
        /// Kept as a list so buttons are emitted in the order they were registered.
        /// </summary>
        private readonly List<GenericDialogButtonData> buttons = new List<GenericDialogButtonData>();
        /// <summary>
        /// Keyed by button id; besides holding the actions, this map is the registry that duplicate
        /// checks and Build validation consult.
        /// </summary>
        private readonly Dictionary<string, Action> callbacks = new Dictionary<string, Action>();

        private string title;
        private string message;
        private string severity;
        private string fallback = "generic";
        /// <summary>
        /// Null means no dismiss id is sent; a non-null value is checked against registered buttons
        /// only in Build.
        /// </summary>
        private string dismissAction;
        /// <summary>
        /// Stays null until LegacyFallback is called, which is how a definition without a legacy
        /// variant is recognised.
        /// </summary>
        private AppTrainingSessionDialogType? legacyType;
        private IDialogData legacyData;
        private IReadOnlyDictionary<CompAppDialogActionType, string> legacyActionMap;

        /// <summary>
        /// Private, so Confirm is the only way to obtain a builder in this class and every dialog
        /// built here has the "confirm" layout.
        /// </summary>
        private CompAppDialog(string dialogType, string layout)
        {
            this.dialogType = dialogType;
            this.layout = layout;
        }

        public static CompAppDialog Confirm(string dialogType)
        {
            return new CompAppDialog(dialogType, "confirm");
        }

        public CompAppDialog Title(string localizedTitle)
        {
            this.title = localizedTitle;
            return this;
        }

        public CompAppDialog Message(string localizedMessage)
        {
            this.message = localizedMessage;
            return this;
        }

        public CompAppDialog Severity(string dialogSeverity)
        {
            this.severity = dialogSeverity;
            return this;
        }

        /// <summary>
        /// Registers a button. onPressed is invoked when the user presses the button.
        /// </summary>
        public CompAppDialog Button(string buttonId, string localizedLabel, string style, Action onPressed)
        {
            // Checked before either collection is touched, so a second "ok" throws and leaves the
            // first "ok" button and its callback in step.
            if (this.callbacks.ContainsKey(buttonId))
            {
                throw new ArgumentException($"Duplicate dialog button id '{buttonId}'.", nameof(buttonId));
            }

            this.buttons.Add(new GenericDialogButtonData
            {
                ButtonId = buttonId,
                Label = localizedLabel,
                Style = style
            });
            this.callbacks[buttonId] = onPressed;
            return this;
        }

        /// <summary>
        /// Button id used when the dialog is dismissed without a button press.
        /// </summary>
        public CompAppDialog DismissAs(string buttonId)
        {
            // Not validated here, so the dismiss id may be set before its button is registered.
            this.dismissAction = buttonId;
            return this;
        }

        /// <summary>
        /// Behaviour a client uses when it does not support the layout. Defaults to "generic".
        /// </summary>
        public CompAppDialog FallbackTo(string fallbackBehavior)
        {
            this.fallback = fallbackBehavior;
            return this;
        }

        /// <summary>
        /// Optional legacy typed variant sent alongside the protocol dialog. actionMap
        /// translates each legacy action type into the id of a registered button.
        /// </summary>
        public CompAppDialog LegacyFallback(
            AppTrainingSessionDialogType type,
            IDialogData data,
            IReadOnlyDictionary<CompAppDialogActionType, string> actionMap)
        {
            // The map's targets are not checked until Build, so buttons may be added after this
            // call.
            this.legacyType = type;
            this.legacyData = data;
            this.legacyActionMap = actionMap;
            return this;
        }

        internal CompAppDialogDefinition Build()
        {
            // For example, DismissAs("cancel") with only "ok" registered throws here rather than
            // sending a dialog whose dismissal maps to nothing.
            if (this.dismissAction != null && !this.callbacks.ContainsKey(this.dismissAction))
            {
                throw new InvalidOperationException($"Dismiss action '{this.dismissAction}' is not a registered button id.");
            }

            if (this.legacyActionMap != null)
            {
                // Only the target ids are checked; any legacy action type may appear as a key.
                foreach (string buttonId in this.legacyActionMap.Values)
                {
                    if (!this.callbacks.ContainsKey(buttonId))
                    {
                        throw new InvalidOperationException($"Legacy action map targets an unknown button id '{buttonId}'.");
                    }
                }
            }

            // The "N" format gives 32 hex digits without hyphens, and each Build call creates a
            // new id, so building twice yields two distinct dialogs.
            return new CompAppDialogDefinition
            {
                Dialog = new GenericDialogData
                {
                    DialogId = Guid.NewGuid().ToString("N"),
                    DialogType = this.dialogType,
                    Layout = this.layout,
                    Fallback = this.fallback,
                    Severity = this.severity,
                    Content = new GenericDialogContentData
                    {
                        Title = this.title,
                        Message = this.message
                    },
                    Buttons = new List<GenericDialogButtonData>(this.buttons),
                    DismissAction = this.dismissAction
                },
                Callbacks = new Dictionary<string, Action>(this.callbacks),
                LegacyType = this.legacyType,
                LegacyData = this.legacyData,
                LegacyActionMap = this.legacyActionMap
            };
        }
    }

    /// <summary>
    /// Output of Build. Callbacks are keyed by the same ids as Dialog.Buttons, and LegacyActionMap
    /// resolves a legacy action type to one of those ids, so a legacy action reaches its callback
    /// through two lookups.
    /// </summary>
    internal class CompAppDialogDefinition
    {
        public GenericDialogData Dialog { get; set; }
        public IReadOnlyDictionary<string, Action> Callbacks { get; set; }
        public AppTrainingSessionDialogType? LegacyType { get; set; }
        public IDialogData LegacyData { get; set; }
        public IReadOnlyDictionary<CompAppDialogActionType, string> LegacyActionMap { get; set; }
    }
}

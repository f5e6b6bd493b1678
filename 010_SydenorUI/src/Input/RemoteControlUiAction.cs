namespace Sydenor.UI.Input
{
    /// <summary>
    /// Actions a remote control can trigger in the UI; None means no action is bound.
    /// </summary>
    public enum RemoteControlUiAction
    {
        None,
        
        /// <summary>
        /// Increases the value of the UI element (i.e. volume).
        /// </summary>
        Increase,
        
        /// <summary>
        /// Decreases the value of the UI element (i.e. volume).
        /// </summary>
        Decrease,

        /// <summary>
        /// Moves the UI navigation focus up.
        /// </summary>
        NavigateUp,
        
        /// <summary>
        /// Moves the UI navigation focus down.
        /// </summary>
        NavigateDown,
        
        /// <summary>
        /// Moves the UI navigation focus left.
        /// </summary>
        NavigateLeft,
        
        /// <summary>
        /// Moves the UI navigation focus right.
        /// </summary>
        NavigateRight,
        
        /// <summary>
        /// Triggers the selection of the currently focused UI element.
        /// </summary>
        Select,
        
        /// <summary>
        /// Triggers the back/exit action (i.e., from a dialog).
        /// </summary>
        Back,

        /// <summary>
        /// Captures a screenshot during the training session.
        /// </summary>
        Screenshot,

        /// <summary>
        /// Pauses or resumes the ongoing training.
        /// </summary>
        PauseResume,

        /// <summary>
        /// Toggles the visibility of UI elements during training.
        /// </summary>
        HideInterface,
    
        /// <summary>
        /// Skips the current workout segment.
        /// </summary>
        SkipWorkoutSegment,

        /// <summary>
        /// Toggles ERG Mode on or off.
        /// </summary>
        ToggleERGMode,

        /// <summary>
        /// Sends or receives kudos during a group ride.
        /// </summary>
        Kudos,
        
        /// <summary>
        /// Creates a new lap during an active training session.
        /// </summary>
        CreateLap,

        /// <summary>
        /// Toggles the chat component on and off.
        /// </summary>
        ChatToggle
    }
}

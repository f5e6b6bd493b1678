/*
 * Carries the result of scanning a remote-control input for one UI action: the action being bound,
 * the binding that was read, and any other action already using it. HasConflict is true whenever
 * that action isn't None, which is also the default.
 */
namespace Sydenor.UI.Input
{
    public sealed class BindingScanData
    {
        public BindingScanData(RemoteControlUiAction targetAction, IRemoteControlBindingData scannedBinding, 
            RemoteControlUiAction conflictingAction = RemoteControlUiAction.None)
        {
            TargetAction = targetAction;
            ScannedBinding = scannedBinding;
            ConflictingAction = conflictingAction;
        }
    
        public RemoteControlUiAction TargetAction { get; }
        public IRemoteControlBindingData ScannedBinding { get; }
        public RemoteControlUiAction ConflictingAction { get; }
        
        public bool HasConflict => ConflictingAction != RemoteControlUiAction.None;
    }
}

/// <summary>
/// Protobuf enum answering a control permission request as denied, granted or lost.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ConditionalTernaryEqualBranch")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantLogicalConditionalExpressionOperand")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantAutoPropertyInitializer")]
public enum ControlPermissionEnum
{
    /// <summary>
    /// Denied is 0, so an unset field reads as denied. The OriginalName text is what the protobuf
    /// JSON formatter writes and reads.
    /// </summary>
    [global::Google.Protobuf.Reflection.OriginalName("CONTROL_PERMISSION_REQUEST_DENIED")]
    ControlPermissionRequestDenied = 0,
    [global::Google.Protobuf.Reflection.OriginalName("CONTROL_PERMISSION_REQUEST_GRANTED")]
    ControlPermissionRequestGranted = 1,
    [global::Google.Protobuf.Reflection.OriginalName("CONTROL_PERMISSION_REQUEST_LOST")]
    ControlPermissionRequestLost = 2,
}

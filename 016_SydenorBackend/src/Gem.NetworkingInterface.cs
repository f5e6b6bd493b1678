/// <summary>
/// Protobuf enum choosing Wi-Fi or Ethernet. Wi-Fi is 0, so an unset field reads as Wi-Fi.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantLogicalConditionalExpressionOperand")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantAutoPropertyInitializer")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ConditionalTernaryEqualBranch")]
public enum NetworkingInterface
{
    /// <summary>
    /// The schema names say ENDPOINT, and protobuf JSON uses them rather than the C# names.
    /// </summary>
    [global::Google.Protobuf.Reflection.OriginalName("NETWORKING_ENDPOINT_WIFI")]
    NetworkingEndpointWifi = 0,
    [global::Google.Protobuf.Reflection.OriginalName("NETWORKING_ENDPOINT_ETHERNET")]
    NetworkingEndpointEthernet = 1,
}

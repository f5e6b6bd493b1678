/// <summary>
/// Protobuf enum of buttons and shifters. Each member is a distinct power of two, so several can be
/// ORed into one value.
/// </summary>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ConditionalTernaryEqualBranch")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantLogicalConditionalExpressionOperand")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "RedundantAutoPropertyInitializer")]
public enum ButtonStatus
{
    /// <summary>
    /// With no Flags attribute and no zero member, a combination such as Button1|Shifter1 = 17 has
    /// no name and prints as its number.
    /// </summary>
    [global::Google.Protobuf.Reflection.OriginalName("BUTTON1")]
    Button1 = 1,
    [global::Google.Protobuf.Reflection.OriginalName("BUTTON2")]
    Button2 = 2,
    [global::Google.Protobuf.Reflection.OriginalName("BUTTON3")]
    Button3 = 4,
    [global::Google.Protobuf.Reflection.OriginalName("BUTTON4")]
    Button4 = 8,
    [global::Google.Protobuf.Reflection.OriginalName("SHIFTER1")]
    Shifter1 = 16,
    [global::Google.Protobuf.Reflection.OriginalName("SHIFTER2")]
    Shifter2 = 32,
    [global::Google.Protobuf.Reflection.OriginalName("SHIFTER3")]
    Shifter3 = 64,
}

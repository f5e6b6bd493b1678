// Stand-in for the runtime's marker type that init accessors and records need; netstandard2.1 lacks it.
// Linked into each part by Directory.Build.props, internal to each.
namespace System.Runtime.CompilerServices
{
    internal static class IsExternalInit
    {
    }
}

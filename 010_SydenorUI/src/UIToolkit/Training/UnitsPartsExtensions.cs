namespace Sydenor.UI.UIToolkit.Training
{
    /// <summary>
    /// Units gives a formatted value and its unit as a pair; the training widgets hand such parts
    /// on as a string array (value first, then unit).
    /// </summary>
    internal static class UnitsPartsExtensions
    {
        public static string[] ToArray(this (string Value, string Unit) parts) => new[] { parts.Value, parts.Unit };
    }
}

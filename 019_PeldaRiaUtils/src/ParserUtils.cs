using System.Globalization;

namespace PeldaRia.Utils
{
    public static class ParserUtils
    {
        /// <summary>
        /// Reads a number written with a dot as decimal separator, whatever the machine's culture.
        /// </summary>
        public static double ParseDouble(string value)
        {
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}

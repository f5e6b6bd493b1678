namespace PeldaRia.Utils
{
    public static class StringExtension
    {
        /// <summary>
        /// At most the first maxLength characters; null stays null.
        /// </summary>
        public static string SubstringMax(this string value, int maxLength)
        {
            if (value == null || value.Length <= maxLength)
            {
                return value;
            }

            return value.Substring(0, maxLength);
        }
    }
}

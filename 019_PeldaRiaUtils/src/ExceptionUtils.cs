using System;

namespace PeldaRia.Utils
{
    public static class ExceptionUtils
    {
        /// <summary>
        /// The exception's full text (type, message, inner exceptions, stack trace) for a log
        /// message. It never throws: when the exception's own ToString fails, the type and message
        /// are given instead.
        /// </summary>
        public static string StrictToString(this Exception exception)
        {
            if (exception == null)
            {
                return "null";
            }

            try
            {
                return exception.ToString();
            }
            catch (Exception)
            {
                return exception.GetType().FullName + ": " + exception.Message;
            }
        }
    }
}

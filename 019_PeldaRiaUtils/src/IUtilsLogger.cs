using System;

namespace PeldaRia.Utils
{
    /// <summary>
    /// Where the utilities log; the app sets one through UtilsLog.
    /// </summary>
    public interface IUtilsLogger
    {
        bool IsDebugEnabled { get; }

        void Debug(string messageTemplate, params object[] args);

        void Debug(Exception exception, string messageTemplate, params object[] args);

        void Info(string messageTemplate, params object[] args);

        void Info(Exception exception, string messageTemplate, params object[] args);

        void Warn(string messageTemplate, params object[] args);

        void Warn(Exception exception, string messageTemplate, params object[] args);

        void Error(string messageTemplate, params object[] args);

        void Error(Exception exception, string messageTemplate, params object[] args);
    }
}

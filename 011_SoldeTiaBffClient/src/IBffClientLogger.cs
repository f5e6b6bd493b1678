/*
 * Logging abstraction for the client: CommonClient passes message templates with named
 * placeholders such as {Id} plus matching values, and uses the exception overloads for warnings
 * and errors.
 */
using System;

namespace SoldeTia.Bff.Client
{
    /// <summary>
    /// Logger used by the Bff client.
    /// </summary>
    public interface IBffClientLogger
    {
        void LogDebug(string message, params object[] values);

        void LogInformation(string message, params object[] values);

        void LogWarning(string message, params object[] values);

        void LogWarning(Exception ex, string message, params object[] values);

        void LogError(string message, params object[] values);

        void LogError(Exception ex, string message, params object[] values);
    }
}

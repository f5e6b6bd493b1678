/*
 * Defaults and JSON attribute names for sending logs to Datadog: the service, source, logger
 * version, target name and EU API host, followed by the reserved and standard attribute keys.
 */
namespace Sydenor.Backend.Logging.Datadog
{
    public static class DatadogConstants
    {
        public const string DefaultServiceValue = "sydenor-ar";
        public const string DefaultSourceValue = "csharp";
        public const string DefaultLoggerVersion = "5.1.4";

        public const string TargetName = "datadog";
        
        public const string DefaultApiHost = "datadoghq.eu";
        
        /// <summary>
        /// Tags, Source, Service, Message, Status, Date and Hostname are Datadog's reserved log
        /// attributes and must keep these exact strings to be recognised.
        /// </summary>
        public static class Attributes
        {
            public const string Tags = "ddtags";
            public const string Source = "ddsource";
            public const string Service = "service";
            public const string Message = "message";
            public const string Status = "status";
            public const string Date = "date";
            public const string User = "user";
            public const string Hostname = "hostname";
            

            public const string Logger = "logger";
            
            public const string LoggerVersion = "version";
            public const string LoggerName = "name";
            public const string LoggerThreadName = "thread_name";
            public const string LoggerFinishedThreadName = "finished_thread_name";
            public const string LoggerMethodName = "method_name";
            
            public const string Duration = "duration";
            public const string Http = "http";
            
            /// <summary>
            /// ErrorMessage repeats the string of Message. The two stay apart only when kind,
            /// message and stack are nested under the Error object, as in Datadog's error.message
            /// attribute.
            /// </summary>
            public const string Error = "error";
            public const string ErrorKind = "kind";
            public const string ErrorMessage = "message";
            public const string ErrorStack = "stack";
            
            public const string Payload = "payload";
        }
    }
}

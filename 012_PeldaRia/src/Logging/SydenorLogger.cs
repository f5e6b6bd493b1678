/*
 * Creates NLog loggers named after a type, a method's declaring type, an object's runtime type, or
 * the calling method's type read from the stack. Generic type names are rewritten from the
 * backtick form to angle brackets.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using Debug = UnityEngine.Debug;
using ILogger = NLog.ILogger;
using LogManager = NLog.LogManager;

namespace PeldaRia.Logging
{
    public static class SydenorLogger
    {
        public static ILogger GetLogger(string name) => LogManager.GetLogger(name);

        public static ILogger GetLogger(Type type) => GetLogger(GetNiceTypeName(type, true));

        public static ILogger GetLogger(MethodBase method) => GetLogger(method.DeclaringType);

        public static ILogger GetLogger(this object obj) => GetLogger(obj.GetType());

        /// <summary>
        /// NoInlining keeps this method as its own frame so StackFrame(1) refers to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILogger GetLogger()
        {
            try
            {
                var callingThread = new StackFrame(1);
                return GetLogger(callingThread.GetMethod().DeclaringType);
            }
            catch (Exception e)
            {
                // If the frame or its method is unavailable, falls back to a logger named after
                // this class and records the failure on it.
                var logger = GetLogger(typeof(SydenorLogger));
                logger.Error(e, "Unable to init logger properly, using default {Type}", nameof(SydenorLogger));
                return logger;
            }
        }

        private static string GetNiceTypeName(Type type, bool full = false)
        {
            var name = full ? type.FullName : type.Name;
            if (!type.IsGenericType)
                return name;
            
            // Example: List<int> has full name System.Collections.Generic.List`1[...], which
            // becomes System.Collections.Generic.List<Int32>, with short argument names because
            // the recursive call passes full = false.
            name = name.Substring(0, name.IndexOf('`'));
            name += "<" + string.Join(",", type.GetGenericArguments().Select(arg => GetNiceTypeName(arg))) + ">";
            return name;
        }
    }
}

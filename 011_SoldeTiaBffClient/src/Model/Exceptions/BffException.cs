/*
 * Common base for the BFF API and client exceptions. It forwards the message and inner exception
 * unchanged to Exception, so one catch of BffException covers both kinds.
 */
using System;

namespace SoldeTia.Bff.Client.Model.Exceptions
{
    public class BffException : Exception
    {
        public BffException()
        {
        }

        public BffException(string message)
            : base(message)
        {
        }

        public BffException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

/*
 * Exception for licensing failures, carrying a message and optionally the exception that caused
 * it.
 */
using System;

namespace Brimeto
{
    class LicenseException : Exception
    {
        public LicenseException(string message) : base(message) { }
        public LicenseException(string message, Exception innerException) : base(message, innerException) { }
    }
}

/*
 * Exception subclass that only passes its message up to Exception.
 */
using System;

namespace Utilities
{
    public class ApiForbiddenException : Exception
    {
        public ApiForbiddenException(string message) : base(message)
        {
        }
    }
}

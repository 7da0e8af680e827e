/*
 * Exception type that carries only a message, handed to the base Exception.
 */
using System;

namespace Utilities
{
    public class ApiNotFoundException : Exception
    {
        public ApiNotFoundException(string message) : base(message)
        {
        }
    }
}

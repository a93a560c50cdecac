/*
 * Exception for a failed login that can wrap the exception that caused it.
 */
using System;

namespace Utilities.Exceptions
{
    public class LoginFailedException : Exception
    {
        public LoginFailedException() { }

        public LoginFailedException(String msg, Exception caused = null) : base(msg, caused)
        {

        }

    }
}

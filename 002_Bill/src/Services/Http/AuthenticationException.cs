/*
 * Exception with no message or data; it is told apart only by its type.
 */
using System;

namespace Bill.Services.Http
{
    public class AuthenticationException : Exception
    {
        public AuthenticationException() : base()
        { 
        }
    }
}

/*
 * Exception that carries user-facing text in UIMessage, while the base Exception message stays at
 * its default.
 */
using System;

namespace Bill.Services.Http
{
    public class NoConnectionException : Exception
    {
        public String UIMessage { get; private set; }

        public NoConnectionException(string uiMessage)
        {
            UIMessage = uiMessage;
        }
    }
}

/*
 * Exception for server failures, built either with a code, user-facing text and response object,
 * or with only a base message that leaves Code at 0 and UIMessage null.
 */
using System;

namespace Bill.Services.Http
{
    public class ServerException : Exception
    {
        public String UIMessage { get; private set; }

        public int Code { get; private set; }

        public object Response { get; private set; }

        public ServerException(int code, string uiMessage, object response) : base()
        {
            Code = code;
            UIMessage = uiMessage;
            Response = response;
        }

        public ServerException(string message) : base(message)
        {
        }
    }
}

/*
 * Holds an HTTP status, message and raw body; IsSuccessfull accepts only 200 to 299, so the -1
 * default error code fails.
 */
namespace Bill.Services.Http
{
    public class HttpResponse
    { 
        public static readonly int DEFAULT_HTTP_ERROR_CODE = -1;

        public int StatusCode { get; set; }

        public string Message { get; set; }
    
        public byte[] Content { get; set; }

        public HttpResponse()
        {
        }

        public bool IsSuccessfull()
        {
            return (StatusCode >= 200 && StatusCode < 300);
        }
    }
}

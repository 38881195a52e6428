/*
 * Disposable HTTP client contract that is initialized with a base address. It then fetches raw
 * bytes, fetches responses typed on GenericResponse, or posts optional string data, each call
 * taking an optional cancellation token.
 */
using Bill.Services.Http;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Bill
{
    public interface IHttpClient : IDisposable
    {
        void Initialize(Uri baseUrl);

        Task<HttpResponse> GetBytesAsync(string url, CancellationToken? cancellationToken = null);
        Task<ResponseType> GetAsync<ResponseType>(string url, CancellationToken? cancellationToken = null) where ResponseType : Services.Http.GenericResponse;
        Task<DataType> PostAsync<DataType>(string url, string data = null, CancellationToken? cancellationToken = null);
    }
}

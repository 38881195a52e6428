using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Models.Services;
using Bill.Services.Http;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Bill.Tools.Messages.Msg;

[assembly: Dependency(typeof(Bill.Services.HttpService))]

namespace Bill.Services
{
    /// <summary>
    /// Calls of the back end. A request is the GenericPayload envelope (token, cached CRC and
    /// timestamp, check number, date) plus its own fields, posted as JSON; the answer is a
    /// GenericResponse (CR 0 = ok, MSGERR, DONNEES). Offline or with the server out of reach, a
    /// call throws NoConnectionException; an HTTP error or an unreadable answer comes back as a
    /// response with the code -1 and the server-error text; a refused sign-in or token (HTTP 401)
    /// throws AuthenticationException.
    /// </summary>
    public class HttpService
    {
        public static readonly HttpClient HttpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public class FileToUpload
        {
            public FileToUpload(byte[] content, string name, string mimeType)
            {
                Content = content;
                Name = name;
                MimeType = mimeType;
            }

            public byte[] Content { get; }

            public string Name { get; }

            public string MimeType { get; }
        }

        /// <summary>
        /// Posts <paramref name="payload"/> to the service; <paramref name="beforeSend"/> gets the
        /// payload and its token just before (a hash is computed there).
        /// <paramref name="throwsOnServerException"/>: an error
        /// code throws ServerException. <paramref name="displayNoConnectionMessage"/>: offline, the
        /// no-connection banner is shown too. <paramref name="handleErrorCodes"/>: a technical error
        /// is reported and shown in the server-error banner.
        /// </summary>
        public async Task<T> Post<T>(ServiceDescriptor descriptor, GenericPayload payload, Action<GenericPayload, string> beforeSend = null,
            bool throwsOnServerException = false, bool displayNoConnectionMessage = false, CancellationToken? cancellationToken = null,
            bool handleErrorCodes = true) where T : GenericResponse, new()
        {
            var url = await descriptor.GetRequestUrl();
            if (url == null)
                return null;

            return await Send<T>(url, () =>
            {
                beforeSend?.Invoke(payload, payload.Token);
                return Json(payload);
            }, throwsOnServerException, displayNoConnectionMessage, cancellationToken, handleErrorCodes);
        }

        /// <summary>Posts to a fixed URL (sign-in, public store list).</summary>
        public Task<T> Post<T>(string url, GenericPayload payload) where T : GenericResponse, new()
        {
            return Send<T>(url, () => Json(payload), false, false, null, true);
        }

        public Task<T> Get<T>(string url, bool throwsOnServerException = false, CancellationToken? cancellationToken = null) where T : GenericResponse, new()
        {
            return Send<T>(url, null, throwsOnServerException, false, cancellationToken, true);
        }

        /// <summary>Posts the payload and returns the raw bytes of the answer (a pass file); null on failure.</summary>
        public async Task<byte[]> PostBytes(ServiceDescriptor descriptor, GenericPayload payload)
        {
            var url = await descriptor.GetRequestUrl();
            if (url == null)
                return null;

            var response = await SendRaw(HttpMethod.Post, url, () => Json(payload), null);
            return response.IsSuccessfull() ? response.Content : null;
        }

        /// <summary>Sends files as multipart/form-data.</summary>
        public async Task<T> UploadFile<T>(ServiceDescriptor descriptor, List<FileToUpload> files, bool withAuthentication = true,
            CancellationToken? cancellationToken = null) where T : GenericResponse, new()
        {
            var url = await descriptor.GetRequestUrl();
            if (url == null)
                return null;

            return await Send<T>(url, () =>
            {
                var content = new MultipartFormDataContent();
                foreach (var file in files)
                {
                    var part = new ByteArrayContent(file.Content);
                    part.Headers.ContentType = new MediaTypeHeaderValue(file.MimeType);
                    content.Add(part, file.Name, file.Name.Trim('"'));
                }
                return content;
            }, false, false, cancellationToken, true);
        }

        /// <summary>Posts raw JSON to an outside API (no envelope); the answer is read as <typeparamref name="T"/>, null on failure.</summary>
        public Task<T> PostExternalApi<T>(string url, string json) where T : class
        {
            return SendExternal<T>(HttpMethod.Post, url, () => new StringContent(json ?? string.Empty, Encoding.UTF8, "application/json"));
        }

        public Task<T> GetExternalApi<T>(string url) where T : class
        {
            return SendExternal<T>(HttpMethod.Get, url, null);
        }

        /// <summary>Offline or out of reach, an outside API's answer is null too.</summary>
        async Task<T> SendExternal<T>(HttpMethod method, string url, Func<HttpContent> content) where T : class
        {
            try
            {
                return Read<T>(url, await SendRaw(method, url, content, null));
            }
            catch (NoConnectionException)
            {
                return null;
            }
        }

        async Task<T> Send<T>(string url, Func<HttpContent> content, bool throwsOnServerException,
            bool displayNoConnectionMessage, CancellationToken? cancellationToken, bool handleErrorCodes) where T : GenericResponse, new()
        {
            HttpResponse response;
            try
            {
                response = await SendRaw(content == null ? HttpMethod.Get : HttpMethod.Post, url, content, cancellationToken);
            }
            catch (NoConnectionException)
            {
                if (displayNoConnectionMessage)
                    Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion));
                throw;
            }

            if (response.StatusCode == (int)HttpStatusCode.Unauthorized)
                throw new AuthenticationException();

            if (cancellationToken?.IsCancellationRequested == true)
                return null;

            var result = response.IsSuccessfull() ? Read<T>(url, response) : null;
            if (result == null)
            {
                TrackErrorService.SendHttpError(url, textResponse: Text(response), message: $"HTTP {response.StatusCode} {response.Message}");
                result = new T { Code = HttpResponse.DEFAULT_HTTP_ERROR_CODE, ErrorMsg = TextResources.Commun_Bandeau_ErreurServeur };
            }

            if (result.HasError())
            {
                Logger.WriteLog($"<!> {url} answered CR={result.Code} {result.ErrorMsg}");
                if (handleErrorCodes && (result.HasTechnicalServerError() || result.Code == HttpResponse.DEFAULT_HTTP_ERROR_CODE))
                {
                    if (result.HasTechnicalServerError())
                        TrackErrorService.SendHttpError(url, textResponse: Text(response), message: result.ErrorMsg);
                    Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.ErrorServer, DisplayStatusMessage.Severity.Error));
                }
                if (throwsOnServerException)
                    throw new ServerException(result.Code, result.ErrorMsg, result);
            }
            return result;
        }

        /// <summary>One HTTP exchange; offline, or when the server cannot be reached, NoConnectionException.</summary>
        async Task<HttpResponse> SendRaw(HttpMethod method, string url, Func<HttpContent> content, CancellationToken? cancellationToken)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                throw new NoConnectionException(TextResources.Commun_Bandeau_PasInternet);

            Logger.WriteLog($"--> {method} {url}");
            try
            {
                using (var request = new HttpRequestMessage(method, url) { Content = content?.Invoke() })
                using (var answer = await HttpClient.SendAsync(request, cancellationToken ?? CancellationToken.None))
                {
                    var response = new HttpResponse
                    {
                        StatusCode = (int)answer.StatusCode,
                        Message = answer.ReasonPhrase,
                        Content = await answer.Content.ReadAsByteArrayAsync()
                    };
                    Logger.WriteLog($"<-- {response.StatusCode} {url}");
                    return response;
                }
            }
            catch (OperationCanceledException) when (cancellationToken?.IsCancellationRequested == true)
            {
                return new HttpResponse { StatusCode = HttpResponse.DEFAULT_HTTP_ERROR_CODE, Message = "canceled" };
            }
            catch (InvalidOperationException e) when (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                // An address without its base (a token dropped meanwhile) is a failed request, not a crash.
                Logger.WriteLog($"<!> {url}: {e.Message}");
                return new HttpResponse { StatusCode = HttpResponse.DEFAULT_HTTP_ERROR_CODE, Message = e.Message };
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
            {
                Logger.WriteLog($"<!> {url}: {e.Message}");
                throw new NoConnectionException(TextResources.Commun_Bandeau_PasInternet);
            }
        }

        static StringContent Json(object payload)
            => new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");

        static string Text(HttpResponse response)
            => response.Content == null ? null : Encoding.UTF8.GetString(response.Content);

        static T Read<T>(string url, HttpResponse response) where T : class
        {
            if (!response.IsSuccessfull() || response.Content == null || response.Content.Length == 0)
                return null;
            try
            {
                return JsonConvert.DeserializeObject<T>(Text(response));
            }
            catch (JsonException e)
            {
                Logger.WriteLog($"<!> {url}: unreadable answer: {e.Message}");
                return null;
            }
        }
    }
}

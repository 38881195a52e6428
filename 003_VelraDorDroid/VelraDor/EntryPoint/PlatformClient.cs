/*
 * Wraps every call to the payment platform. Send serialises the body, signs the method, path,
 * fingerprint and body with the device key, and turns the HTTP result into an SdkResponse. The
 * device keys are created lazily before the first request. The platform key is fetched through
 * Send and cached once obtained.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VelraDor.Model;
using VelraDor.PlatformSpecific;
using VelraDor.Utils;
using Xamarin.Forms;

namespace VelraDor.EntryPoint
{
    /// <summary>
    /// Sends the SDK's requests to the payment platform. Each one carries the device fingerprint
    /// and the device's signature of "METHOD path\nfingerprint\nbody".
    /// </summary>
    internal class PlatformClient
    {
        private readonly string _baseUrl;
        private bool _deviceKeysReady;
        private string _platformKey;

        internal PlatformClient(string baseUrl)
        {
            _baseUrl = baseUrl;
        }

        internal static IPlatformEncryptionKeyHelper DeviceKeys => DependencyService.Get<IPlatformEncryptionKeyHelper>();

        /// <summary>Creates the device's key pairs on first use (they stay in the key store).</summary>
        private void EnsureDeviceKeys()
        {
            if (!_deviceKeysReady)
            {
                DeviceKeys.CreatePinKey();
                _deviceKeysReady = true;
            }
        }

        /// <summary>The platform's public key (Base64 X.509) for PIN blocks; null when it cannot be had.</summary>
        internal async Task<string> GetPlatformKey()
        {
            if (_platformKey == null)
            {
                var response = await Send(HttpMethod.Get, "key", null);
                // A failed fetch stores null, so the next call asks the platform again; only a key
                // that was obtained is kept.
                _platformKey = response.IsSuccess() ? response.Get("PublicKey") : null;
            }
            return _platformKey;
        }

        internal async Task<SdkResponse> Send(HttpMethod method, string path, object body, CancellationToken cancellationToken = default)
        {
            // Without a shared HTTP client, no request is built or signed.
            if (NetworkUtils.Client == null)
                return new SdkResponse(Failure.SystemError);

            EnsureDeviceKeys();
            // A request with no body signs an empty string in the body slot and carries no
            // content; for example, a GET of key signs 'GET key', a newline, the fingerprint, a
            // newline and nothing more.
            var json = body == null ? "" : JsonConvert.SerializeObject(body);
            var fingerprint = DependencyService.Get<IDeviceFingerprint>().GetDeviceFingerprint();
            using var request = new HttpRequestMessage(method, _baseUrl + path);
            if (body != null)
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            request.Headers.Add("X-Device-Fingerprint", fingerprint);
            request.Headers.Add("X-Signature", DeviceKeys.SignBase64($"{method} {path}\n{fingerprint}\n{json}"));

            try
            {
                using var answer = await NetworkUtils.Client.SendAsync(request, cancellationToken);
                var text = await answer.Content.ReadAsStringAsync();
                if (answer.IsSuccessStatusCode)
                    return new SdkResponse(text);
                SdkLog.Log($"{method} {path}: {(int)answer.StatusCode} {text}", nameof(PlatformClient));
                // Any non-2xx status is logged with its body, which is then read for the
                // platform's failure name.
                return new SdkResponse(ReadFailure(text));
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException && !cancellationToken.IsCancellationRequested)
            {
                // Transport errors and timeouts (a TaskCanceledException that the caller's token
                // did not cause) become NetworkError; a cancellation the caller asked for is not
                // caught and reaches the caller.
                SdkLog.Log($"{method} {path}: {e.Message}", nameof(PlatformClient));
                return new SdkResponse(Failure.NetworkError);
            }
        }

        /// <summary>The platform refuses with {"Failure": "&lt;Failure name&gt;"}; anything else is a system error.</summary>
        internal static Failure ReadFailure(string text)
        {
            try
            {
                var name = JObject.Parse(text).Value<string>("Failure");
                // Enum.TryParse also accepts numeric text, so IsDefined rejects numbers outside
                // the enum, such as "99"; a missing field or an unknown or differently cased name
                // also gives SystemError.
                return Enum.TryParse(name, out Failure failure) && Enum.IsDefined(failure) ? failure : Failure.SystemError;
            }
            catch (JsonException)
            {
                // Text that is not a JSON object, such as an empty body or an HTML error page,
                // ends up here.
                return Failure.SystemError;
            }
        }
    }
}

/*
 * Authenticates the device against the server. The public Authenticate holds
 * App.AuthenticationSemaphore for the whole run, so concurrent callers go through one at a time.
 * It hands off to a private overload that builds the payload, serializes and encrypts it, and
 * posts it. On success that overload stores the token, the store reference and the referentials
 * from the response; on failure it calls itself again with a higher attempt index.
 * App.AppContext.IsLastAuthenticationSuccess records the final outcome.
 */
using System.Threading.Tasks;
using Bill.Models.Authentication;
using Bill.Models.Referentials;
using Bill.Services.DeviceInfo;
using Bill.Services.Http;
using Bill.Tools.Framework;
using Newtonsoft.Json;
using Xamarin.Forms;
using Bill.Core;

namespace Bill.Services
{
    public class AuthenticationService
    {
        /// <summary>
        /// Counts retries, not requests: attemptIndex starts at 0 and a retry happens while it is
        /// below 5, so one call can send up to six requests.
        /// </summary>
        const int MaxAuthenticationAttempts = 5;
        public static async Task<AuthenticationResponse> Authenticate(string magasinId = "",
            bool forceUpdateReferentials = false)
        {
            try
            {
                await App.AuthenticationSemaphore.WaitAsync();
                Logger.WriteLog("<!> ** START AuthenticationSemaphore ** ");
                // Calls the private overload directly, so every retry runs under this single
                // semaphore acquisition instead of waiting on the semaphore again.
                return await Authenticate(magasinId, forceUpdateReferentials, 0);
            }
            finally
            {
                App.AuthenticationSemaphore.Release();
                Logger.WriteLog("<!> ** STOP AuthenticationSemaphore ** ");
            }
        }

        static async Task<AuthenticationResponse> Authenticate(string magasinId, bool forceUpdateReferentials, int attemptIndex)
        {
            var deviceInfoService = DependencyService.Get<DeviceInfoService>();

            // Referentials are requested when no token is held yet, as on a first launch, or when
            // the caller forces it; this is worked out again on each retry.
            var updateReferentials = (App.AppContext.Token == null) || forceUpdateReferentials;
            var payload = await AuthenticationPayload.Create(deviceInfoService, updateReferentials);

            if(App.AppContext.IsMc18)
            {
                payload.FidelityCardNumber = App.AppContext.FidelityNumberForMc18;
            }
            else
            {
                payload.FidelityCardNumber = null;
            }
            
            payload.MagasinId = magasinId;

            var payloadString = JsonConvert.SerializeObject(payload);
            Logger.WriteLog(payloadString);

            var encryptedPayload = AuthenticationEncryptedPayload.EncryptPayload(payloadString, "xJ3J5SGRZ7LSWJ2g/hvtOts8axKg8hStxfhmm3lEhIU=");

            var response = await DependencyService.Get<HttpService>()
                .Post<AuthenticationResponse>(ConfigurationSettings.AUTH_URL(), encryptedPayload);

            if (response != null && response.IsSuccessfull())
            {
                Logger.WriteLog("Autehntification success");
                await App.AppContext.SetTokenAsync(response.Token);

                if (response.MagasinRef != null)
                {
                    DependencyService.Get<NorlavexService>().UpdateDeviceInfoForMagasinReference(response.MagasinRef);
                }

                // Pairs the referentials listed in the payload that was sent with the data the
                // server returned.
                await ReferentialsUtils.UpdateReferentials(payload.Referentials, response.Data);

                App.AppContext.IsLastAuthenticationSuccess = true;
            }
            else
            {
                Logger.WriteLog("Autehntification failed");

                if (response == null)
                {
                    Logger.WriteLog("Autehntification failed response null");
                }
                else
                {
                    Logger.WriteLog("Autehntification failed code : " + response.Code);
                }

                if (attemptIndex < MaxAuthenticationAttempts)
                {
                    // Trace: attempts 0 through 4 each recurse on failure, and attempt 5 falls
                    // through to the else branch, so every level returns the last failed response.
                    response = await Authenticate(magasinId, forceUpdateReferentials, ++attemptIndex);
                }
                else
                {
                    App.AppContext.IsLastAuthenticationSuccess = false;
                }
            }

            return response;
        }
    }
}

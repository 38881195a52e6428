/*
 * Reports errors to App Center Crashes with key-value details. Each call first sets the App Center
 * user id (to the URL path, a domain key or the device id) and always adds the device id as
 * "NoMachine". An HTTP failure with no exception is turned into one of two exception types whose
 * stack trace is the request payload. HTTP failures are reported only when network access is
 * better than constrained.
 */
using Bill.Models.Services;
using Bill.Services.DeviceInfo;
using Bill.Services.PaiementMobile;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bill.Services
{
    public static class TrackErrorService
    {
        public static void SendHttpError(string url, Exception exception = null, string payload = null, string textResponse = null, string message = null)
        {
            // NetworkAccess is compared by enum order. Only Internet ranks above
            // ConstrainedInternet, so HTTP errors on limited, local or no access are dropped.
            if (Connectivity.NetworkAccess > NetworkAccess.ConstrainedInternet)
            {
                if (exception == null)
                {
                    // With no exception given, a null or empty response becomes
                    // EmptyResponseException and any other body becomes TechnicalServerException.
                    // In both cases the payload takes the stack-trace slot.
                    if (string.IsNullOrEmpty(textResponse))
                        exception = new EmptyResponseException(message, payload);
                    else
                        exception = new TechnicalServerException(message, payload);
                }

                var uri = new UriBuilder(url);
                var querystring = System.Web.HttpUtility.ParseQueryString(uri.Query);

                // The user id is the URL without its query, so RequestId reaches the report only
                // through the IdRequest property.
                AppCenter.SetUserId(uri.Uri.GetLeftPart(UriPartial.Path));

                Crashes.TrackError(exception, new Dictionary<string, string>()
                {
                    { "Payload", payload },
                    { "IdRequest", querystring["RequestId"] },
                    { "URL", uri.Uri.GetLeftPart(UriPartial.Path) },
                    { "Response", textResponse },
                    { "NoMachine", DependencyService.Get<DeviceInfoService>().GetDeviceId() }
                });
            }
        }

        public static void SendError(string domainKey, Exception exception, Dictionary<string, string> keyValues = null)
        {
            AppCenter.SetUserId(domainKey);
            var ownKeyValues = new Dictionary<string, string>()
            {
                { "NoMachine", DependencyService.Get<DeviceInfoService>().GetDeviceId() }
            };
            if (keyValues != null)
            {
                foreach (var keyValue in keyValues)
                {
                    // Callers must not pass a "NoMachine" key, because Add throws
                    // ArgumentException on the duplicate.
                    ownKeyValues.Add(keyValue.Key, keyValue.Value);
                }
            }
            Crashes.TrackError(exception, ownKeyValues);
        }

        public static void SendPaiementMobileError(PaiementMobileServiceException exception)
        {
            AppCenter.SetUserId(DependencyService.Get<DeviceInfoService>().GetDeviceId());
            Crashes.TrackError(exception, new Dictionary<string, string>()
            {
                { "NoMachine", DependencyService.Get<DeviceInfoService>().GetDeviceId() }
            });
        }

        public class EmptyResponseException : Exception
        {
            /// <summary>
            /// Overriding StackTrace makes the report show the given string in place of a real
            /// trace. In SendHttpError these exceptions are created without being thrown, so they
            /// would have no trace of their own.
            /// </summary>
            public override string StackTrace { get; }

            public EmptyResponseException(string message, string stackTrace) : base(message)
            {
                StackTrace = stackTrace;
            }
        }

        public class TechnicalServerException : Exception
        {
            public override string StackTrace { get; }

            public TechnicalServerException(string message, string stackTrace) : base(message)
            {
                StackTrace = stackTrace;
            }
        }
    }
}

using System;
using System.Net.Http;

namespace VelraDor.Utils
{
    public static class NetworkUtils
    {
        /// <summary>The connection to the payment platform; null until the platform part has called Init.</summary>
        internal static HttpClient Client { get; private set; }

        public static void Init()
        {
            if (Client == null)
                Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        }
    }
}

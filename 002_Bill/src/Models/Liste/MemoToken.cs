/*
 * Deserialized list token carrying the token string and the base URL of the memo site.
 */
namespace Bill.Models.Liste
{
    using Newtonsoft.Json;

    /// <summary>
    /// Model de sérialisation d'un jeton de liste
    /// </summary>
    public class MemoToken
    {
        private string baseUrl;

        [JsonProperty("TOKEN")]
        public string Token { get; set; }

        [JsonProperty("URL_SITE_MEMO")]
        public string BaseUrl
        {
            get
            {
                // When IsMc18 is true the getter returns a fixed URL and ignores whatever the
                // setter stored.
                if (App.AppContext.IsMc18)
                {
                    return "http://memo-intranet.example:7019";
                }

                return this.baseUrl;
            }

            set { this.baseUrl = value; }
        }
    }
}

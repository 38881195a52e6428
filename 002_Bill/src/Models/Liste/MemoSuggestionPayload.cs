/*
 * Request body for the memo suggestion service: the constructor sets the list token and the typed
 * expression, sent as sToken and sExp.
 */
namespace Bill.Models.Liste
{
    using Newtonsoft.Json;

    public class MemoSuggestionPayload
    {
        public MemoSuggestionPayload(string token, string expression)
        {
            this.Token = token;
            this.Expression = expression;
        }

        [JsonProperty(PropertyName = "sToken")]
        public string Token { get; set; }

        [JsonProperty(PropertyName = "sExp")]
        public string Expression { get; set; }
    }
}

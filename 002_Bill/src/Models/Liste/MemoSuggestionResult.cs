/*
 * Reply of the suggestion service: a request status block read from objCR and a list of suggested
 * expressions, each wrapping one sExp string.
 */
namespace Bill.Models.Liste
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class MemoSuggestionExpression
    {
        /// <summary>
        /// Expression retournée par le service de suggestion
        /// </summary>
        [JsonProperty(PropertyName = "sExp")]
        public string Expression { get; set; }
    }

    public class MemoSuggestionResult
    {
        [JsonProperty(PropertyName = "objCR")]
        public MemoRequestStatus Status { get; set; }

        /// <summary>
        /// Stays null when the JSON has no objExpSug key.
        /// </summary>
        [JsonProperty(PropertyName = "objExpSug")]
        public List<MemoSuggestionExpression> Suggestions { get; set; }
    }
}

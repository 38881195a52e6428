/*
 * Holds either a Failure or the raw JSON of a successful answer, never both. It deserialises that
 * JSON on demand into the typed results the getters return.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VelraDor.Interfaces;
using VelraDor.Model;

namespace VelraDor.EntryPoint
{
    /// <summary>
    /// The outcome of one call to the payment platform: a failure, or the platform's answer.
    /// </summary>
    public class SdkResponse
    {
        // Dates stay the strings the platform sent.
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        private readonly Failure? _failure;
        private readonly string _json;

        internal SdkResponse(Failure failure)
        {
            _failure = failure;
        }

        internal SdkResponse(string json)
        {
            _json = json;
        }

        public bool IsSuccess() => _failure == null;

        /// <summary>
        /// Callers must check IsSuccess first; on a successful response this throws.
        /// </summary>
        public Failure GetFailure() => _failure ?? throw new InvalidOperationException("The call succeeded.");

        /// <summary>
        /// An empty or missing body gives default, so a success with no content makes every getter
        /// return null.
        /// </summary>
        internal T Get<T>() => string.IsNullOrEmpty(_json) ? default : JsonConvert.DeserializeObject<T>(_json, Settings);

        /// <summary>
        /// A missing field also reads as null.
        /// </summary>
        internal string Get(string name) => Get<JObject>()?.Value<string>(name);

        public TransactionList GetTransactionList() => Get<TransactionList>();

        public List<PayMethod> GetPayMethods() => Get<List<PayMethod>>();

        public string GetBarcode() => Get("Barcode");

        public string GetPaymentAddingUrl() => Get("Url");
    }
}

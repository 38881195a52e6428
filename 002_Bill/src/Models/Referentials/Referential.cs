using System.Threading.Tasks;
using Bill.Models.Services;
using Bill.Services;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Bill.Models.Referentials
{
    /// <summary>
    /// The cached state (CRC and timestamp) of one list sent with a request, so that the server
    /// answers with the list only when it changed.
    /// </summary>
    public class Referential
    {
        [JsonProperty(PropertyName = "CRC")]
        public long CRC { get; set; }

        [JsonProperty(PropertyName = "TIMESTAMP_DONNEE")]
        public long DataTimeStamp { get; set; }

        /// <summary>The cached state of the descriptor's list; null (the list is not asked) when <paramref name="isAsked"/> is false.</summary>
        public static async Task<Referential> Create(ServiceDescriptor descriptor, bool isAsked)
        {
            if (!isAsked)
                return null;

            var crcInfo = await DependencyService.Get<CRCCacheService>().GetCRCInfoAsync(descriptor);
            return new Referential { CRC = crcInfo.crc, DataTimeStamp = crcInfo.DataTimeStamp.GetValueOrDefault() };
        }

        /// <summary>A list asked as if nothing were cached: the server sends it whatever it holds.</summary>
        public static Referential CreateForInitialization()
        {
            return new Referential();
        }
    }
}

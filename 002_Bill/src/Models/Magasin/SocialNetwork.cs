/*
 * Social network link of a store: the raw TYPE string and ID come from JSON, and an enum view, an
 * icon name and a French description are derived from the type. The derived members carry
 * JsonIgnore, so they are never written out.
 */
using System;
using Newtonsoft.Json;


using static Bill.App;

namespace Bill.Models.Magasin
{
    public class SocialNetwork
    {
        [JsonProperty(PropertyName = "TYPE")]
        public string Type { get; set; }

        /// <summary>
        /// Enum.TryParse is case-sensitive here, so FACEBOOK matches but facebook falls back to
        /// UNKNOWN; null text also gives UNKNOWN.
        /// </summary>
        [JsonIgnore]
        public SocialNetworkType TypeEnum => System.Enum.TryParse(this.Type, out SocialNetworkType result) ? result : SocialNetworkType.UNKNOWN;

        [JsonProperty(PropertyName = "ID")]
        public string Id { get; set; }

        [JsonIgnore]
        public string Image {
            get
            {
                // Unknown or unmatched types give null, so callers must handle a missing icon.
                switch (TypeEnum)
                {
                    case SocialNetworkType.FACEBOOK:
                        return "icn_facebook";
                    case SocialNetworkType.INSTAGRAM:
                        return "icn_instagram";
                    case SocialNetworkType.PINTEREST:
                        return "icn_pinterest";
                    case SocialNetworkType.TWITTER:
                        return "icn_twitter";
                    default:
                        return null;
                }
            }
        }

        [JsonIgnore]
        public string Description
        {
            get
            {
                // {0} receives the network name, so TWITTER gives Visitez notre page Twitter;
                // other types return null.
                string baseDescription = @"Visitez notre page {0}";
                switch (TypeEnum)
                {
                    case SocialNetworkType.FACEBOOK:
                        return string.Format(baseDescription, "Facebook");
                    case SocialNetworkType.INSTAGRAM:
                        return string.Format(baseDescription, "Instagram");
                    case SocialNetworkType.PINTEREST:
                        return string.Format(baseDescription, "Pinterest");
                    case SocialNetworkType.TWITTER:
                        return string.Format(baseDescription, "Twitter");
                    default:
                        return null;
                }
            }
        }
    }
}

/*
 * Reads the device's cached store list and its CRC for LISTE_MAGASINS through the registered
 * CRCCacheService, blocking the caller on each async cache call with AsyncHelper.RunSync. GetCRCs
 * wraps the cached CRC in LocalCRCs, and GetMagasins returns the cached list unchanged.
 */
using System.Collections.Generic;
using Bill.Core;
using Bill.Models.Magasin;
using Bill.Models.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(Bill.Services.LocalDataService))]

namespace Bill.Services
{
    /// <summary>
    /// The store list kept on the device (the LISTE_MAGASINS referential), for store selection
    /// without network.
    /// </summary>
    public class LocalDataService
    {
        public class LocalCRCs
        {
            public long CRC_MAGASINS { get; set; }
        }

        public LocalCRCs GetCRCs()
        {
            CRCCacheService.CRCInfo crcInfo = null;
            AsyncHelper.RunSync(async () => crcInfo = await DependencyService.Get<CRCCacheService>().GetCRCInfoAsync(ServiceDescriptor.LISTE_MAGASINS));
            return new LocalCRCs { CRC_MAGASINS = crcInfo.crc };
        }

        public List<MagasinSearchResult> GetMagasins()
        {
            List<MagasinSearchResult> magasins = null;
            // Only the cache is asked here, through Get rather than GetOrFetchAsync, so no fetch
            // is requested.
            AsyncHelper.RunSync(async () => magasins = await DependencyService.Get<CRCCacheService>().Get<List<MagasinSearchResult>>(ServiceDescriptor.LISTE_MAGASINS));
            return magasins;
        }
    }
}

using System.Threading.Tasks;
using Bill.Models.Magasin;
using Bill.Models.Services;
using Bill.Services;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.Models.Referentials
{
    /// <summary>
    /// Stores the lists a server answer carries in the CRC cache, each under its service.
    /// </summary>
    public static class ReferentialsUtils
    {
        public static async Task UpdateReferentials(ReferentialList sent, ReferentialsData received)
        {
            if (received == null)
                return;

            await Update(ServiceDescriptor.LISTE_SERVICES, sent?.Services, received.Services);
            await Update(ServiceDescriptor.LISTE_MAGASINS, sent?.Magasins, received.Magasins);
            await Update(ServiceDescriptor.MON_MAGASIN, sent?.MonMagasin, received.MonMagasin);
            await Update(ServiceDescriptor.LISTE_PROSPECTUS, sent?.Prospectus, received.Prospectus);
            await Update(ServiceDescriptor.LISTE_DOCUMENTS, sent?.Documents, received.Documents);
            await Update(ServiceDescriptor.MON_COMPTE_INFORMATIONS, sent?.Fidelity, received.Compte);
            await Update(ServiceDescriptor.GET_VERSION_SERVEUR, sent?.VersionServeur, received.VersionServeur);
            await Update(ServiceDescriptor.LISTE_BANNERS, sent?.Banners, received.Bannieres);
            await Update(ServiceDescriptor.LISTE_BANNERS_GAME, sent?.BannersGame, received.BannieresJeu);
            await Update(ServiceDescriptor.LISTE_VOUCHER, sent?.BonsAchat, received.BonsAchat);
        }

        /// <summary>
        /// Asks the lists for the current store (MAJ_MAGASINS with the store already chosen) and
        /// stores what comes back; null when the call fails.
        /// </summary>
        public static async Task<ReferentialsData> GetAndUpdateReferentials(ReferentialList referentials)
        {
            var payload = new MajMagasinPayload { NoMagasin = App.AppContext.IdMagasin, Referentials = referentials };
            var response = await DependencyService.Get<HttpService>().Post<MajMagasinResponse>(ServiceDescriptor.MAJ_MAGASINS, payload);
            if (response == null || !response.IsSuccessfull())
                return null;

            await UpdateReferentials(referentials, response.Data);
            return response.Data;
        }

        /// <summary>
        /// A list with the CRC that was sent is unchanged. A changed list replaces the cached one;
        /// a changed list without data (the account after the card is removed) is deleted, and its
        /// listeners are told either way.
        /// </summary>
        static async Task Update<T>(ServiceDescriptor descriptor, Referential sent, ReferentialData<T> received) where T : class
        {
            if (received == null || (sent != null && sent.CRC != 0 && sent.CRC == received.CRC))
                return;

            var crcCacheService = DependencyService.Get<CRCCacheService>();
            if (received.Data != null)
            {
                await crcCacheService.InsertAsync(descriptor, received.CRC, received.Data, received.DataTimeStamp);
            }
            else
            {
                await crcCacheService.DeleteAsync(descriptor);
                Messenger.Default.Send(descriptor);
            }
        }
    }
}

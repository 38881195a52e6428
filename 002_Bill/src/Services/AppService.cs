using System.Threading.Tasks;
using Bill.Models.Magasin;

namespace Bill.Services
{
    /// <summary>
    /// Store and account of the context read back from the cache, for a start where the store
    /// id itself was not kept.
    /// </summary>
    public static class AppService
    {
        public static async Task<Magasin> UpdateMagasinAndAccountInfo()
        {
            await App.AppContext.ReloadCurrentMagasin();
            await App.AppContext.ReloadCurrentAccount();
            return App.AppContext.CurrentMagasin;
        }
    }
}

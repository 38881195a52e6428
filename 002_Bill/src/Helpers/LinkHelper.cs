using Bill.Services.ActionForSocialNetwork;
using Xamarin.Forms;

namespace Bill.Helpers
{
    /// <summary>
    /// Ouvre l application d un partenaire si elle est installee, sinon sa page de boutique
    /// </summary>
    public class LinkHelper
    {
        public void OpenURL(string storeUrl, string appUrl)
        {
            DependencyService.Get<IUrlScheme>().ExecuteUrlScheme(appUrl, storeUrl);
        }
    }
}

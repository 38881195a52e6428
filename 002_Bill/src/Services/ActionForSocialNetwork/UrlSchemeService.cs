/*
 * Builds an app deep link and a web address for a page id on one of four networks, then hands both
 * to the platform's IUrlScheme.
 */
using static Bill.App;
using Xamarin.Forms;

namespace Bill.Services.ActionForSocialNetwork
{
    /// <summary>
    /// Opens a store's social network page in the network's app, or in the browser when the app
    /// is missing.
    /// </summary>
    public static class UrlSchemeService
    {
        public static void openSocialNetworkUrl(string id, SocialNetworkType type)
        {
            string appUrl, browserUrl;
            switch (type)
            {
                case SocialNetworkType.FACEBOOK:
                    appUrl = $"fb://page/{id}";
                    browserUrl = $"https://www.facebook.com/{id}";
                    break;
                case SocialNetworkType.INSTAGRAM:
                    appUrl = $"instagram://user?username={id}";
                    browserUrl = $"https://www.instagram.com/{id}";
                    break;
                case SocialNetworkType.PINTEREST:
                    appUrl = $"pinterest://www.pinterest.com/{id}";
                    browserUrl = $"https://www.pinterest.com/{id}";
                    break;
                case SocialNetworkType.TWITTER:
                    appUrl = $"twitter://user?screen_name={id}";
                    browserUrl = $"https://twitter.com/{id}";
                    break;
                default:
                    return;
            }
            DependencyService.Get<IUrlScheme>().ExecuteUrlScheme(appUrl, browserUrl);
        }
    }
}

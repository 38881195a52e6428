/*
 * Runs a URL scheme given an app URL and a browser URL.
 */
namespace Bill.Services.ActionForSocialNetwork
{
    public interface IUrlScheme
    {
        void ExecuteUrlScheme(string _urlApp, string _urlBrowser);
    }
}

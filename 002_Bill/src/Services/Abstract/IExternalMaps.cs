/*
 * Opens an external maps app toward a place given either by coordinates or by a postal address,
 * with a travel mode that defaults to Default. Each call returns a task whose bool reports the
 * outcome.
 */
using System.Threading.Tasks;

namespace Bill.Services.Abstract
{
    public interface IExternalMaps
    {
        Task<bool> NavigateTo(
            string name,
            double latitude,
            double longitude,
            NavigationType navigationType = NavigationType.Default);

        Task<bool> NavigateTo(
            string name,
            string street,
            string city,
            string state,
            string zip,
            string country,
            string countryCode,
            NavigationType navigationType = NavigationType.Default);
    }

    public enum NavigationType
    {
        Default,
        Driving,
        Walking
    }
}

/*
 * Platform hook called to handle the Android back action.
 */
namespace Bill.Services.Abstract
{
    public interface IAndroidBackGestion
    {
        void BackGestionAndroid();
    }
}

/*
 * Platform device facts as strings, such as ids, OS, model and app versions. It also offers a
 * device-type check and a call that kills the app.
 */
namespace Bill.Services.DeviceInfo
{
    public interface IDeviceInfo
    {
        string GenerateDeviceId();

        string OSCode();

        string PhoneModel();

        string OSVersion();

        string AppVersion();

        string AppVersionCode();

        bool IsGalmetroDevice();

        void KillApp();
    }
}

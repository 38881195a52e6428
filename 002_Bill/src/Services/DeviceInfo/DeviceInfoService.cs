using Xamarin.Forms;

[assembly: Dependency(typeof(Bill.Services.DeviceInfo.DeviceInfoService))]

namespace Bill.Services.DeviceInfo
{
    /// <summary>
    /// The device facts the app sends and checks, read from the platform's IDeviceInfo; the
    /// device id is generated once per run.
    /// </summary>
    public class DeviceInfoService
    {
        string _deviceId;

        static IDeviceInfo Device => DependencyService.Get<IDeviceInfo>();

        public string GetDeviceId() => _deviceId ??= Device.GenerateDeviceId();

        public string GetOSCode() => Device.OSCode();

        public string GetPhoneModel() => Device.PhoneModel();

        public string GetOSVersion() => Device.OSVersion();

        public string GetAppVersion() => Device.AppVersion();

        public string GetAppVersionCode() => Device.AppVersionCode();

        public bool IsGalmetroDevice() => Device.IsGalmetroDevice();
    }
}

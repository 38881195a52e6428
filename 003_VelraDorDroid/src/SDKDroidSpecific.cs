/*
 * Registers each Android service with DependencyService and initializes networking, so the
 * platform interfaces can be resolved afterwards.
 */
using VelraDor.Utils;

namespace VelraDor.Droid
{
    public static class SDKDroidSpecific
    {
        public static void Initialize()
        {
            SdkLog.Log("Init ANDROID", "Init Android");
            NetworkUtils.Init();
            DeviceFingerprint.Initialize();
            PlatformEncryptionKeyHelper.Initialize();
            SecurityHelper.Initialize();
        }
    }
}

// Stand-in for Mono.Android's Android.Content.PM.PackageManager: the device's package manager.
namespace Android.Content.PM
{
    public partial class PackageManager
    {
    }
}

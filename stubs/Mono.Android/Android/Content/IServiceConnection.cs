// Stand-in for Android.Content.IServiceConnection: the connection to a bound service (named by the binding only).
using Android.Runtime;

namespace Android.Content
{
    public interface IServiceConnection : IJavaObject
    {
    }
}

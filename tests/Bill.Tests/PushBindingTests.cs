using System.Linq;
using Android.Runtime;
using Bill.Droid;
using Xunit;

namespace Bill.Tests
{
    /// <summary>The push-marketing binding (001) as the app's INorlavexService reaches it: the SDK's answers back.</summary>
    public class PushBindingTests
    {
        [Fact]
        public void DeviceIdComesBackThroughTheCallbackHandedToTheSdk()
        {
            string received = null;
            new NorlavexNativeService().GetMobinauteID(id => received = id);

            JavaCall asked = JavaSide.Calls.Last(c => c.MethodName == "getDeviceId");
            JavaSide.CallBack((IJavaObject)asked.Arguments.Single(), "onResult", "5f3a9c");

            Assert.Equal("5f3a9c", received);
        }
    }
}

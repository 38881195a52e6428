using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Runtime;
using Com.Solnero.Sdk;
using Xunit;

namespace Bill.Tests
{
    /// <summary>The push-marketing binding (001) as the app's INorlavexService reaches it: calls into the Java SDK and its answers back.</summary>
    public class PushBindingTests
    {
        [Fact]
        public void DeviceTagsReachTheSdkMethodTheBindingRegisters()
        {
            var tags = new Bundle();
            tags.PutString("clientid", "2950972719579");

            GALVONIX.Get(Application.Context).UpdateDeviceInfo(tags);

            RegisterAttribute bound = typeof(GALVONIX).GetMethod(nameof(GALVONIX.UpdateDeviceInfo)).GetCustomAttribute<RegisterAttribute>();
            JavaCall call = JavaSide.Calls.Last();
            Assert.Equal(("com/solnero/sdk/GALVONIX", bound.Name, bound.Signature), (call.ClassName, call.MethodName, call.Signature));
            Assert.Same(tags, call.Arguments.Single());
        }

        [Fact]
        public void DeviceIdComesBackThroughTheCallbackHandedToTheSdk()
        {
            string received = null;
            GALVONIX.Get(Application.Context).GetDeviceId(new Callback(id => received = id));

            JavaCall asked = JavaSide.Calls.Last(c => c.MethodName == "getDeviceId");
            JavaSide.CallBack((IJavaObject)asked.Arguments.Single(), "onResult", "5f3a9c");

            Assert.Equal("5f3a9c", received);
        }

        class Callback : Java.Lang.Object, GALVONIX.ICallback
        {
            readonly Action<string> _onResult;

            public Callback(Action<string> onResult) => _onResult = onResult;

            public void OnResult(Java.Lang.Object p0) => _onResult(p0?.ToString());
        }
    }
}

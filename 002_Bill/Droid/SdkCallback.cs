using System;
using Com.Solnero.Sdk;

namespace Bill.Droid
{
    /// <summary>An answer of the SDK (an id, a push token) as text.</summary>
    public class SdkCallback : Java.Lang.Object, GALVONIX.ICallback
    {
        readonly Action<string> _onResult;

        public SdkCallback(Action<string> onResult) => _onResult = onResult;

        public void OnResult(Java.Lang.Object p0) => _onResult(p0?.ToString());
    }
}

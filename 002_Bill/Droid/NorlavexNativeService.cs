/*
 * Forwards the app's tracking calls to the GALVONIX SDK object, which is fetched from the
 * application context on first use and kept in _sdk. Device info is copied pair by pair into a
 * Bundle of strings, so a repeated key keeps its last value. The device id request answers through
 * SdkCallback.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Bill.Services;
using Com.Solnero.Sdk;

namespace Bill.Droid
{
    /// <summary>The push-marketing SDK (its GALVONIX binding) behind the app's NorlavexService.</summary>
    public class NorlavexNativeService : INorlavexService
    {
        GALVONIX _sdk;

        /// <summary>
        /// The SDK object is fetched only when _sdk is still null, so every call after the first
        /// reuses it.
        /// </summary>
        GALVONIX Sdk => _sdk ??= GALVONIX.Get(Android.App.Application.Context);

        public void SendDeviceInfo(List<KeyValuePair<string, string>> values)
        {
            var tags = new Bundle();
            foreach (KeyValuePair<string, string> value in values)
                tags.PutString(value.Key, value.Value);
            Sdk.UpdateDeviceInfo(tags);
        }

        public void TrackEvent(long idEvent) => Sdk.TrackEvent(idEvent);

        public void TrackViewAppear(string nameView) => Sdk.TrackViewAppear(nameView);

        public void TrackViewDisappear(string nameView) => Sdk.TrackViewDisappear(nameView);

        public void GetMobinauteID(Action<string> onGetMobinauteCompleted) => Sdk.GetDeviceId(new SdkCallback(onGetMobinauteCompleted));
    }
}

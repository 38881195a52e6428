/*
 * Tracking contract that sends device key-value pairs and tracks events by id and views as they
 * appear and disappear. It returns an identifier through a callback.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Bill.Services
{
    public interface INorlavexService
    {
        void SendDeviceInfo(List<KeyValuePair<string, string>> values);
        void TrackEvent(long idEvent);
        void TrackViewAppear(string nameView);
        void TrackViewDisappear(string nameView);
        void GetMobinauteID(Action<string> onGetMobinauteCompleted);
    }
}

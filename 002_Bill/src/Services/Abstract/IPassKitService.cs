/*
 * Wallet pass contract with availability checks, a call that shows a pass from bytes, and a close
 * event.
 */
using System;

namespace Bill.Services.Abstract
{
    public interface IPassKitService
    {
        bool IsPasskitAvailable();
        bool IsAlreadyAdded();
        void ShowPasskitView(byte[] data);
        event EventHandler ViewDidClose;
    }
}

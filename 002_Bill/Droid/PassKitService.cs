using System;
using System.IO;
using Bill.Services.Abstract;
using Xamarin.Essentials;

namespace Bill.Droid
{
    /// <summary>
    /// Android has no PassKit: no pass is ever in it, and a pass is handed as a file to whichever
    /// app the phone has for passes.
    /// </summary>
    public class PassKitService : IPassKitService
    {
        public bool IsPasskitAvailable() => false;

        public bool IsAlreadyAdded() => false;

        public void ShowPasskitView(byte[] data)
        {
            string path = Path.Combine(FileSystem.CacheDirectory, "carte.pkpass");
            File.WriteAllBytes(path, data);
            new OpenFileHelper().OpenFileFromPath(path, "application/vnd.apple.pkpass");
        }

        // No in-app pass view opens on Android, so none closes.
        public event EventHandler ViewDidClose
        {
            add { }
            remove { }
        }
    }
}

/*
 * Wraps the platform implementation of OpenFileService.IOpenFileHelper, which is fetched from
 * DependencyService when the wrapper is created, and forwards each file-open request with its path
 * and MIME type.
 */
using Xamarin.Forms;

namespace Bill.Services
{
    public class OpenFileService
    {
        public interface IOpenFileHelper
        {
            void OpenFileFromPath(string filePath, string mimeType);
        }
    }

    internal class OpenFileHelper : OpenFileService.IOpenFileHelper
    {
        OpenFileService.IOpenFileHelper openFileHelper = DependencyService.Get<OpenFileService.IOpenFileHelper>();
        public void OpenFileFromPath(string filePath, string mimeType)
        {
            openFileHelper.OpenFileFromPath(filePath, mimeType);
        }
    }
}

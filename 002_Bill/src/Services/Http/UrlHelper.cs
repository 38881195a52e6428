using Bill.Data;
using Newtonsoft.Json;
using PCLStorage;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Bill.Services.Http
{
    /// <summary>
    /// Classe utilitaires pour les Urls
    /// </summary>
    public class UrlHelper
    {

        /// <summary>
        /// Clé de l'ID de magasin courant à remplacer dans des Url paramétrées
        /// </summary>
        public const string NO_MAG_KEY = "*NO_MAGASIN*";

        /// <summary>
        /// Clé de l'ID de Token à remplacer dans des Url paramétrées
        /// </summary>
        public const string NO_JETON_KEY = "*NO_JETON*";

        /// <summary>
        /// Clé du NoFideliteClient à remplacer dans des Url paramétrées
        /// </summary>
        public const string NO_FID_KEY = "*NO_FID*";

        private static readonly string[] LST_SCHEMES_ALLOWED = new string[2] { "http", "https" };

        /// <summary>
        /// Téléchargement d'un fichier sur une Url en utilisant les API système de type Native FIle I/O.
        /// </summary>
        /// <param name="url">Url du fichier à télécharger</param>
        /// <param name="fileName">Nom du fichier une fois téléchargé.</param>
        /// <param name="replaceOldFile">Si true, remplacer le fichier existant sinon ne rien toucher</param>
        /// <returns></returns>
        public static async Task<string> DownloadFileAsync(string url, string fileName, bool replaceOldFile = true)
        {
            //Creation file do be downloaded
            IFolder folder = FileSystem.Current.LocalStorage;

            // The file goes into the PCLStorage SpecialFolder local folder; the FileSystem folder
            // above is not used for the write.
            var local = SpecialFolder.Current.Local;

            System.Net.Http.HttpClient syncClient = new System.Net.Http.HttpClient();

            // The whole body is buffered in memory before anything is written. An HTTP failure
            // throws here, before the file is created or emptied.
            var data = await syncClient.GetByteArrayAsync(url);

            IFile file;

            // With ReplaceExisting the same name always maps to the same path. With
            // GenerateUniqueName an existing file stays untouched and the new one gets another
            // name, so callers must use the returned path.
            if (replaceOldFile)
            {
                file = await local.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);
            }
            else
            {
                file = await local.CreateFileAsync(fileName, CreationCollisionOption.GenerateUniqueName);
            }

            // The stream is disposed before the path is returned, so the file is flushed and
            // closed when the caller reads it.
            using (var stream = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
            {
                await stream.WriteAsync(data, 0, data.Length);
            }

            // This is the real path, which can differ from fileName when a unique name was
            // generated.
            return file.Path;
        }

        /// <summary>
        /// Génère une Url en remplaçant les arguments KeyReplacement par des valeurs payload de l'application
        /// </summary>
        /// <param name="urlBrut">Modèle de l'url brute, par exemple "http://url.example/*NO_MAGASIN*/Resource.js"</param>
        /// <returns>Par exemple "http://url.example/0123/Resource.js"</returns>
        public static string UrlEncode(string urlBrut)
        {
            var url = urlBrut;
            // A null template is returned unchanged rather than throwing on Contains.
            if (url == null) return url;
            if (url.Contains(UrlHelper.NO_MAG_KEY))
            {
                url = url.Replace(UrlHelper.NO_MAG_KEY, App.AppContext.CurrentMagasin?.Id ?? string.Empty);
            }
            if (url.Contains(UrlHelper.NO_JETON_KEY))
            {
                // Replace receives the token as is; only the store and card values get an
                // empty-string fallback.
                url = url.Replace(UrlHelper.NO_JETON_KEY, App.AppContext.Token);
            }
            if (url.Contains(UrlHelper.NO_FID_KEY))
            {
                // Every occurrence of each key is replaced, not just the first.
                url = url.Replace(UrlHelper.NO_FID_KEY, App.AppContext.FidelityCardNumber ?? string.Empty);
            }
            return url;
        }

        /// <summary>
        /// Check if url is well formated
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool CheckWebUrl(ref string url)
        {
            //Try to parse
            if (url.StartsWith("www.", StringComparison.Ordinal))
            {
                url = LST_SCHEMES_ALLOWED.First() + "://" + url;
            }

            Uri uri;
            // All three checks must pass. A relative path, badly escaped text or a scheme such as
            // "ftp" or "mailto" returns false.
            var result = Uri.TryCreate(url, UriKind.Absolute, out uri)
                    && uri.IsWellFormedOriginalString()
                    && LST_SCHEMES_ALLOWED.Contains(uri.Scheme);

            return result;
        }
    }
}

using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Bill.Models.Services;
using Xamarin.Forms;
using FFImageLoading;
using FFImageLoading.Cache;
using System.Collections.Generic;
using Bill.Services.DeviceInfo;
using Bill.Services.PaiementMobile;

namespace Bill.Services
{
    /// <summary>
    /// Preferences hold small strings, and files without an extension under AppDataDirectory hold
    /// JSON blobs. The semaphore serialises only file access.
    /// </summary>
    public class CacheService
    {
        #region Singleton

        private static CacheService _current;
        /// <summary>
        /// Lazy creation is not synchronised, so two threads reaching it first could each create an
        /// instance.
        /// </summary>
        public static CacheService Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new CacheService();
                }

                return _current;
            }
        }

        private string _rootFolder => FileSystem.AppDataDirectory;
        private SemaphoreSlim _writeAccessSemaphore = new SemaphoreSlim(1, 1);

        #endregion

        #region Cache Mobile Version

        private const string CacheMobileVersionKey = "CacheMobileVersion";
        private string _cacheMobileVersion;

        /// <summary>
        /// Returns true when no version has been stored yet, so a first install never counts as
        /// stale. It returns false only when the stored code differs from the running one.
        /// </summary>
        internal bool CheckCacheMobileVersionConsistency()
        {
            if(_cacheMobileVersion == null)
            {
                _cacheMobileVersion = GetStringValueIfExist(CacheMobileVersionKey);
            }
            var appVersionCode = DependencyService.Get<DeviceInfoService>().GetAppVersionCode();
            if(_cacheMobileVersion != null && _cacheMobileVersion != appVersionCode)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Effectue un nettoyage du cache pour la nouvelle version de mc
        /// </summary>
        /// <param name="byPassExceptions">Permet de forcer un cache à blanc</param>
        /// <returns>RetourErreur</returns>
        public async Task<string> ClearOldVersionData(bool byPassExceptions = false)
        {
            try
            {
                // NetworkAccess is ordered Unknown, None, Local, ConstrainedInternet, Internet.
                // Only full Internet passes this check.
                if (Connectivity.NetworkAccess <= NetworkAccess.ConstrainedInternet)
                {
                    return "Vous devez être connecté à internet pour profiter de la nouvelle version de l'application";
                }

                // These keys and file names survive the clean. Preferences with these keys are
                // restored, and extension-less files with these names are kept.
                var exceptions = new List<string>()
                {
                    "Token",
                    "IdMagasin",
                    "IsDoneTuto",
                    "IsDoneBonsTuto",
                    "CURRENT_CONFIG_KEY",
                    ServiceDescriptor.MON_COMPTE_INFORMATIONS.DataBlobName,
                    ServiceDescriptor.MON_COMPTE_INFORMATIONS.CrcBlobName,
                    "PaiementMobile"
                };

                exceptions.AddRange(NotificationService.AllKeys);

                if (byPassExceptions)
                {
                    // A non-null empty list clears everything, including PaiementMobile, because
                    // ClearCacheAsync only skips that clear when the name is listed.
                    await ClearCacheAsync(new List<string>());
                }
                else
                {
                    await ClearCacheAsync(exceptions);
                }

                // The version is stored only after the clear completes. Because ClearCacheAsync
                // catches its own errors, the version is updated even when that clear failed.
                UpdateCurrentCacheMobileVersion();
                return null;
            }
            catch (Exception)
            {
                return "Erreur lors de la mise de la version";
            }
        }

        internal void UpdateCurrentCacheMobileVersion()
        {
            var version = DependencyService.Get<DeviceInfoService>().GetAppVersionCode();
            _cacheMobileVersion = version;
            AddValueString<string>(CacheMobileVersionKey, version);
        }

        #endregion

        /// <summary>
        /// Permet de recupérer une string stockée
        /// </summary>
        /// <param name="key">clé de la valeur</param>
        /// <returns>Objet null si non existant</returns>
        public string GetStringValueIfExist(string key)
        {
            return Preferences.Get(key, null);
        }

        /// <summary>
        /// Permet d'ajouter des données à la clé spécifié.
        /// </summary>
        public void AddValueString<T>(string key, T value)
        {
            // Everything is stored through ToString, so a null value throws here.
            Preferences.Set(key, value.ToString());
        }

        /// <summary>
        /// Permet de supprimer des données associés à la clé spécifié.
        /// </summary>
        public void DeleteValueString(string key)
        {
            Preferences.Remove(key);
        }

        /// <summary>
        /// Permet de recupérer une string stockée de manière sécurisée dans un espace disque propre à l'os
        /// </summary>
        /// <param name="key">clé de la valeur</param>
        /// <returns>Objet null si non existant</returns>
        public Task<string> GetSecuredStringValueIfExist(string key)
        {
            return SecureStorage.GetAsync(key);
        }

        /// <summary>
        /// Permet d'ajouter des données à la clé spécifié.
        /// </summary>
        public Task AddSecuredValueString<T>(string key, string value)
        {
            return SecureStorage.SetAsync(key, value);
        }

        /// <summary>
        /// Permet de recupérer une liste stockée
        /// </summary>
        /// <param name="url">url principal</param>
        /// <param name="throwOnError">lève une exception le cas échéant</param>
        /// <returns>Objet null si non existant</returns>
        public async Task<T> GetDataIfExistAsync<T>(string url, bool throwOnError = false)
        {
            T response = default(T);
            try
            {
                // Readers never hold the semaphore. If a write is in progress they wait for it and
                // release at once, and a write starting after this check is not waited for.
                if (_writeAccessSemaphore.CurrentCount == 0)
                {
                    try
                    {
                        await _writeAccessSemaphore.WaitAsync();
                    }
                    finally
                    {
                        _writeAccessSemaphore.Release();
                    }
                }

                var fileName = Path.Combine(_rootFolder, url);
                if (File.Exists(fileName))
                {
                    string results;
                    using (var streamReader = new StreamReader(fileName))
                    {
                        results = await streamReader.ReadToEndAsync();
                    }
                    response = JsonConvert.DeserializeObject<T>(results);
                }
            }
            catch (Exception)
            {
                // Missing files give default(T) without error. Read or parse failures also give
                // default(T) unless throwOnError is set.
                if (throwOnError)
                {
                    throw;
                }
            }
            return response;
        }

        /// <summary>
        /// Permet d'ajouter des données à l'url spécifié.
        /// </summary>
        public async Task AddDataAsync<T>(string url, T data)
        {
            try
            {
                await _writeAccessSemaphore.WaitAsync();
                var fileName = Path.Combine(_rootFolder, url);
                // StreamWriter truncates, so a write interrupted midway leaves a partial file that
                // later reads fail to parse.
                using (var streamWriter = new StreamWriter(fileName))
                {
                    await streamWriter.WriteAsync(JsonConvert.SerializeObject(data));
                }
            }
            finally
            {
                _writeAccessSemaphore.Release();
            }
        }

        /// <summary>
        /// Permet de supprimer des données à l'url spécifié.
        /// </summary>
        public async Task DeleteDataAsync(string url)
        {
            try
            {
                await _writeAccessSemaphore.WaitAsync();
                var fileName = Path.Combine(_rootFolder, url);
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
            }
            finally
            {
                _writeAccessSemaphore.Release();
            }
        }

        /// <summary>
        /// Permet de supprimer les fichiers du cache
        /// </summary>
        /// <param name="listExceptions">Liste d'exceptions de fichiers a ne pas supprimer</param>
        /// <param name="clearImageCache">Boolean pour supprimer ou non le cache image</param>
        /// <returns>Taks</returns>
        public async Task ClearCacheAsync(List<string> listExceptions = null, bool clearImageCache = true)
        {
            bool semaphoreAcquired = false;
            try
            {
                var valuesToSaveAfterReset = new Dictionary<string, string>();
                // Excepted preferences are read into memory before Preferences.Clear wipes
                // everything, then written back.
                if (listExceptions != null)
                {
                    // cas particulier des fichier non json, on récupère les valeurs en mémoire
                    foreach (var key in listExceptions)
                    {
                        string val = GetStringValueIfExist(key);
                        if (val != null)
                        {
                            valuesToSaveAfterReset.Add(key, val);
                        }
                    }
                }

                // suppression des préférences
                Preferences.Clear();

                // on restaure les valeurs qu'on a sauvé juste au dessus
                foreach (var item in valuesToSaveAfterReset)
                {
                    AddValueString(item.Key, item.Value);
                }

                // suppression des json
                await _writeAccessSemaphore.WaitAsync();
                semaphoreAcquired = true;

                //Suppression seulement des fichiers sans extension (qui correspondent aux fichier json)
                foreach (var file in Directory.GetFiles(_rootFolder))
                {
                    var fileName = Path.GetFileName(file);

                    // Only extension-less files are JSON blobs. Files with an extension are kept
                    // whatever the exception list says.
                    if (String.IsNullOrEmpty(Path.GetExtension(file)))
                    {
                        if (listExceptions == null || !listExceptions.Contains(fileName))
                        {
                            File.Delete(file);
                        }
                    }
                }

                // suppression des prospectus
                if (Directory.Exists(Path.Combine(FileSystem.AppDataDirectory, "Prospectus")))
                {
                    Directory.Delete(Path.Combine(FileSystem.AppDataDirectory, "Prospectus"), true);
                }

                if (clearImageCache)
                {
                    await ImageService.Instance.InvalidateCacheAsync(CacheType.All);
                }

                DependencyService.Get<CRCCacheService>().ClearMemoryCache();

                // Mobile payment data lives in its own service and is cleared unless
                // "PaiementMobile" is excepted.
                if (listExceptions == null || !listExceptions.Contains("PaiementMobile"))
                {
                    await DependencyService.Get<PaiementMobileService>().ClearAsync();
                }

                Core.Logger.WriteLog("CACHE DELETED !");
            }
            catch (Exception e)
            {
                Core.Logger.WriteLog(string.Format("Error while clearing the cache: {0}", e));
            }
            finally
            {
                if (semaphoreAcquired)
                {
                    _writeAccessSemaphore.Release();
                }
            }
        }
    }
}

/*
 * Resolves which backend environment the app talks to and builds service addresses from it. The
 * selected configuration name lives in CurrentConfig, is loaded from the cache by Init and saved
 * by SelectCurrentConfigAsync. The URL, shop and build-environment lookups all compare it against
 * configuration names read from the application resources. GetBaseUrlByConfig is the shared step
 * behind the URL methods and may overwrite CurrentConfig in memory before it chooses.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using Bill.Core;
using Bill.Services;
using Bill.Services.DeviceInfo;
using VelraDor.Model;

namespace Bill.Tools.Framework
{
    public class ConfigurationSettings
    {
        /// <summary>
        /// These names are read from App.Current.Resources when the class is first used, so the
        /// application resources must already hold all six keys by then.
        /// </summary>
        private static string DEV_CONFIG = (string)App.Current.Resources["DEV_CONFIG"];
        private static string RCT_CONFIG = (string)App.Current.Resources["RCT_CONFIG"];
        private static string IMG_CONFIG = (string)App.Current.Resources["IMG_CONFIG"];
        internal static string PRD_CONFIG = (string)App.Current.Resources["PRD_CONFIG"];
        internal static string MOCK_CONFIG = (string)App.Current.Resources["MOCK_CONFIG"];
        internal static string MOCK_LOCAL_CONFIG = (string)App.Current.Resources["MOCK_LOCAL_CONFIG"];
        /// <summary>
        /// HasConfig accepts a cached value only if it appears in this list.
        /// </summary>
        public static List<string> ALL_CONFIGS = new List<string> { DEV_CONFIG, RCT_CONFIG, IMG_CONFIG, MOCK_CONFIG, MOCK_LOCAL_CONFIG, PRD_CONFIG };
        internal const string CURRENT_CONFIG_KEY = "CURRENT_CONFIG_KEY";
        public static string CurrentConfig { get; set; }        

        #region Urls handler
        /// <summary>
        /// Each URL method rebuilds the base on every call, so a configuration change or the device
        /// check takes effect on the next call. The base ends with a slash, so the relative path is
        /// appended directly.
        /// </summary>
        public static string AUTH_URL()
        {
            return GetBaseUrlByConfig() + "Authentification/Authentifier";
        }

        public static string MAGASINS_URL()
        {
            return GetBaseUrlByConfig() + "Authentification/RecupererMagasinsPublic";
        }

        public static string DEFAULT_URL()
        {
            return GetBaseUrlByConfig() + "Services/";
        }

        /// <summary>
        /// The address lookup; the local configuration's server answers it on this machine.
        /// </summary>
        public static string GEOPOSTAL_URL()
        {
            // Compares only against the local mock name and does not go through
            // GetBaseUrlByConfig, so neither the device check nor the IsMc18 branch affects it.
            return MOCK_LOCAL_CONFIG.Equals(CurrentConfig) ? "http://localhost:5000/search/" : "https://api-adresse.data.gouv.fr/search/";
        }
        #endregion

        #region Config handler

        internal static void Init()
        {            
            try
            {
                CurrentConfig = CacheService.Current.GetStringValueIfExist(CURRENT_CONFIG_KEY);
                // Only a missing value falls back to production. An empty string is kept and later
                // falls through to the production default in GetBaseUrlByConfig.
                if (CurrentConfig == null)
                {
                    CurrentConfig = PRD_CONFIG;
                }
            }
            catch(Exception ex)
            {
                Logger.WriteLog("Error on loading DEV/RCT/IMG/PRD context : " + ex.ToString());
                CurrentConfig = PRD_CONFIG;
            }
        }

        private static string GetBaseUrlByConfig()
        {
            // When IsMc18 is set, a fixed base is returned and CurrentConfig is ignored.
            if (App.AppContext.IsMc18)
            {
                return "http://intranet.example:7019/Mobile/api/";
            }

            // When IsGalmetroDevice is false, the selection is forced to production in memory
            // only. The cache keeps the previous value, so HasConfig and the next Init still see
            // it.
            if (!DependencyService.Get<DeviceInfoService>().IsGalmetroDevice())
                CurrentConfig = PRD_CONFIG;

            if (DEV_CONFIG.Equals(CurrentConfig))
            {
                return "https://dev.api.example/Mobile/api/";
            }
            else if (RCT_CONFIG.Equals(CurrentConfig))
            {
                return "https://recette.api.example/Mobile/api/";
            }
            else if (IMG_CONFIG.Equals(CurrentConfig))
            {
                return "https://image.api.example/Mobile/api/";
            }
            else if (PRD_CONFIG.Equals(CurrentConfig))
            {
                return "https://prod.api.example/Mobile/api/";
            }
            else if (MOCK_CONFIG.Equals(CurrentConfig))
            {
                return "https://mock.api.example/Mobile/api/";
            }
            else if (MOCK_LOCAL_CONFIG.Equals(CurrentConfig))
            {
                return "http://localhost:5000/Mobile/api/";
            }

            // A name that matches none of the six, such as an empty string, falls back to the
            // production base.
            return "https://prod.api.example/Mobile/api/";
        }

        public static string DEFAULT_SHOP()
        {
            // Reads CurrentConfig as it stands, so it reflects the device override only after a
            // URL method has run. The mock names and unknown values get the production code.
            if (DEV_CONFIG.Equals(CurrentConfig))
            {
                return "9999";
            }
            else if (RCT_CONFIG.Equals(CurrentConfig))
            {
                return "9985";
            }
            else if (IMG_CONFIG.Equals(CurrentConfig))
            {
                return "9997";
            }
            else if (PRD_CONFIG.Equals(CurrentConfig))
            {
                return "1431";
            }
            return "1431";
        }

        public static void SelectCurrentConfigAsync(string config)
        {
            // Runs synchronously: it updates memory first, then persists the name so that the next
            // Init restores it.
            CurrentConfig = config;
            CacheService.Current.AddValueString(CURRENT_CONFIG_KEY, config);
        }

        public static bool HasConfig()
        {
            var deviceConf = CacheService.Current.GetStringValueIfExist(CURRENT_CONFIG_KEY);
            return !string.IsNullOrEmpty(deviceConf) && ALL_CONFIGS.Contains(deviceConf);
        }

        public static BuildEnvironment GetBuildEnvironnementPM()
        {            
            // DEV and RCT both map to BuildEnvironment.DEV and IMG maps to RCT. The local mock
            // name falls through to UNKNOWN.
            if (DEV_CONFIG.Equals(CurrentConfig))
            {
                return BuildEnvironment.DEV;
            }
            else if (RCT_CONFIG.Equals(CurrentConfig))
            {
                return BuildEnvironment.DEV;
            }
            else if (IMG_CONFIG.Equals(CurrentConfig))
            {
                return BuildEnvironment.RCT;
            }
            else if (PRD_CONFIG.Equals(CurrentConfig))
            {
                return BuildEnvironment.PRD;
            }
            else if (MOCK_CONFIG.Equals(CurrentConfig))
            {
                return BuildEnvironment.MOCK;
            }

            return BuildEnvironment.UNKNOWN;
        }

        #endregion
    }
}

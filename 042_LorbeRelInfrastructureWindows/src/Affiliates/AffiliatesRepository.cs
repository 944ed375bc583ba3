/*
 * Reads a JSON dictionary of string settings from the common application data folder and caches
 * it, lazily, on the first access to any public member. UpdateValues takes four known keys out of
 * the dictionary, converts them to bool or string fields, and keeps the remaining entries for
 * GetValues. Every public member swallows exceptions and returns false, null or an empty
 * dictionary. A value that fails to convert leaves the cache unset, so the next access reads the
 * file again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Infrastructure.Common;

namespace LorbeRel.Infrastructure.Windows.Affiliates
{
    public class AffiliatesRepository : IAffiliatesRepository
    {
        private const string AffiliatesPath = "LorbeRel\\affiliates.json";
        private const string AffiliateBuildKey = "showAffIntro";
        private const string CustomBuildIdKey = "customBuild";
        private const string WifiSecEnabledKey = "wifiSecEnabled";
        private const string MeshnetBuildKey = "meshnetBuild";
        /// <summary>
        /// Null when the JsonFile could not be built; ReadValues then throws on the call and falls
        /// back to an empty dictionary.
        /// </summary>
        private readonly JsonFile<Dictionary<string, string>> _config;
        private Dictionary<string, string> _parameters;
        private bool _affiliateBuild;
        private string _customBuildId;
        /// <summary>
        /// Set only after all four keys convert, so one bad value (say "showAffIntro":"yes", which
        /// ChangeType cannot turn into a bool) gives the caller its default and the next call
        /// rereads the file.
        /// </summary>
        private bool _valuesRead;
        private bool _wifiSecEnabled;
        private bool _meshnetBuild;

        public AffiliatesRepository()
        {
            _config = GetAffiliateConfig();
            _affiliateBuild = false;
            _valuesRead = false;
        }

        public bool IsAffiliateBuild()
        {
            try
            {
                UpdateValues();
                return _affiliateBuild;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string CustomBuildId
        {
            get
            {
                try
                {
                    UpdateValues();
                    return _customBuildId;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public bool IsWifiSecEnabled
        {
            get
            {
                try
                {
                    UpdateValues();
                    return _wifiSecEnabled;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public bool IsMeshnetBuild
        {
            get
            {
                try
                {
                    UpdateValues();
                    return _meshnetBuild;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public Dictionary<string, string> GetValues()
        {
            try
            {
                UpdateValues();
                return _parameters;
            }
            catch (Exception)
            {
                return new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Any exception from building the path or the JsonFile yields null instead of failing the
        /// constructor.
        /// </summary>
        private JsonFile<Dictionary<string, string>> GetAffiliateConfig()
        {
            try
            {
                return new JsonFile<Dictionary<string, string>>(
                    Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AffiliatesPath));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void UpdateValues()
        {
            if (!_valuesRead)
            {
                // The dictionary is popped in place, so afterwards it holds only keys not read
                // into fields: {"showAffIntro":"true","region":"x"} gives _affiliateBuild true and
                // GetValues returns {"region":"x"}.
                var parameters = ReadValues();
                _affiliateBuild = PopValueIfExists<bool>(AffiliateBuildKey, parameters);
                _customBuildId = PopValueIfExists<string>(CustomBuildIdKey, parameters);
                _wifiSecEnabled = PopValueIfExists<bool>(WifiSecEnabledKey, parameters);
                _meshnetBuild = PopValueIfExists<bool>(MeshnetBuildKey, parameters);

                _parameters = parameters;
                _valuesRead = true;
            }
        }

        /// <summary>
        /// A missing key gives default(T), which is false for bool and null for string.
        /// Convert.ChangeType accepts "true" or "False" in any case for bool, and a value that will
        /// not convert throws before the key is removed.
        /// </summary>
        private T PopValueIfExists<T>(string key, IDictionary<string, string> values)
        {
            if (!values.ContainsKey(key))
            {
                return default;
            }

            var result = (T)Convert.ChangeType(values[key], typeof(T));
            values.Remove(key);
            return result;
        }

        private Dictionary<string, string> ReadValues()
        {
            try
            {
                // Exceptions from Read, including a call on a null _config, become an empty
                // dictionary, so every flag stays at its default.
                return _config.Read();
            }
            catch (Exception)
            {
                return new Dictionary<string, string>();
            }
        }
    }
}

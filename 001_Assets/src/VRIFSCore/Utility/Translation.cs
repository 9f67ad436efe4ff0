using System.Collections.Generic;
using ValviVik.Teldevik.Interface.Translation;
using UnityEngine;

namespace ValviVik.Teldevik.Utility
{
    //! @addtogroup Utility
    //! @{
    /*!
     * @addtogroup TeldevikModels Core Teldevik Model Classes
     *
     * The Teldevik Model Classes
     *
     * This section contains all of the classes used to describe various data objects which are returned to Assets from the Teldevik server.
     *
     * @{
     */

    /// <summary>
    /// Translation class that handles translateable language processing.
    /// </summary>
    public static class Translation
    {
        /// <summary>
        /// Gets or sets the current language.
        /// </summary>
        /// <value>The current set language.</value>
        public static string Language
        {
            get
            {
                if (string.IsNullOrEmpty(_language))
                {
                    _language = PlayerPrefs.GetString("Language", "English");
                    SelectLanguage(_language);
                }
                return _language;
            }
            set
            {
                if (_language == value) return;
                if (SelectLanguage(value))
                {
                    _language = value;
                    return;
                }
                if (_language != "English")
                {
                    _language = "English";
                    SelectLanguage(_language);
                }
            }
        }

        private static string _language;

        /// <summary>
        /// Indicates whether a localization has been loaded.
        /// </summary>
        public static bool localizationHasBeenSet = false;

        private static Dictionary<string, string> _dictionary = new Dictionary<string, string>();

        private static bool SelectLanguage(string language)
        {
            if (string.IsNullOrEmpty(language)) return false;
            
            var asset = Resources.Load("Localization/" + language, typeof(TextAsset)) as TextAsset;
            if (asset != null)
            {
                localizationHasBeenSet = true;
                Load(asset);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the language dictionary from the given TextAsset and makes it the active one.
        /// </summary>
        public static void Load(TextAsset asset)
        {
            ByteReader reader = new ByteReader(asset);
            Set(asset.name, reader.ReadDictionary());
        }

        /// <summary>
        /// Set the active language dictionary.
        /// </summary>
        public static void Set(string languageName, Dictionary<string, string> dictionary)
        {
            _language = languageName;
            PlayerPrefs.SetString("Language", _language);
            _dictionary = dictionary;
            localizationHasBeenSet = true;
        }

        //! Extension method that translates the given key to it's translated value for the given language.
        public static string Translate(this string key) { return Get(key); }
        //! Extension method that translates the given key to it's translated value for the given language. The values parameter can be used for interpolated values in the given string.
        public static string Translate(this string key, params string[] values) { return Get(key, values); }

        /// <summary>
        /// Localize the specified key.
        /// </summary>
        /// <param name="key">Key.</param>
        public static string Get(string key)
        {
            if (!localizationHasBeenSet) Language = PlayerPrefs.GetString("Language", Application.systemLanguage.ToString());

            string value;

            if (_dictionary.TryGetValue(key, out value)) return value;
            else return key;
        }

        /// <summary>
        /// Get the localized string if value exists, otherwise a placeholder value is returned.
        /// </summary>
        /// <returns>The default.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public static string GetDefault(string key, string defaultValue)
        {
            if (!localizationHasBeenSet) Language = PlayerPrefs.GetString("Language", Application.systemLanguage.ToString());

            string value;

            if (_dictionary.TryGetValue(key, out value)) return value;
            else return defaultValue;
        }

        /// <summary>
        /// Localize the specified key and format it with the specified values.
        /// </summary>
        public static string Get(string key, params string[] values)
        {
            var val = Get(key);
            return string.Format(val, values);
        }

        /// <summary>
        /// Localize the specified key and format it with the specified values.
        /// </summary>
        public static string Get(string key, object[] values)
        {
            var val = Get(key);
            return string.Format(val, values);
        }

        /// <summary>
        /// Check to see if the specified translation key exists.
        /// </summary>
        public static bool Exists(string key)
        {
            if (!localizationHasBeenSet) Language = PlayerPrefs.GetString("Language", "English");

            return _dictionary.ContainsKey(key);
        }
    }

    //! @}
    //! @}
}

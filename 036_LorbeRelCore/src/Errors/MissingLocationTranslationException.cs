using System;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// A location name has no translation for the culture.
    /// </summary>
    public class MissingLocationTranslationException : Exception
    {
        public MissingLocationTranslationException(string key, string cultureName)
            : base($"No translation of location '{key}' for culture '{cultureName}'.")
        {
            Key = key;
            CultureName = cultureName;
        }

        public string Key { get; }

        public string CultureName { get; }
    }
}

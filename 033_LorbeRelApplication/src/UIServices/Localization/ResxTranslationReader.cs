/*
 * Reads translations from a resx resource by key, in AppCultureProvider's culture; the initializer
 * adds it to the translation manager. A null or empty key gives an empty string without any
 * lookup, and an unknown key gives ResourceManager's null.
 */
using System.Reflection;
using System.Resources;
using LorbeRel.Application.Localization;
using LorbeRel.Application.Localization.Interfaces;

namespace LorbeRel.Application.UIServices.Localization;

public class ResxTranslationReader : ITranslationReader
{
    private readonly ResourceManager _resourceManager;

    public ResxTranslationReader(string baseName, Assembly assembly)
    {
        _resourceManager = new ResourceManager(baseName, assembly);
    }

    public string Translate(string key)
    {
        return string.IsNullOrEmpty(key) ? string.Empty : _resourceManager.GetString(key, AppCultureProvider.Culture);
    }
}

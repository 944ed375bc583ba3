/*
 * Reads translations from a .resx ResourceManager and returns "!key!" when a key has no string.
 */
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace LorbeRel.Application.Core.Services.Localization
{
    public class ResxTranslationReader : ITranslationReader
    {
        private readonly ResourceManager _resourceManager;

        public ResxTranslationReader(string baseName, Assembly assembly)
        {
            _resourceManager = new ResourceManager(baseName, assembly);
        }

        public object Translate(string key)
        {
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            var fallbackValue = $"!{key}!";

            // Lookups made off the UI thread run on the dispatcher through Invoke, which blocks
            // until they finish, so GetString uses the UI thread's CurrentUICulture. With no
            // current Application the dispatcher is null, this branch is still taken, and the
            // fallback is returned without reading resources.
            if (dispatcher?.Thread != Thread.CurrentThread)
            {
                return dispatcher?.Invoke(() => GetValue(key, fallbackValue), DispatcherPriority.ApplicationIdle) ?? fallbackValue;
            }

            return GetValue(key, fallbackValue)!;
        }

        private object GetValue(string key, object? fallbackValue)
        {
            return _resourceManager.GetString(key) ?? fallbackValue!;
        }
    }
}

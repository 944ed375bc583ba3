/*
 * Runs a callback on every TranslationManager language change. Each call attaches another handler,
 * and a null action is skipped.
 */
using System;
using TranslationManager = LorbeRel.Application.Localization.TranslationManager;

namespace LorbeRel.Application.Core.Services.Localization
{
    public class TranslationProvider : ITranslationProvider
    {
        public void ExecuteOnLanguageChanged(Action action)
        {
            TranslationManager.Instance.LanguageChanged += (_, _) => action?.Invoke();
        }
    }
}

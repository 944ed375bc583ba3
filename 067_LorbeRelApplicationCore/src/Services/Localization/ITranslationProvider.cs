/*
 * Lets callers register an action to run whenever the language changes.
 */
using System;

namespace LorbeRel.Application.Core.Services.Localization;

public interface ITranslationProvider
{
    void ExecuteOnLanguageChanged(Action action);
}

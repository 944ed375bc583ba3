/*
 * Builds a translation attribute from one or more translation keys, passing them to the base as
 * strings produced by BuildStringKeys.
 */
using LorbeRel.Application.Localization.Contracts;
using LorbeRel.Resources;

namespace LorbeRel.Core.Attributes;

[AttributeUsage(AttributeTargets.All)]
public sealed class TranslationKeyAttribute(params TranslationKeys[] translationKeys)
    : TranslationAttribute(BuildStringKeys(translationKeys));

/*
 * Attribute accepting ThemeKeys, applicable to any target, that hands BuildStringKeys' result to
 * TranslationAttribute.
 */
using LorbeRel.Application.Localization.Contracts;

namespace LorbeRel.Core.Contracts.Enums;

[AttributeUsage(AttributeTargets.All)]
public sealed class TranslationUiKeyAttribute(params ThemeKeys[] translationKeys) 
    : TranslationAttribute(BuildStringKeys(translationKeys)) { }

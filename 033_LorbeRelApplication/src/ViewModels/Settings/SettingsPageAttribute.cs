/*
 * Marks a class with the SettingType it serves as a page for. It may be applied only to classes,
 * and subclasses do not inherit it.
 */
using System;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Settings
{
    [System.AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SettingsPageAttribute : Attribute
    {
        public SettingType Setting { get; }

        public SettingsPageAttribute(SettingType setting)
        {
            Setting = setting;
        }
    }
}

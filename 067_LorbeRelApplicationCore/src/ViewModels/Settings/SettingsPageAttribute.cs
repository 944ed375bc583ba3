/*
 * Tags a settings page class with the SettingType it shows, at most once per class and not passed
 * on to subclasses, so that navigation can look the page up.
 */
using System;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Core.ViewModels.Settings;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class SettingsPageAttribute : Attribute
{
    public SettingType Setting { get; }

    public SettingsPageAttribute(SettingType setting)
    {
        Setting = setting;
    }
}

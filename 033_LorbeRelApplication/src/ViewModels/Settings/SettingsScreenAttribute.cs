/*
 * Tags a settings screen class with the SettingType it shows, so OpenSettings requests can be
 * matched to that screen.
 */
using System;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Settings;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class SettingsScreenAttribute : Attribute
{
    public SettingsScreenAttribute(SettingType setting)
    {
        Setting = setting;
    }

    public SettingType Setting { get; }
}

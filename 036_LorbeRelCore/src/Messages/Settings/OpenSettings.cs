/*
 * Value-type notification naming a setting to open. RequestedSetting is fixed at construction,
 * while Action stays settable. Copies made when the struct is passed do not share later changes.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Messages.Settings;

public struct OpenSettings(SettingType requestedSetting, string action) : IBaseEvent, INotification
{
    public readonly SettingType RequestedSetting { get; } = requestedSetting;
    public string Action { readonly get; set; } = action;
}

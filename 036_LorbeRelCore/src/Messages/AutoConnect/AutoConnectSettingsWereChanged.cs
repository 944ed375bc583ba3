using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.AutoConnect;

/// <summary>
/// AutoConnectSettingManager saved new auto-connect settings.
/// </summary>
public sealed record AutoConnectSettingsWereChanged : IUiEvent;

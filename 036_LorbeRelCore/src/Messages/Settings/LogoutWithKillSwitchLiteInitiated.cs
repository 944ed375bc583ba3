/*
 * Sealed event class with no data, named for a logout with Kill Switch Lite.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Settings;

public sealed class LogoutWithKillSwitchLiteInitiated : IBaseEvent;

using System;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Updates;

// Remove when updater service is fully operational and we no longer need sandbox fallback \o/
[Obsolete("Remove when updater service is fully operational and we no longer need sandbox fallback \\o/")]
public sealed class StartInteractiveUpdateFromSandbox : IUiEvent
{
}

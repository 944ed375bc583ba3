/*
 * UI event that carries a SetupExe flag, which is false unless set.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

public class DismissWifiSecNotification : IUiEvent
{
    public bool SetupExe { get; init; }
}

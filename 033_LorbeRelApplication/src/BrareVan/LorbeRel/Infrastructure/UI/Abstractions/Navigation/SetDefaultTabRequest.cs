using System;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

/// <summary>
/// Changes which main screen tab the next activation opens.
/// </summary>
public class SetDefaultTabRequest(Type tabType) : IEvent
{
    public Type TabType { get; } = tabType;
}

/*
 * Returns map pins asynchronously and raises events for bulk and single pin state changes.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Map;

namespace LorbeRel.Core.Interfaces.Map;

public interface IPinsService
{
    event EventHandler<Pin[]> PinsStatesChanged;
    event EventHandler<PinStateChangedEventArgs> PinStateChanged;
    Task<Pin[]> GetPins();
}

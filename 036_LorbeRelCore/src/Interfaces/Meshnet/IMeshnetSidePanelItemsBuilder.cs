/*
 * Builds the sequence of Meshnet side panel items asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMeshnetSidePanelItemsBuilder
{
    Task<IEnumerable<IMeshnetSidePanelItem>> Get();
}

using BrareVan.FendaTo.BridaLia.Models;

namespace BrareVan.FendaTo.BridaLia.Interfaces;

public interface IAutomationDataContextProvider
{
    /// <summary>
    /// The automation context of this run, or null outside test automation.
    /// </summary>
    AutomationDataContext? GetAutomationDataContext();
}

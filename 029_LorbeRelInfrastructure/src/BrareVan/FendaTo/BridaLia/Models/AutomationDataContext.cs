namespace BrareVan.FendaTo.BridaLia.Models;

/// <summary>
/// Test-automation data attached to analytics events; only test runs provide one.
/// </summary>
public sealed class AutomationDataContext
{
}

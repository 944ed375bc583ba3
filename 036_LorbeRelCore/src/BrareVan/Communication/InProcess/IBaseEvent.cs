namespace BrareVan.Communication.InProcess;

/// <summary>
/// Marker for every message that travels through the in-process event facade.
/// </summary>
public interface IBaseEvent
{
}

namespace BrareVan.FendaTo.BridaLia.Enums;

/// <summary>
/// Whether the server a connection went to is a physical or a virtual location, for analytics.
/// </summary>
public enum ServerType
{
    Unknown,
    Physical,
    Virtual
}

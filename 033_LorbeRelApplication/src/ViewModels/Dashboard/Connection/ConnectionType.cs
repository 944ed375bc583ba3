/*
 * Kinds of connection, with Unknown as the zero default value.
 */
namespace LorbeRel.Application.ViewModels.Dashboard.Connection
{
    public enum ConnectionType
    {
        Unknown = 0,
        Standard,
        Specialty,
        Meshnet,
    }
}

/*
 * Declares listing the security identifiers of all Windows users as strings.
 */
namespace LorbeRel.Infrastructure.WindowsRegistry
{
    public interface IWindowsUserRepository
    {
        string[] GetAllWindowsUsersSIDs();
    }
}

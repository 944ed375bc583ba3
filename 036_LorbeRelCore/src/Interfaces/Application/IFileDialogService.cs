/*
 * Returns one file name or an array of them, given a default extension and a filter string.
 */
namespace LorbeRel.Core.Interfaces.Application;

public interface IFileDialogService
{
    string[] GetFiles(string defaultExtension, string filter);

    string GetFile(string defaultExtension, string filter);
}

/*
 * Abstracts file-existence checks and path joining so that callers can substitute them.
 */
namespace LorbeRel.WinDivert.Utils.Interfaces
{
	public interface IIOInteractor
	{
		bool FileExists(string path);

		string Combine(string path1, string path2);
	}
}

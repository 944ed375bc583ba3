/*
 * Passes file-existence checks and path joining straight through to System.IO File and Path.
 */
using System.IO;
using LorbeRel.WinDivert.Utils.Interfaces;

namespace LorbeRel.WinDivert.Utils
{
	public class IoInteractor : IIOInteractor
	{
		public bool FileExists(string path) => File.Exists(path);

		public string Combine(string path1, string path2) => Path.Combine(path1, path2);
	}
}

using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace FendaTo.Worker
{
	/// <summary>
	/// Loader class for loading native DLLs.  
	/// The default behaviour of LoadLibraryEx on Windows means that subsequent calls to load non-explicitly defined dependencies don't work.
	/// This class redirects all requests for loading dlls through the C# LoadLibrary command
	/// </summary>
	public static class DllLoader
	{

		[DllImport("kernel32.dll")]
		static extern IntPtr LoadLibrary(string dllToLoad);


		/// <summary>
		/// Initialise and load the native dll
		/// </summary>
		/// <param name="assembly">The assembly that contains the native dll.  [e.g. Typeof(WorkerAssembly).Assembly]</param>
		/// <param name="dllName">dll name</param>
		/// <exception cref="TypeInitializationException">If the dll cannot be loaded</exception>
		public static void Init(Assembly assembly, string dllName)
		{
			// CodeBase is a URI, so it is parsed and LocalPath taken to get a folder path.
			var codeBase = assembly.CodeBase;
			var uri = new Uri(codeBase);
			var assemblyFolder = Path.GetDirectoryName(uri.LocalPath);
			var dllFile = Path.Combine(assemblyFolder, dllName);

			// A zero handle means the load failed; the full path avoids relying on the DLL search
			// order.
			if (LoadLibrary(dllFile) == IntPtr.Zero)
			{
				throw new TypeInitializationException(dllFile, null);
			}
		}
	}
}

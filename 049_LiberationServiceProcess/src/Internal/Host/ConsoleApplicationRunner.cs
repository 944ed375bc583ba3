/*
 * Runs the configured host application in the foreground of an interactive process. It builds the
 * application from the options, starts it, blocks until the user presses Enter, and then stops it.
 * On Windows it first allocates a console and sends Console output to that console's standard
 * output handle.
 */
using System;
using System.Runtime.InteropServices;
using Liberation.Shared;

namespace Liberation.ServiceProcess.Internal.Host
{
	internal class ConsoleApplicationRunner
	{
		private const int STD_OUTPUT_HANDLE = -11;
		private const int MY_CODE_PAGE = 437;

		private readonly HostApplicationFactory _hostApplicationFactory;

		public ConsoleApplicationRunner(HostApplicationFactory hostApplicationFactory)
		{
			_hostApplicationFactory = hostApplicationFactory;
		}

		public void Run(HostInstanceOptions options)
		{
			// Nothing happens when console mode is off, so an interactive launch without
			// EnableConsoleMode neither starts the application nor waits.
			if (options.ConsoleModeEnabled == false) {
                return;
            }
            var hostApplication = _hostApplicationFactory.Create(options);
            try
            {
                hostApplication.Start();

                WaitForExit(options.HostName);
            }
            finally
            {
                // Stop is in finally, so it also runs when Start or the wait throws; an exception
                // from Stop then replaces the earlier one.
                hostApplication.Stop();
            }
        }
		protected virtual void WaitForExit(string serviceName)
		{
			// The console handles are Win32's; elsewhere the process's own console is used.
			if (OperatingSystem.IsWindows())
			{
				InitializeConsole();
			}
			Console.WriteLine(serviceName + " is started as console application. Press enter to exit.");
			Console.ReadLine();
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern int AllocConsole();

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern IntPtr GetStdHandle(int stdHandle);

		private static void InitializeConsole()
		{
			AllocConsole();

			// The handle is wrapped with ownsHandle set to true, so disposing it would close the
			// standard output handle.
			var stdHandle = new Microsoft.Win32.SafeHandles.SafeFileHandle(GetStdHandle(STD_OUTPUT_HANDLE), true);
			var fileStream = new System.IO.FileStream(stdHandle, System.IO.FileAccess.Write);
			// Console output is written with this code page. .NET serves code page 437 only through
			// the code pages provider, so it is registered first.
			System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
			var encoding = System.Text.Encoding.GetEncoding(MY_CODE_PAGE);

			Console.SetOut(new System.IO.StreamWriter(fileStream, encoding) { AutoFlush = true });
		}
	}
}

/*
 * Adapts a HostApplication to the Windows service control manager by forwarding OnStart and OnStop
 * to its Start and Stop.
 */
using System;
using System.ServiceProcess;
using Liberation.ServiceProcess.Internal.Host;

namespace Liberation.ServiceProcess
{
	internal sealed class DelegatingService : ServiceBase
	{
		private const int ErrorExceptionInService = 1064;
		private readonly HostApplication _hostApplication;

		public DelegatingService(HostApplication hostApplication)
		{
			_hostApplication = hostApplication;
		}

		protected override void OnStart(string[] args)
		{
			try
			{
				_hostApplication.Start();
			}
			catch (Exception)
			{
				// ExitCode is set before the rethrow so the service reports a failure code, and
				// the bare throw keeps the original exception and stack trace.
				ExitCode = ErrorExceptionInService;
				throw;
			}
		}

		protected override void OnStop ()
		{
			try {
				_hostApplication.Stop();		
			} 
			catch(Exception)
			{
				ExitCode = ErrorExceptionInService;
				throw;
			}			
        }
    }
}

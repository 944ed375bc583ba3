/*
 * Stores a factory and start, stop and exception callbacks for a service of type TService in the
 * shared host instance options, passing each argument to Guard.NotNull first.
 */
using System;
using Liberation.Shared;
using Liberation.ServiceProcess.Internal.Host;

namespace Liberation.ServiceProcess
{
	public class ServiceConfiguration<TService> where TService : class
	{
		private readonly HostInstanceOptions _options;

		internal ServiceConfiguration(HostInstanceOptions options)
		{
			_options = options;
		}

		public void ConstructUsing(Func<TService> serviceFactory)
		{
			Guard.NotNull(serviceFactory, "serviceFactory");
			_options.ServiceFactory = serviceFactory;
		}

		public void OnStart(Action<TService> startAction)
		{
			Guard.NotNull(startAction, "startAction");
			// The typed callback is wrapped to take an object, and the cast throws
			// InvalidCastException if the object passed in is not a TService.
			_options.StartAction = o => startAction((TService)o);
		}

		public void OnStop(Action<TService> stopAction)
		{
			Guard.NotNull(stopAction, "stopAction");
			_options.StopAction = o => stopAction((TService)o);
		}

		public void OnException(Action<Exception> exceptionAction)
		{
			Guard.NotNull(exceptionAction, "exceptionAction");
			_options.ExceptionAction = exceptionAction;
		}
	}
}

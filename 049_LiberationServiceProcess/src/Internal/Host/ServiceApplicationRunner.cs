/*
 * Creates a HostApplication from the options and runs it as a Windows service named by HostName
 * through ServiceBase.Run.
 */
using System.ServiceProcess;

namespace Liberation.ServiceProcess.Internal.Host {
  internal class ServiceApplicationRunner {
    private readonly HostApplicationFactory _hostApplicationFactory;

    public ServiceApplicationRunner(HostApplicationFactory hostApplicationFactory) {
      _hostApplicationFactory = hostApplicationFactory;
    }

    public void Run(HostInstanceOptions options) {
      var application = _hostApplicationFactory.Create(options);
      RunAsService(application, options);
    }

    /// <summary>
    /// Overriding this replaces the service-host call while Run still builds the application.
    /// </summary>
    protected virtual void RunAsService(HostApplication application, HostInstanceOptions options) {
      ServiceBase.Run(new DelegatingService(application) {ServiceName = options.HostName});
    }
  }
}

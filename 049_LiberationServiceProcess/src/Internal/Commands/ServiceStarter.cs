/*
 * Brings a Windows service to the Running state through ServiceController and can restart it by
 * stopping it first. Start chooses its action from the current status, and each status wait is
 * limited by _timeOut. Timeout, invalid-operation and Win32 errors from that path are rethrown
 * wrapped in ServiceHostRunnerException. Errors from the stop step of Restart are not wrapped.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;

namespace Liberation.ServiceProcess.Internal.Commands {
  public sealed class ServiceStarter {
    /// <summary>
    /// This limit applies to each WaitForStatus call, so starting from StopPending can take up to
    /// twice this, 60 seconds.
    /// </summary>
    private readonly TimeSpan _timeOut = TimeSpan.FromSeconds(30);

    public void Start(string serviceName) {
      try {
        EnsureServiceRunning(serviceName);
      }
      catch ( Exception e ) when ( e is System.ServiceProcess.TimeoutException || e is InvalidOperationException || e is Win32Exception ) {
        throw new ServiceHostRunnerException("Failed to start service", e);
      }
    }

    public void Restart(string serviceName) {
      StopService(serviceName);
      Start(serviceName);
    }

    private void EnsureServiceRunning(string serviceName) {
      using ( var sc = new ServiceController(serviceName) ) {
        sc.Refresh();
        // Other states, such as Paused, match no case and nothing is done.
        switch ( sc.Status ) {
          case ServiceControllerStatus.Stopped:
            StartService(sc);
            break;
          case ServiceControllerStatus.StopPending:
            sc.WaitForStatus(ServiceControllerStatus.Stopped, _timeOut);
            StartService(sc);
            break;
          case ServiceControllerStatus.StartPending:
            sc.WaitForStatus(ServiceControllerStatus.Running, _timeOut);
            break;
          case ServiceControllerStatus.Running:
            //do nothing, the service is already running
            break;
        }
      }
    }

    private void StartService(ServiceController sc) {
      try {
        sc.Start();
        sc.WaitForStatus(ServiceControllerStatus.Running, _timeOut);
      }
      catch ( InvalidOperationException ) {
        sc.Refresh();
        if ( sc.Status == ServiceControllerStatus.Running ) {
          return;
        }
        throw;
      }
    }

    private void StopService(string serviceName) {
      using ( var sc = new ServiceController(serviceName) ) {
        try {
          sc.Stop();
          sc.WaitForStatus(ServiceControllerStatus.Stopped, _timeOut);
        }
        catch ( InvalidOperationException ) {
          sc.Refresh();
          if ( sc.Status == ServiceControllerStatus.Stopped ) {
            return;
          }
          throw;
        }
      }
    }
  }
}

/*
 * Holds the host name, the service callbacks and the console flag. The defaults make only the
 * service factory fail: the default factory throws when called, while the start, stop and
 * exception actions do nothing.
 */
using System;
using System.Collections.Generic;

namespace Liberation.ServiceProcess.Internal.Host {
  internal sealed class HostInstanceOptions {
    internal HostInstanceOptions() {
      ServiceFactory = () => {
                          throw new ServiceHostRunnerException("Service factory is not assigned");
                        };
      StartAction = o => { };
      StopAction = o => { };
      ExceptionAction = o => { };
    }

    public string HostName { get; set; }
    public Func<object> ServiceFactory { get; set; }
    public Action<object> StartAction { get; set; }
    public Action<object> StopAction { get; set; }
    public Action<Exception> ExceptionAction { get; set; }
    public bool ConsoleModeEnabled { get; set; }

    /// <summary>
    /// Returns false with a single error only when HostName is null or empty. The errors list is
    /// assigned in every case.
    /// </summary>
    public bool Validate(out List<string> errors) {
      errors = new List<string>();
      if ( string.IsNullOrEmpty(HostName) ) {
        errors.Add("Service name is required");
        return false;
      }
      return true;
    }
  }
}

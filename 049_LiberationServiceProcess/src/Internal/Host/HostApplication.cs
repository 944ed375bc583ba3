/*
 * Holds one service object built by the options' factory and runs the configured start and stop
 * actions on it. Any failure goes to the exception action before it is rethrown.
 */
using System;

namespace Liberation.ServiceProcess.Internal.Host {
  internal sealed class HostApplication {
    private readonly HostInstanceOptions _options;
    private object _service;

    public HostApplication(HostInstanceOptions options) {
      _options = options;
    }

    public void Start() {
      try {
        _service = _options.ServiceFactory();
        _options.StartAction(_service);
      }
      catch ( Exception e ) {
        _options.ExceptionAction(e);
        throw;
      }
    }

    public void Stop() {
      try {
        // The stop action is skipped when Start never produced a service.
        if ( _service != null ) {
          _options.StopAction(_service);
        }
      }
      catch ( Exception e ) {
        _options.ExceptionAction(e);
        throw;
      }
    }
  }
}

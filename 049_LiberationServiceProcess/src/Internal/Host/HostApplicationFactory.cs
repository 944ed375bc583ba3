/*
 * Builds a HostApplication from the given options and adds nothing else.
 */
namespace Liberation.ServiceProcess.Internal.Host {
  internal class HostApplicationFactory {
    public HostApplication Create(HostInstanceOptions options) {
      return new HostApplication(options);
    }
  }
}

namespace Liberation.OS.Processing
{
  /// <summary>
  /// Defines types of application
  /// </summary>
  public enum AppType
  {
    /// <summary>
    /// Explicit values keep the numbers stable if stored or passed outside the process.
    /// </summary>
    Native          = 0,
    HostedService   = 1,
    AppxPackage     = 2,
    Pwa             = 3,
  }
}

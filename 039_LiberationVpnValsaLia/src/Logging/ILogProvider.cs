using System;

namespace Liberation.Vpn.ValsaLia.Logging {
  /// <summary>
  /// Same signature as ILog.Log, so a provider can hand back a plain function per logger name.
  /// </summary>
  public delegate bool Logger(
      LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);

  /// <summary>
  ///   A logger provider.
  /// </summary>
  public interface ILogProvider {
    #region Public Methods

    /// <summary>
    ///   Gets the logger for a given name.
    /// </summary>
    /// <param name="name">
    ///   The name.
    /// </param>
    /// <returns>
    ///   The logger.
    /// </returns>
    Logger GetLogger(string name);

    /// <summary>
    ///   Opens a nested diagnostics context.
    /// </summary>
    /// <returns>
    ///   The <see cref="IDisposable" />.
    /// </returns>
    IDisposable OpenNestedContext(string message);

    /// <summary>
    ///   Opens a mapped diagnostics context.
    /// </summary>
    /// <param name="destructure">
    ///   The destructure.
    /// </param>
    /// <returns>
    ///   The <see cref="IDisposable" />.
    /// </returns>
    IDisposable OpenMappedContext(string key, object value, bool destructure = false);

    #endregion
  }
}

/*
 * Declares a logger that takes a lazily built message, an optional exception and format arguments.
 */
using System;

namespace Liberation.Vpn.ValsaLia.Logging {
  public interface ILog {
    #region Public Methods

    bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);

    #endregion
  }
}

using System;

namespace LorbeRel.Core.Abstract.Log.Logging
{
    /// <summary>
    /// The older logging interface: the *Format and *Exception calls beside the plain ones.
    /// </summary>
    public interface ILog : LorbeRel.Logging.Abstractions.ILog
    {
        void Fatal(string message);
        void InfoFormat(string format, params object[] args);
        void ErrorFormat(string format, params object[] args);
        void ErrorException(string message, Exception exception, params object[] args);
        void WarnException(string message, Exception exception);
    }
}

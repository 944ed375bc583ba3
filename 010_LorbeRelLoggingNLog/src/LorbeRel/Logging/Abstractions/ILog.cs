/*
 * Logging contract with four levels. Each level takes a plain message or a message with arguments;
 * Warn and Error also take an exception, and Error also takes an exception with arguments or an
 * exception alone. By C# overload rules, a call like Error("msg", ex) binds to the Exception
 * overload and does not treat ex as an argument.
 */
using System;

namespace LorbeRel.Logging.Abstractions
{
    /// <summary>
    /// The app's logger; message templates with args are formatted by NLog.
    /// </summary>
    public interface ILog
    {
        void Debug(string message);
        void Debug(string message, params object[] args);
        void Info(string message);
        void Info(string message, params object[] args);
        void Warn(string message);
        void Warn(string message, params object[] args);
        void Warn(string message, Exception exception);
        void Error(string message);
        void Error(string message, params object[] args);
        void Error(string message, Exception exception);
        void Error(string message, Exception exception, params object[] args);
        void Error(Exception exception);
    }
}

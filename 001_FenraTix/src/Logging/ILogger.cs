/*
 * Declares a logger with five severity levels, Debug, Info, Warn, Error and Fatal, each taking an
 * exception, a plain message or a formatted message.
 */
using System;

namespace FenraTix.Logging
{
    public interface ILogger
    {
        void Debug(Exception ex);
        void Debug(string message);
        /// <summary>
        /// The Format variants take a message plus a params array, so callers can pass any number
        /// of values.
        /// </summary>
        void DebugFormat(string message, params object[] parameters);
        void Error(Exception ex);
        void Error(string message);
        void ErrorFormat(string message, params object[] parameters);
        void Fatal(Exception ex);
        void Fatal(string message);
        void FatalFormat(string message, params object[] parameters);
        void Info(Exception ex);
        void Info(string message);
        void InfoFormat(string message, params object[] parameters);
        void Warn(Exception ex);
        void Warn(string message);
        void WarnFormat(string message, params object[] parameters);
    }
}

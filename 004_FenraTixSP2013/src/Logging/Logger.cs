using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System;

namespace FenraTix.SP2013.Logging
{
    /// <summary>
    /// An ILogger over LoggingService. Every call writes a ULS trace under this logger's category.
    /// Error and Fatal also write to the event log.
    /// </summary>
    public class Logger : FenraTix.Logging.ILogger
    {
        /// <summary>
        /// The default constructor keeps "General" and does not check it against the farm's
        /// categories.
        /// </summary>
        private string category = "General";

        /// <summary>
        /// Creates a new instance of the Logger class.
        /// The class will use the default category.
        /// </summary>
        public Logger()
        {
        }

        /// <summary>
        /// Creates a new instance of the Logger class using the category specified
        /// </summary>
        /// <param name="category"></param>
        public Logger(string category)
        {
            // Reading the categories needs SPFarm.Local, so this constructor works only in a
            // process attached to the farm. The stored name is whatever ValidateCategory returns.
            Categories categories = Categories.GetLocal(SPFarm.Local);
            category = categories.ValidateCategory(category);
            this.category = category;
        }

        #region ILogger Members

        /// <summary>
        /// Logs an exception via SPDiagnostics with TraceSeverity Verbose
        /// </summary>
        /// <param name="ex"></param>
        public void Debug(Exception ex)
        {
            // The Debug level maps to Verbose, as Info does.
            LoggingService.WriteTrace(category, TraceSeverity.Verbose, ex);
        }

        /// <summary>
        /// Logs a message via SPDiagnostics with TraceSeverity Verbose
        /// </summary>
        /// <param name="message"></param>
        public void Debug(String message)
        {
            LoggingService.WriteTrace(category, TraceSeverity.Verbose, message);
        }

        /// <summary>
        /// Logs a formatted message via SPDiagnostics with TraceSeverity Verbose
        /// </summary>
        /// <param name="message"></param>
        /// <param name="parameters"></param>
        public void DebugFormat(String message, params object[] parameters)
        {
            // String.Format throws FormatException when the placeholders don't match the
            // parameters. This applies to every *Format method.
            LoggingService.WriteTrace(category, TraceSeverity.Verbose, String.Format(message, parameters));
        }

        /// <summary>
        /// Logs an exception via SPDiagnostics with TraceSeverity Unexpected
        /// </summary>
        /// <param name="ex"></param>
        public void Error(Exception ex)
        {
            // The trace is written before the event-log entry, so the trace is already down if the
            // event write fails.
            LoggingService.WriteTrace(category, TraceSeverity.Unexpected, ex);
            LoggingService.WriteEvent(category, EventSeverity.Error, ex);
        }

        /// <summary>
        /// Logs a message via SPDiagnostics with TraceSeverity Unexpected
        /// </summary>
        /// <param name="message"></param>
        public void Error(String message)
        {
            LoggingService.WriteTrace(category, TraceSeverity.Unexpected, message);
            LoggingService.WriteEvent(category, EventSeverity.Error, message);
        }

        /// <summary>
        /// Logs a formatted message via SPDiagnostics with TraceSeverity Unexpected
        /// </summary>
        /// <param name="message"></param>
        /// <param name="parameters"></param>
        public void ErrorFormat(String message, params object[] parameters)
        {
            LoggingService.WriteTrace(category, TraceSeverity.Unexpected, String.Format(message, parameters));
            // The message is formatted a second time for the event log.
            LoggingService.WriteEvent(category, EventSeverity.Error, String.Format(message, parameters));
        }

        /// <summary>
        /// Logs an exception via SPDiagnostics with TraceSeverity High
        /// </summary>
        /// <param name="ex"></param>
        public void Fatal(Exception ex)
        {
            // The Fatal level maps to High for the trace and ErrorCritical for the event log.
            LoggingService.WriteTrace(category, TraceSeverity.High, ex);
            LoggingService.WriteEvent(category, EventSeverity.ErrorCritical, ex);
        }

        /// <summary>
        /// Logs a message via SPDiagnostics with TraceSeverity High
        /// </summary>
        /// <param name="message"></param>
        public void Fatal(String message)
        {
            LoggingService.WriteTrace(category, TraceSeverity.High, message);
            LoggingService.WriteEvent(category, EventSeverity.ErrorCritical, message);
        }

        /// <summary>
        /// Logs a formatted message via SPDiagnostics with TraceSeverity High
        /// </summary>
        /// <param name="message"></param>
        /// <param name="parameters"></param>
        public void FatalFormat(String message, params object[] parameters)
        {
            LoggingService.WriteTrace(category, TraceSeverity.High, String.Format(message, parameters));
            LoggingService.WriteEvent(category, EventSeverity.ErrorCritical, String.Format(message, parameters));
        }

        /// <summary>
        /// Logs an exception via SPDiagnostics with TraceSeverity Verbose
        /// </summary>
        /// <param name="ex"></param>
        public void Info(Exception ex)
        {
            // The Info level maps to Verbose, the lowest level used here.
            LoggingService.WriteTrace(category, TraceSeverity.Verbose, ex);
        }

        /// <summary>
        /// Logs a message via SPDiagnostics with TraceSeverity Verbose
        /// </summary>
        /// <param name="message"></param>
        public void Info(String message)
        {
            LoggingService.WriteTrace(category, TraceSeverity.Verbose, message);
        }

        /// <summary>
        /// Logs a formatted message via SPDiagnostics with TraceSeverity Verbose
        /// </summary>
        /// <param name="message"></param>
        /// <param name="parameters"></param>
        public void InfoFormat(String message, params object[] parameters)
        {
            LoggingService.WriteTrace(category, TraceSeverity.Verbose, String.Format(message, parameters));
        }

        /// <summary>
        /// Logs an exception via SPDiagnostics with TraceSeverity Medium
        /// </summary>
        /// <param name="ex"></param>
        public void Warn(Exception ex)
        {
            // The Warn level maps to Medium and writes to the trace only.
            LoggingService.WriteTrace(category, TraceSeverity.Medium, ex);
        }

        /// <summary>
        /// Logs a message via SPDiagnostics with TraceSeverity Medium
        /// </summary>
        /// <param name="message"></param>
        
        public void Warn(String message)
        {
            LoggingService.WriteTrace(category, TraceSeverity.Medium, message);
        }

        /// <summary>
        /// Logs a formatted message via SPDiagnostics with TraceSeverity Medium
        /// </summary>
        /// <param name="message"></param>
        /// <param name="parameters"></param>
        public void WarnFormat(String message, params object[] parameters)
        {
            LoggingService.WriteTrace(category, TraceSeverity.Medium, String.Format(message, parameters));
        }

        #endregion
    }
}

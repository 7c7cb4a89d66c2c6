/*
 * Implements ILogger over Unity's console for one type, storing that type's full name. Each method
 * returns early if its level is below the shared logLevel threshold, or if typeFilter is set and
 * the type name does not contain it. Otherwise it prefixes the message as level|type|message and
 * writes it with the matching Debug call. logLevel starts at Error and is never assigned in the
 * class, so Trace, Debug, Info and Warn calls return at once.
 */
using UnityEngine;

namespace Gravity
{
    public class UnityLogger : ILogger
    {
        /// <summary>
        /// The checks compare by declaration order, so Trace is the lowest and Fatal the highest
        /// severity.
        /// </summary>
        public enum LogLevel
        {
            Trace, Debug, Info, Warn, Error, Fatal
        }

        private string typeName = null;

        public UnityLogger(System.Type type)
        {
            this.typeName = type.FullName;
        }

        /// <summary>
        /// Shared by every logger instance; a message is written only when its level is at or above
        /// this value.
        /// </summary>
        static LogLevel logLevel = LogLevel.Error;

        /// <summary>
        /// An empty value turns filtering off; otherwise only loggers whose full type name contains
        /// this substring write anything.
        /// </summary>
        static string typeFilter = string.Empty;

        bool CheckFilter()
        {
            if (string.IsNullOrEmpty(typeFilter)) 
            {
                return true;
            }

            // This is a plain substring test, so the filter "Net" would match any type name that
            // contains "Net".
            if (typeName.Contains(typeFilter)) 
            {
                return true;
            }

            return false;
        }

        string UpdateFormatString(LogLevel level, string format)
        {
            // For example, Warn from Gravity.Foo with format "x {0}" becomes "Warn|Gravity.Foo|x
            // {0}", and the caller's placeholders still bind to args afterward.
            return format = string.Format("{0}|{1}|{2}", level, typeName, format);
        }

        public void Trace(string format, params object[] args)
        {
            if (logLevel > LogLevel.Trace)
            {
                return;
            }

            if (!CheckFilter()) 
            {
                return;
            }

            format = UpdateFormatString(LogLevel.Trace, format);
            UnityEngine.Debug.LogFormat(format, args);
        }


        public void Debug(string format, params object[] args)
        {
            if (logLevel > LogLevel.Debug)
            {
                return;
            }

            if (!CheckFilter()) 
            {
                return;
            }

            format = UpdateFormatString(LogLevel.Debug, format);
            UnityEngine.Debug.LogFormat(format, args);
        }
        public void Info(string format, params object[] args)
        {
            if (logLevel > LogLevel.Info)
            {
                return;
            }

            if (!CheckFilter()) 
            {
                return;
            }

            format = UpdateFormatString(LogLevel.Info, format);
            UnityEngine.Debug.LogFormat(format, args);
        }

        public void Warn(string format, params object[] args)
        {
            if (logLevel > LogLevel.Warn)
            {
                return;
            }

            if (!CheckFilter()) 
            {
                return;
            }

            format = UpdateFormatString(LogLevel.Warn, format);
            UnityEngine.Debug.LogWarningFormat(format, args);
        }

        public void Error(string format, params object[] args)
        {
            if (logLevel > LogLevel.Error)
            {
                return;
            }

            if (!CheckFilter()) 
            {
                return;
            }

            format = UpdateFormatString(LogLevel.Error, format);
            UnityEngine.Debug.LogErrorFormat(format, args);
        }

        /// <summary>
        /// The exception overloads skip the prefix and pass the exception object itself to Unity,
        /// so its stack trace is kept.
        /// </summary>
        public void Error(System.Exception ex)
        {
            if (logLevel > LogLevel.Error)
            {
                return;
            }

            if (!CheckFilter()) 
            {
                return;
            }

            UnityEngine.Debug.LogException(ex);
        }

        public void Fatal(string format, params object[] args)
        {
            if (logLevel > LogLevel.Fatal)
            {
                return;
            }

            if (!CheckFilter()) 
            {
                return;
            }

            format = UpdateFormatString(LogLevel.Fatal, format);
            // Fatal uses Unity's error channel, because Unity's console has no separate fatal
            // level.
            UnityEngine.Debug.LogErrorFormat(format, args);
        }
        public void Fatal(System.Exception ex)
        {
            if (logLevel > LogLevel.Fatal)
            {
                return;
            }
            
            if (!CheckFilter()) 
            {
                return;
            }

            UnityEngine.Debug.LogException(ex);
        }
    }
}

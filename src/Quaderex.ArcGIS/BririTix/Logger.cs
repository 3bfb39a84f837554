/*
 * Wraps one log4net logger behind static Debug, Info, Warn, Error and Fatal methods, each with and
 * without an exception. The static constructor fetches the logger and loads settings from a
 * log4net.config under the user's local application data folder. UpdateLogger applies a
 * configuration file and refreshes five cached level flags. Every logging method tests its cached
 * flag before forwarding, so a level change takes effect here only after UpdateLogger has run
 * again.
 */
using System;
using System.IO;
using System.Diagnostics;


namespace BririTix
{
    internal static class Logger
    {
        // log4net
        private static readonly log4net.ILog log;
        /// <summary>
        /// Cached copies of the logger's level checks. Only the static constructor and UpdateLogger
        /// refresh them, so a configuration changed by any other means is not seen until
        /// UpdateLogger is called.
        /// </summary>
        internal static bool isDebugEnabled;
        internal static bool isErrorEnabled;
        internal static bool isFatalEnabled;
        internal static bool isInfoEnabled;
        internal static bool isWarnEnabled;


        // Static Constructor
        static Logger()
        {
            // The logger named "log4net" is fetched once and shared by every method in the class.
            log = log4net.LogManager.GetLogger("log4net");
            Logger.isDebugEnabled = log.IsDebugEnabled;
            Logger.isErrorEnabled = log.IsErrorEnabled;
            Logger.isFatalEnabled = log.IsFatalEnabled;
            Logger.isInfoEnabled = log.IsInfoEnabled;
            Logger.isWarnEnabled = log.IsWarnEnabled;

            // Load logger settings
            UpdateLogger(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Orbit\Orbit for ArcGIS\log4net.config"));
        }

        // Update Logger Configuration
        public static void UpdateLogger(string configFile)
        {
            // The configuration must be loaded before the flags are read, so that the flags
            // describe the levels of the file just loaded.
            log4net.Config.XmlConfigurator.Configure(new System.IO.FileInfo(configFile));

            Logger.isDebugEnabled = log.IsDebugEnabled;
            Logger.isErrorEnabled = log.IsErrorEnabled;
            Logger.isFatalEnabled = log.IsFatalEnabled;
            Logger.isInfoEnabled = log.IsInfoEnabled;
            Logger.isWarnEnabled = log.IsWarnEnabled;
        }

        // Debug with message
        internal static void Debug(object message)
        {
            // When the level is off, the message is never handed to log4net. The same check is
            // repeated in every method below.
            if (Logger.isDebugEnabled)
            {
                log.Debug(message);
            }
        }

        // Debug with message and exception
        internal static void Debug(object message, Exception exception)
        {
            if (Logger.isDebugEnabled)
            {
                log.Debug(message, exception);
            }
        }

        // Info with message
        internal static void Info(object message)
        {
            if (Logger.isInfoEnabled)
            {
                log.Info(message);
            }
        }

        // Info with message and exception
        internal static void Info(object message, Exception exception)
        {
            if (Logger.isInfoEnabled)
            {
                log.Info(message, exception);
            }
        }

        // Warn with message
        internal static void Warn(object message)
        {
            if (Logger.isWarnEnabled)
            {
                log.Warn(message);
            }
        }

        // Warn with message and exception
        internal static void Warn(object message, Exception exception)
        {
            if (Logger.isWarnEnabled)
            {
                log.Warn(message, exception);
            }
        }

        // Error with message
        internal static void Error(object message)
        {
            if (Logger.isErrorEnabled)
            {
                log.Error(message);
            }
        }

        // Error with message and exception
        internal static void Error(object message, Exception exception)
        {
            if (Logger.isErrorEnabled)
            {
                log.Error(message, exception);
            }
        }

        // Fatal with message
        internal static void Fatal(object message)
        {
            if (Logger.isFatalEnabled)
            {
                log.Fatal(message);
            }
        }

        // Fatal with message and exception
        internal static void Fatal(object message, Exception exception)
        {
            if (Logger.isFatalEnabled)
            {
                log.Fatal(message, exception);
            }
        }

    }
}

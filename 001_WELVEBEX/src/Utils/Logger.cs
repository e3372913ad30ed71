/*
 * Sends log entries as analytics events through the HockeyApp MetricsManager, using the level
 * name, such as ERROR, as the event name. Each public method fixes a Level and forwards to one of
 * three private Log shapes. These are an exception-only entry without class or method, a
 * class-and-method entry with an optional exception, or a class-and-method entry with a free-text
 * data string. Each shape builds a string dictionary holding the platform text, the app version
 * and a UTC timestamp, then hands it to TrackEvent. TrackEvent catches any tracking failure, so a
 * failing send does not reach the caller.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using WELVEBEX.ViewModel;
using HockeyApp;
using System;
using WELVEBEX.Data;
using WELVEBEX.Utils;
using WELVEBEX.Model.Logs;

namespace WELVEBEX.Utils
{
    public static class Logger
    {
        /// <summary>
        /// Only this overload reaches the exception-only Log shape, so its event carries no Class
        /// or Method keys.
        /// </summary>
        public static void LogFatal(string OS, System.Exception ex = null)
        {
            Log(Level.FATAL, OS, ex);
        }


        public static void LogFatal(string className, string methodName, string OS, System.Exception ex = null)
        {
            Log(Level.FATAL, className, methodName, OS, ex);
        }

        public static void LogFatal(string className, string methodName, string OS, string data)
        {
            Log(Level.FATAL, className, methodName, OS, data);
        }


        public static void LogError(string className, string methodName, string OS, System.Exception ex = null)
        {
            Log(Level.ERROR, className, methodName, OS, ex);
        }


        public static void LogError(string className, string methodName, string OS, string data)
        {
            Log(Level.ERROR, className, methodName, OS, data);
        }

        public static void LogWarn(string className, string methodName, string OS, System.Exception ex = null)
        {
            Log(Level.WARN, className, methodName, OS, ex);
        }


        public static void LogWarn(string className, string methodName, string OS, string data)
        {
            Log(Level.WARN, className, methodName, OS, data);
        }

        public static void LogInfo(string className, string methodName, string OS, System.Exception ex = null)
        {
            Log(Level.INFO, className, methodName, OS, ex);
        }


        public static void LogInfo(string className, string methodName, string OS, string data)
        {
            Log(Level.INFO, className, methodName, OS, data);
        }

        public static void LogDebug(string className, string methodName, string OS, System.Exception ex = null)
        {
            Log(Level.DEBUG, className, methodName, OS, ex);
        }


        public static void LogDebug(string className, string methodName, string OS, string data)
        {
            Log(Level.DEBUG, className, methodName, OS, data);
        }

        public static void LogTrace(string className, string methodName, string OS, System.Exception ex = null)
        {
            Log(Level.TRACE, className, methodName, OS, ex);
        }


        public static void LogTrace(string className, string methodName, string OS, string data)
        {
            Log(Level.TRACE, className, methodName, OS, data);
        }


        private static void Log(Level level, string OS, System.Exception ex)
        {
            // Formatting with the invariant culture's DateTimeFormat makes the timestamp text the
            // same under every device locale.
            string utcTime = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture.DateTimeFormat);

            // Exception and StackTrace are always present in this shape; with a null ex they hold
            // null values.
            Dictionary<string, string> properties = new Dictionary<string, string> {
                {"Platform", OS },
                {"Version", App.WELVEBEXApp.Version},
                {"Exception",ex?.Message },
                {"StackTrace", ex?.StackTrace},
                {"UtcTime", utcTime},
            };

            TrackEvent(level.ToString(), properties, null);
            
        }

        private static void Log(Level level, string className, string methodName, string OS, System.Exception ex=null)
        {
            string utcTime = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture.DateTimeFormat);
            Dictionary<string, string> properties = new Dictionary<string, string> {
                { "Method", methodName },
                { "Class", className },
                {"Platform", OS },
                {"Version", App.WELVEBEXApp.Version}
            };

            // Unlike the exception-only shape, the exception keys are added only when an exception
            // exists, so entries without one omit them entirely.
            if (ex != null)
            {
                properties.Add("Exception", ex.Message);
                properties.Add("StackTrace", ex.StackTrace);
                // InnerEx holds the inner exception's stack trace, or null when there is no inner
                // exception.
                properties.Add("InnerEx", ex?.InnerException?.StackTrace);
            }
            // UtcTime is added last, after the optional exception keys; every key here is
            // distinct, so Add never meets a duplicate.
            properties.Add("UtcTime", utcTime);
            TrackEvent(level.ToString(), properties, null);
        }

        private static void Log(Level level, string className, string methodName, string OS, string data)
        {
            string utcTime = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture.DateTimeFormat);
            // The data string is stored under Data in place of exception details.
            Dictionary<string, string> properties = new Dictionary<string, string> {
                { "Method", methodName },
                { "Class", className },
                {"Platform", OS },
                {"Version", App.WELVEBEXApp.Version},
                {"Data",data },
                {"UtcTime",utcTime}
            };

            TrackEvent(level.ToString(), properties, null);
        }


        /// <summary>
        /// Tracks Event as date like  Button Pressed count.
        /// </summary>
        /// <returns><c>true</c>, if event was tracked, <c>false</c> otherwise.</returns>
        /// <param name="evantName">Evant name.</param>
        /// <param name="properties">Properties.</param>
        /// <param name="measurements">Measurements.</param>
        private static bool TrackEvent(string evantName, Dictionary<string, string> properties, Dictionary<string, double> measurements)
        {
            try
            {
                // Measurements are always null from these callers, so only the name and the
                // properties are sent.
                MetricsManager.TrackEvent(evantName, properties, measurements);
                return true;
            }
            catch (System.Exception)
            {
                // Any exception from tracking is caught and reported as false; the Log methods
                // ignore this result.
                return false;
            }
        }
    }
}

/*
 * Lazily created singleton that sets up a log4net repository with two loggers, a main log and a
 * user log, both at DEBUG, and attaches a date-rolling file appender to the main log only. The Add
 * and Remove methods let callers attach further appenders to either logger at run time.
 */
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System;
using System.Linq;
using System.Text;

namespace RenleTra
{
    public class EGLogger
    {
        public ILog Log { get; protected set; }
        public ILog UserLog { get; protected set; }

        private static EGLogger m_theLogger;

        /// <summary>
        /// Creates the logger on the first call and returns the same instance afterwards.
        /// </summary>
        public static EGLogger Instance()
        {
            if (m_theLogger == null)
            {
                m_theLogger = new EGLogger();
            }
            return m_theLogger;
        }

        private EGLogger()
        {
            // Both loggers come from this named repository, so they share its configuration and
            // hierarchy.
            var repo = log4net.LogManager.CreateRepository("EGSolar");
            Log = LogManager.GetLogger(repo.Name, "EGLog");
            UserLog = LogManager.GetLogger(repo.Name, "EGUserLog");

            // BasicConfigurator adds a console appender to the repository root, so messages reach
            // the console as well as any file appender.
            log4net.Config.BasicConfigurator.Configure(repo);

            SetLevel("EGSolar", "EGLog", "DEBUG");
            SetLevel("EGSolar", "EGUserLog", "DEBUG");

            // The file appender goes only on the main log; user-log output relies on appenders
            // added through AddUserAppender.
            this.AddAppender(CreateFileAppender());
        }

        static RollingFileAppender CreateFileAppender()
        {
            var appender = new log4net.Appender.RollingFileAppender();
            appender.Name = "RollingLogFileAppender";
            appender.AppendToFile = true;
            appender.StaticLogFileName = false;
            // With StaticLogFileName false and date rolling, each day's file name is this relative
            // base path followed by the formatted date pattern, such as "Logs yyyy-MM-dd.txt".
            appender.File = @"..\..\..\Logs";

            appender.RollingStyle = RollingFileAppender.RollingMode.Date;
            appender.DatePattern = " yyyy-MM-dd'.txt'";
            appender.Encoding = UTF8Encoding.UTF8;

            var layout = new log4net.Layout.PatternLayout();
            layout.ConversionPattern = @"%date [%thread] %-5level %logger ==> %message%newline";
            layout.ActivateOptions();
            appender.Layout = layout;
            appender.ActivateOptions();
            return appender;
        }

        public void AddAppender(AppenderSkeleton appender)
        {
            var log4netLogger = (Logger)Log.Logger;

            // Contains finds the same appender already attached, so adding it twice has no effect.
            if (!log4netLogger.Appenders.Contains(appender))
            {
                log4netLogger.AddAppender(appender);
            }
        }

        static void SetLevel(String repoName, String loggerName, String levelName)
        {
            Logger logger = (Logger)log4net.LogManager.GetLogger(repoName, loggerName).Logger;
            // LevelMap looks a level up by its name, such as "DEBUG".
            logger.Level = logger.Hierarchy.LevelMap[levelName];
        }

        public void RemoveAppender(log4net.Appender.IAppender appender)
        {
            var log4netLogger = (Logger)Log.Logger;
            log4netLogger.RemoveAppender(appender);
        }

        public void AddUserAppender(AppenderSkeleton appender)
        {
            var log4netLogger = (Logger)UserLog.Logger;

            if (!log4netLogger.Appenders.Contains(appender))
            {
                log4netLogger.AddAppender(appender);
            }
        }

        public void RemoveUserAppender(log4net.Appender.IAppender appender)
        {
            var log4netLogger = (Logger)UserLog.Logger;
            log4netLogger.RemoveAppender(appender);
        }
    }
}

/*
 * Log4net appender that prints each event of Info level or above on the active document's command
 * line. The layout keeps only the message text (pattern %m), and Append prefixes a newline so each
 * message starts on its own line. Events that arrive while no document is active are dropped.
 */
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using System;
using System.Globalization;
using System.IO;

namespace ERXBase
{
    public class ERXBcadLogger : AppenderSkeleton
    {
        public ERXBcadLogger(string name)
        {
            this.Name = name;
            PatternLayout patternLayout = new PatternLayout();
            patternLayout.ConversionPattern = "%m";
            patternLayout.ActivateOptions();
            this.Layout = patternLayout;
            this.Threshold = Level.Info;
            this.ActivateOptions();
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
            {
                this.Layout.Format(stringWriter, loggingEvent);
                string str = Environment.NewLine + stringWriter.ToString();
                Bricscad.ApplicationServices.DocumentCollection documentManager = Bricscad.ApplicationServices.Application.DocumentManager;
                if (null != documentManager.MdiActiveDocument)
                {
                    documentManager.MdiActiveDocument.Editor.WriteMessage(str);
                    stringWriter.Close();
                }
            }
        }
    }
}

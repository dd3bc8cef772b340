using System;
using System.Diagnostics;
using System.Text;
using System.IO;

namespace SQLDecryptor.Helpers
{
    public class EventLogHelper
    {
        #region Variables & Definitions

        public enum EventLogType { Event_Log = 0, Flat_File = 1 };

        private struct FormatStruct
        {
            public string message;
            public byte[] rawData;
        }

        private static string EventLogName = Constants.EventLogName;
        private static string _filePath = System.Windows.Forms.Application.ExecutablePath;

        #endregion
        #region Constructors

        private EventLogHelper() { }

        #endregion
        #region Properties

        /// <summary>
        /// Sets the type of method that should be used for logging to. It is the configuration's
        /// setting, which LogException reads.
        /// </summary>
        public static EventLogType LogType
        {
            get { return ConfigurationHelper.EventLogType; }
            set { ConfigurationHelper.EventLogType = value; }
        }

        public static bool Enabled
        {
            get { return ConfigurationHelper.EnableLogging; }
            set { ConfigurationHelper.EnableLogging = value; }
        }

        /// <summary>
        /// Gets or sets the path whose folder holds the log file when logging to a flat file.
        /// </summary>
        public static string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Attempts to create the event log entry.
        /// </summary>
        /// <returns>True on success, false on failure.</returns>
        public static bool CreateEventLog()
        {
            try
            {
                if (!EventLog.Exists(EventLogName, "."))
                {
                    EventLog.CreateEventSource(EventLogName, EventLogName);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Logs an error to either the machines event log, or a flat file.
        /// </summary>
        /// <param name="ex">Exception object.</param>
        public static void LogException(Exception ex, EventLogEntryType entryType)
        {
            if (ConfigurationHelper.EnableLogging)
            {
                if (ConfigurationHelper.EventLogType == EventLogType.Event_Log)
                {
                    if (!CreateEventLog())
                        ConfigurationHelper.EventLogType = EventLogType.Flat_File;
                }

                switch (ConfigurationHelper.EventLogType)
                {
                    case EventLogType.Event_Log:
                        WriteEventLogEntry(ex, entryType);
                        break;
                    case EventLogType.Flat_File:
                        WriteFlatFileEntry(ex, entryType);
                        break;
                }
            }
        }

        private static void WriteEventLogEntry(Exception e, EventLogEntryType entryType)
        {
            try
            {
                FormatStruct formatStruct = FormatException(e);

                EventLog.WriteEntry(EventLogName, formatStruct.message, entryType, 0, 0, formatStruct.rawData);
            }
            catch (Exception)
            {
            }
        }

        private static void WriteFlatFileEntry(Exception e, EventLogEntryType entryType)
        {
            string[] sFilePath = _filePath.Split(Path.DirectorySeparatorChar);
            string sPath = string.Empty;

            System.IO.StreamWriter oLogFile = null;

            try
            {
                FormatStruct formatStruct = FormatException(e);

                for (int i = 0; i < sFilePath.Length - 1; i++)
                    sPath += sFilePath[i] + "\\";

                oLogFile = File.AppendText(sPath + "\\" + EventLogName.Replace(" ", "_") + ".log");

                oLogFile.WriteLine(DateTime.Now.ToString());
                oLogFile.WriteLine(formatStruct.message);
                oLogFile.WriteLine(Encoding.Default.GetChars(formatStruct.rawData));
                oLogFile.WriteLine(new string('-', 80));
                oLogFile.WriteLine("");
            }
            catch (Exception)
            {
            }
            finally
            {
                if (oLogFile != null)
                    oLogFile.Close();

                oLogFile = null;
            }
        }

        private static FormatStruct FormatException(Exception ex)
        {
            FormatStruct formatStruct = new FormatStruct();
            StringBuilder errorInfo = new StringBuilder();

            errorInfo.AppendFormat("Module: {0}\n", ex.Source == null ? "" : ex.Source);
            errorInfo.AppendFormat("Error: {0}\n", ex.Message);
            errorInfo.AppendFormat("Inner Error: {0}\n", ex.InnerException != null ? ex.InnerException.Message : "");

            formatStruct.message = errorInfo.ToString();
            formatStruct.rawData = Encoding.Default.GetBytes(ex.StackTrace != null ? ex.StackTrace : "\0");

            return formatStruct;

        }

        #endregion
    }
}

using System;
using System.Configuration;

namespace SQLDecryptor.Helpers
{
    /// <summary>
    /// The program's settings, read from the appSettings of its config file; a missing setting
    /// takes its default. Setting a property raises OnConfigurationChanged with its type.
    /// </summary>
    public class ConfigurationHelper
    {
        #region Variables & Definitions

        public enum ConfigurationType
        {
            Wrap_Decryptor_Text,
            Enable_Logging,
            Event_Log_Type,
            Database_Timeout,
            Force_New_Tab_On_Decryption
        }

        private static event ConfigurationChangedEventHandler _onConfigurationChanged;

        private static bool _wrapDecryptorText = Boolean.Parse(ReadSetting("WrapDecryptorText", "false"));
        private static bool _enableLogging = Boolean.Parse(ReadSetting("EnableLogging", "true"));
        private static EventLogHelper.EventLogType _eventLogType =
            (EventLogHelper.EventLogType)Enum.Parse(typeof(EventLogHelper.EventLogType), ReadSetting("EventLogType", "Event_Log"));
        private static int _databaseTimeout = Int32.Parse(ReadSetting("DatabaseTimeout", "15"));
        private static bool _forceNewTabOnDecryption = Boolean.Parse(ReadSetting("ForceNewTabOnDecryption", "true"));

        #endregion
        #region Constructors

        private ConfigurationHelper() { }

        #endregion
        #region Events

        public static event ConfigurationChangedEventHandler OnConfigurationChanged
        {
            add { _onConfigurationChanged += value; }
            remove { _onConfigurationChanged -= value; }
        }

        #endregion
        #region Properties

        public static bool WrapDecryptorText
        {
            get { return _wrapDecryptorText; }
            set
            {
                _wrapDecryptorText = value;
                FireConfigurationChanged(ConfigurationType.Wrap_Decryptor_Text);
            }
        }

        public static bool EnableLogging
        {
            get { return _enableLogging; }
            set
            {
                _enableLogging = value;
                FireConfigurationChanged(ConfigurationType.Enable_Logging);
            }
        }

        public static EventLogHelper.EventLogType EventLogType
        {
            get { return _eventLogType; }
            set
            {
                _eventLogType = value;
                FireConfigurationChanged(ConfigurationType.Event_Log_Type);
            }
        }

        /// <summary>
        /// Seconds to wait for a server connection to open.
        /// </summary>
        public static int DatabaseTimeout
        {
            get { return _databaseTimeout; }
            set
            {
                _databaseTimeout = value;
                FireConfigurationChanged(ConfigurationType.Database_Timeout);
            }
        }

        public static bool ForceNewTabOnDecryption
        {
            get { return _forceNewTabOnDecryption; }
            set
            {
                _forceNewTabOnDecryption = value;
                FireConfigurationChanged(ConfigurationType.Force_New_Tab_On_Decryption);
            }
        }

        #endregion
        #region Methods

        private static string ReadSetting(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];

            return String.IsNullOrEmpty(value) ? defaultValue : value;
        }

        private static void FireConfigurationChanged(ConfigurationType configType)
        {
            if (_onConfigurationChanged != null)
                _onConfigurationChanged(null, configType);
        }

        #endregion
    }
}

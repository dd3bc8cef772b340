namespace SQLDecryptor
{
    /// <summary>
    /// Names the program shares with its installer.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// The event log the program writes to, and that UninstallHelper deletes on uninstall.
        /// </summary>
        public const string EventLogName = "SQL Decryptor 3.0";

        private Constants() { }
    }
}

/*
 * Drives the main status strip from outside the form by writing text and sizes to its items,
 * looked up by name. The public constructor takes the strip, resets the progress item and applies
 * the word wrap setting, then subscribes to configuration changes so that the wrap indicator stays
 * in step. The Set...Mode methods pair a status message with a width for the progress item: 155
 * while work is running and can be cancelled with ESC, 0 when idle or cancelling. The page count
 * methods write to a separate item.
 */
using System;
using System.Windows.Forms;
using SDecryptHT.Objects;

namespace SQLDecryptor.Helpers
{
    internal class StatusBarHelper
    {
        /// <summary>
        /// The only state; every method reads items from this strip by key.
        /// </summary>
        private StatusStrip _statusBar = null;

        private StatusBarHelper()
        {
            // This constructor is deliberately declared private to prevent
            // this class from being constructed without necessary parameters
        }//StatusBarHelper

        /// <summary>
        /// The strip must contain items keyed tsDecryptBar, tsStatusText, tsWordWrap and
        /// tsPageCount; a key that is missing yields null from the item collection and a
        /// NullReferenceException at the first use.
        /// </summary>
        public StatusBarHelper(StatusStrip statusBar)
        {
            _statusBar = statusBar;
            // The progress item stays Visible, and only its width moves between 0 and 155, so the
            // busy and idle modes below never have to toggle visibility.
            _statusBar.Items["tsDecryptBar"].Size = new System.Drawing.Size(0, 12);
            _statusBar.Items["tsDecryptBar"].Visible = true;

            // Applies the current setting at once, then subscribes, so later changes reach
            // SetWordWrap through the handler.
            SetWordWrap(ConfigurationHelper.WrapDecryptorText);
            ConfigurationHelper.OnConfigurationChanged += new ConfigurationChangedEventHandler(ConfigurationHelper_OnConfigurationChanged);
        }//StatusBarHelper

        private void ConfigurationHelper_OnConfigurationChanged(object sender, ConfigurationHelper.ConfigurationType configType)
        {
            // Only the wrap setting concerns the status bar; every other configuration type falls
            // to the default case and is ignored.
            switch (configType)
            {
                case ConfigurationHelper.ConfigurationType.Wrap_Decryptor_Text:
                {
                    SetWordWrap(ConfigurationHelper.WrapDecryptorText);
                    break;
                }
                
                default:
                {
                    break;
                }
            }// Switch
        }//ConfigurationHelper_OnConfigurationChanged

        public void SetReadyMode()
        {
            _statusBar.Items["tsStatusText"].Text = "Ready...";
            _statusBar.Items["tsDecryptBar"].Size = new System.Drawing.Size(0, 12);
        }//SetReadyMode

        public void SetDecryptCancelMode()
        {
            _statusBar.Items["tsStatusText"].Text = "Attempting to cancel decryption...";
            _statusBar.Items["tsDecryptBar"].Size = new System.Drawing.Size(0, 12);
        }//SetDecryptCancelMode

        public void SetDecryptMode(EncryptedObject encObj)
        {
            // An empty DecryptedText marks an object that has not been decrypted yet; any text
            // means a cached result is being reloaded. encObj itself must not be null.
            if (String.IsNullOrEmpty(encObj.DecryptedText))
                _statusBar.Items["tsStatusText"].Text = "Decrypting object... Press ESC to cancel.";
            else
                _statusBar.Items["tsStatusText"].Text = "Loading object from cache... Press ESC to cancel.";

            _statusBar.Items["tsDecryptBar"].Size = new System.Drawing.Size(155, 12);
        }//SetDecryptMode

        public void SetHighlightMode()
        {
            _statusBar.Items["tsStatusText"].Text = "Highlighting text... Press ESC to cancel.";
            _statusBar.Items["tsDecryptBar"].Size = new System.Drawing.Size(155, 12);
        }//SetHighlightMode

        public void SetServerLoadMode(string server)
        {
            _statusBar.Items["tsStatusText"].Text = "Connecting to the '" + server + "' server... Press ESC to cancel.";
            _statusBar.Items["tsDecryptBar"].Size = new System.Drawing.Size(155, 12);
        }//SetServerLoadMode

        public void SetServerCancelMode(string server)
        {
            _statusBar.Items["tsStatusText"].Text = "Attempting to cancel loading of '" + server + "' server...";
            _statusBar.Items["tsDecryptBar"].Size = new System.Drawing.Size(0, 12);
        }//SetServerCancelMode

        public void SetWordWrap(bool enable)
        {
            // The item's enabled state doubles as the on/off indicator, and the tooltip spells it
            // out, for example "Word wrap is off" for false.
            _statusBar.Items["tsWordWrap"].Enabled = enable;
            _statusBar.Items["tsWordWrap"].ToolTipText = "Word wrap is " + (enable == true ? "on" : "off");
        }//SetWordWrap

        public void ShowPageCount(int currentPage, int totalPages)
        {
            // No range check is made: ShowPageCount(2, 5) shows "Page 2 of 5" even if the numbers
            // are inconsistent.
            _statusBar.Items["tsPageCount"].Text = "Page " + currentPage.ToString() + " of " + totalPages.ToString();
        }//ShowPageCount

        public void HidePageCount()
        {
            // The text is overwritten with spaces rather than removed, so the item stays in the
            // strip but shows nothing.
            _statusBar.Items["tsPageCount"].Text = "                  ";
        }//HidePageCount
        
    }//StatusBarHelper
    
}//SQLDecryptor

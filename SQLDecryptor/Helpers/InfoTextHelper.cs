using System;
using System.Drawing;
using System.Windows.Forms;
using SDecryptHT.Enums;
using SDecryptHT;

namespace SQLDecryptor.Helpers
{
    public class InfoTextHelper
    {
        private PictureBox _pictureBox = null;
        private RichTextBox _richTextBox = null;

        private InfoTextHelper()
        {
            // This constructor is deliberately declared private to prevent
            // this class from being constructed without necessary parameters
        }//InfoTextHelper

        public InfoTextHelper(PictureBox pictureBox, RichTextBox richTextBox)
        {
            _pictureBox = pictureBox;
            _richTextBox = richTextBox;
        }//InfoTextHelper

        public void ShowWelcomeInfo()
        {
            _richTextBox.Text = "Welcome to Velmora's SQL Decryptor.";
        }//ShowWelcomeInfo

        public void ShowLoadingServerInfo(string serverName)
        {
            _richTextBox.Text = "Loading server from configuration file... Please wait.";
        }//ShowLoadingServerInfo

        public void ShowInfoObject(IInfoObject infoObject)
        {
            switch (infoObject.InformationType)
            {
                case InfoObjectType.Critical:
                {
                    // Set information text properties
                    ReplaceImage(SQLDecryptor.Properties.Resources.Error16.ToBitmap());
                    break;
                }

                case InfoObjectType.Normal:
                {
                    // A normal message shows no icon
                    ReplaceImage(null);
                    break;
                }

                case InfoObjectType.Warning:
                {
                    // Set information text properties
                    ReplaceImage(SQLDecryptor.Properties.Resources.Warning16.ToBitmap());
                    break;
                }
            }// Switch

            // Set the message and hyperlink, if necessary
            if(!String.IsNullOrEmpty(infoObject.Message))
                _richTextBox.Text = infoObject.Message;
            else
                _richTextBox.Text = "No additional information available.";
            
            // Add some additional information, if any
            if (!String.IsNullOrEmpty(infoObject.Hyperlink))
            {
                _richTextBox.AppendText("\r\n");
                _richTextBox.AppendText("<a href='" + infoObject.Hyperlink  + "'>Click here for more information</a>");
            }            
        }//ShowInfoObject

        public void ShowGenericException(Exception ex)
        {
            ReplaceImage(SQLDecryptor.Properties.Resources.Error16.ToBitmap());
            _richTextBox.Text = ex.Message;
        }//ShowGenericException

        /// <summary>
        /// Shows the icon given, or none, and releases the one it replaces.
        /// </summary>
        private void ReplaceImage(Image image)
        {
            Image previousImage = _pictureBox.Image;
            _pictureBox.Image = image;
            if (previousImage != null)
                previousImage.Dispose();
        }//ReplaceImage
    }//InfoTextHelper
}//SQLDecryptor.Helpers

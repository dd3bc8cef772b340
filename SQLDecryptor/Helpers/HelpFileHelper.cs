/*
 * Opens the application's compiled HTML Help file on the view that matches a screen or dialog of
 * the program. Callers pass their form and a HelpFileIndex value; OpenHelpFile first checks that
 * the file exists, warns and returns if it does not, and otherwise maps the value to a call to
 * Help.ShowHelp. Most values open a topic by keyword in the help index, while a few open the
 * contents, index or search tabs. The class holds no state and cannot be instantiated, so the
 * static method is its only entry point.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SQLDecryptor.Helpers
{
    public class HelpFileHelper
    {
        /// <summary>
        /// Each member selects one help view in OpenHelpFile, and every member has a case there;
        /// Contents and Default lead to the same table of contents view.
        /// </summary>
        public enum HelpFileIndex
        {
            Add_Server_Dialog,
            Contents,
            DecryptionWizard_SelectSource,
            DecryptionWizard_SelectEncryptedObjects,
            DecryptionWizard_SelectExportType,
            DecryptionWizard_SelectFileScriptingOptions,
            DecryptionWizard_SelectDatabaseOptions,
            DecryptionWizard_Confirmation,
            Default,
            Index,
            MainForm_Object_Window,
            MainForm_Decryptor_Window,
            SaveAs_Dialog,
            Script_Error_Dialog,
            Script_Generator,
            Search,
            Settings_AutoSave,
            Settings_DatabaseConnections,
            Settings_DecryptionWindow,
            Settings_ErrorLogging,
            Settings_Notifications,
            Settings_ObjectWindow,
            Settings_Tabs
        }//HelpFileIndex

        private HelpFileHelper()
        { 
            // This constructor is deliberately declared private to prevent
            // this class from being constructed
        }//HelpFileHelper

        /// <summary>
        /// The owner form becomes the parent of both the warning box and the help window. A value
        /// cast from an integer outside this enum matches no case, and the call then returns
        /// without showing anything.
        /// </summary>
        public static void OpenHelpFile(Form owner, HelpFileIndex indexType)
        {
            // Verify that the help file exists..
            if (File.Exists("Velmoras SQL Decryptor.chm") == false)
            {
                // The file name is relative, so both the existence check and every ShowHelp call
                // resolve it against the current working directory; if that directory is not the
                // folder holding the help file, this warning appears instead of help.
                MessageBox.Show(owner, "The help file could not be found in the working directory. " +
                                       "Please reinstall the application.", "Unable To Locate Help File",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Returning here ensures that ShowHelp is never reached when the file is not
                // found.
                return;
            }//if

            // Now display the file based on the find index type
            switch (indexType)
            {
                // Keyword cases open the topic indexed under the given string, so each string must
                // match a keyword in the help file's index exactly; editing the keywords in the
                // help file without editing these strings breaks the jump.
                case HelpFileIndex.Add_Server_Dialog:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex, "Adding Servers");
                    break;
                }

                // Contents and Default share one block, which opens the table of contents without
                // picking a topic.
                case HelpFileIndex.Contents:
                case HelpFileIndex.Default:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.TableOfContents);
                    break;
                }

                // The six wizard cases use keywords that share the "Decryption Wizard - " prefix,
                // one per wizard page; the case order here follows no page order.
                case HelpFileIndex.DecryptionWizard_Confirmation:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex, 
                                  "Decryption Wizard - Confirming Selected Options");
                    break;
                }

                // Keyword for the wizard page that sets options for writing to a database.
                case HelpFileIndex.DecryptionWizard_SelectDatabaseOptions:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex, 
                                  "Decryption Wizard - Selecting Database Options");
                    break;
                }

                // Keyword for the wizard page where the encrypted objects are picked.
                case HelpFileIndex.DecryptionWizard_SelectEncryptedObjects:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex, 
                                  "Decryption Wizard - Selecting Objects");
                    break;
                }

                // Keyword for the wizard page where the export type is chosen.
                case HelpFileIndex.DecryptionWizard_SelectExportType:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex, 
                                  "Decryption Wizard - Choosing an Export Type");
                    break;
                }

                // Keyword for the wizard page that sets options for scripting to files.
                case HelpFileIndex.DecryptionWizard_SelectFileScriptingOptions:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex, 
                                  "Decryption Wizard - Selecting Script Options");
                    break;
                }

                // Keyword for the first wizard page, where the source is picked.
                case HelpFileIndex.DecryptionWizard_SelectSource:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex, 
                                  "Decryption Wizard - Selecting the Source");
                    break;
                }

                // Opens the index tab with no keyword preselected, unlike the keyword cases above
                // and below.
                case HelpFileIndex.Index:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.Index);
                    break;
                }

                // The two main window cases and the Save As case use keywords with the "GUI
                // Introduction - " prefix.
                case HelpFileIndex.MainForm_Decryptor_Window:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex, 
                                  "GUI Introduction - Decryption Window");
                    break;
                }

                case HelpFileIndex.MainForm_Object_Window:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex,
                                  "GUI Introduction - The Object Window");
                    break;
                }

                // The keyword includes the literal ellipsis "Save As...", so it must match the
                // index entry character for character.
                case HelpFileIndex.SaveAs_Dialog:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex,
                                  "GUI Introduction - The Save As... Dialog");
                    break;
                }

                // The script error and script generator cases each point at an "Introduction"
                // topic of their own section.
                case HelpFileIndex.Script_Error_Dialog:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex,
                                 "Script Error Window - Introduction");
                    break;
                }

                case HelpFileIndex.Script_Generator:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex,
                                 "Script Generator - Introduction");
                    break;
                }

                // Opens the full-text search tab; the empty string supplies no search term, so the
                // user types one there.
                case HelpFileIndex.Search:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.Find, "");
                    break;
                }

                // Every Settings_ member maps one to one onto a keyword with the "Decryptor
                // Settings - " prefix, followed by the name of the settings page.
                case HelpFileIndex.Settings_AutoSave:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex,
                                "Decryptor Settings - Auto Save");
                    break;
                }

                case HelpFileIndex.Settings_DatabaseConnections:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex,
                                "Decryptor Settings - Database Connections");
                    break;
                }

                case HelpFileIndex.Settings_DecryptionWindow:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex,
                                "Decryptor Settings - Decryption Window");
                    break;
                }

                case HelpFileIndex.Settings_ErrorLogging:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex,
                                "Decryptor Settings - Error Logging");
                    break;
                }

                case HelpFileIndex.Settings_Notifications:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex,
                                "Decryptor Settings - Notifications");
                    break;
                }

                case HelpFileIndex.Settings_ObjectWindow:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex,
                                "Decryptor Settings - Object Window");
                    break;
                }

                case HelpFileIndex.Settings_Tabs:
                {
                    Help.ShowHelp(owner, "Velmoras SQL Decryptor.chm", HelpNavigator.KeywordIndex,
                                "Decryptor Settings - Tabs");
                    break;
                }
            }// Switch
        }//OpenHelpFile
    }//HelpFileHelper
}//SQLDecryptor.Helpers

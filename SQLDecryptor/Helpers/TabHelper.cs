/*
 * Manages the tabs of a VSTabControl that show decrypted SQL object text, each built tab holding
 * one read-only rich text box. AddTab decides whether an object refreshes a tab that already holds
 * it, replaces the selected tab or appends a new one, and BuildNewTab creates the tab and loads
 * the syntax-highlighted RTF produced by SyntaxHighlighter. Each tab keeps its EncryptedObject in
 * Tag and its text box keeps the object's DecryptionHash, which is how open objects and changed
 * text are recognised. Events from the tab control and the text boxes are passed on through this
 * class's own events, and word-wrap setting changes are pushed to every open tab.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using SDecryptControls;
using SDecryptHT.Objects;
using System.Drawing;
using SDecryptHT.Helpers;

namespace SQLDecryptor.Helpers
{
    public class TabHelper
    {
        //Constructor
        public TabHelper(VSTabControl tabControl)
            : base()
        {
            _syntaxHighlighter = new SyntaxHighlighter();

            _tabControl = tabControl;
            _tabControl.OnSelectedIndexChanged += new EventHandler(tabControl_SelectedIndexChanged);
            _tabControl.OnTabRightClicked += new MouseEventHandler(tabControl_OnTabRightClicked);

            // The static event lets a word-wrap change reach tabs that already exist, while tabs
            // built later read the setting in BuildNewTab.
            ConfigurationHelper.OnConfigurationChanged += new ConfigurationChangedEventHandler(ConfigurationHelper_OnConfigurationChanged);
        }

        #region Events
        /// <summary>
        /// Carries the selected tab's current page and page count, taken from its text box.
        /// </summary>
        public delegate void TabIndexChangedEventHandler(int currentPage, int totalPages);
        public event TabIndexChangedEventHandler OnTabIndexChanged;

        public event MouseEventHandler OnTabRightClicked;

        public delegate void RTBScrollEventHandler(int currentPage, int totalPages, int lastVisibleLine);
        public event RTBScrollEventHandler OnRTBScroll;

        public event MouseEventHandler OnRTBRightClick;
        #endregion

        #region Public Methods
        public void AddTab(EncryptedObject encObj)
        {
            // A tab matching by Equals or by CompareObjects means the object is already open, so
            // that tab is refreshed or just selected instead of opening a duplicate.
            int objIdx = ObjectAlreadyExists(encObj);
            if (objIdx >= 0)
            {
                ProcessItem(false, encObj, objIdx);
            }
            else
            {
                if (ConfigurationHelper.ForceNewTabOnDecryption)
                {
                    // A lone tab with a null Tag holds no object, so it is reused rather than
                    // leaving an empty tab beside the new one.
                    if (_tabControl.TabItems.Count == 1 && _tabControl.TabItems[0].Tag == null)
                        ProcessItem(false, encObj, -1);
                    else
                        ProcessItem(true, encObj, -1);
                }
                else
                    ProcessItem(false, encObj, -1);
            }
        }

        public void RemoveTab(int index)
        {
            _tabControl.TabItems.RemoveAt(index);
        }

        /// <summary>
        /// Removes all tabs except the one at the index provided
        /// </summary>
        /// <param name="leaveIndex">Index of tab that should not be removed.</param>
        public void RemoveAllBut(int leaveIndex)
        {
            // i stays 0 while tabs before the kept one are removed, because each removal shifts
            // the next tab down to index 0; on reaching the kept tab i moves to 1 and the rest are
            // removed there. Example: tabs A, B, C, D keeping C: A and B go at index 0, C sets i
            // to 1, D goes, one tab remains.
            int i = 0;
            VSTabItem tabToLeave = _tabControl.TabItems[leaveIndex];

            do
            {
                VSTabItem tab = _tabControl.TabItems[i];

                if (!tab.Equals(tabToLeave))
                    _tabControl.TabItems.Remove(tab);
                else if (i == 0)
                    i = 1;
                else if (i == 1)
                    i = 0;

            } while(_tabControl.TabItems.Count > 1);
        }

        public void RemoveAllTabsForServer(ServerObject so)
        {
            // Matches are collected first and removed afterwards so removals do not shift indexes
            // during the scan.
            List<VSTabItem> tempList = new List<VSTabItem>();
            for (int i = 0; i < _tabControl.TabItems.Count; i++)
            {
                VSTabItem tab = _tabControl.TabItems[i];
                EncryptedObject eo = tab.Tag as EncryptedObject;
                if (eo != null)
                {
                    ServerObject thisSO = eo.GetServerObject();
                    // Server names match case-insensitively; tabs whose Tag is not an
                    // EncryptedObject are always kept.
                    if (thisSO.ObjectName.ToLower() == so.ObjectName.ToLower())
                        tempList.Add(tab);
                }
            }

            foreach (VSTabItem tab in tempList)
                _tabControl.TabItems.Remove(tab);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Determines whether the encrypted object being loaded already exists in one of the tabs.
        /// </summary>
        /// <param name="encObj">Object to be loaded.</param>
        /// <returns>Index of VSTabItem already containing object.</returns>
        private int ObjectAlreadyExists(EncryptedObject encObj)
        {
            // Stays -1 when no tab matches; tabs with a null Tag are skipped and the first
            // matching tab wins.
            int index = -1;
            foreach (VSTabItem item in _tabControl.TabItems)
            {
                if (item.Tag != null)
                {
                    if ((item.Tag.Equals(encObj)) || CompareObjects(item.Tag as EncryptedObject, encObj))
                    {
                        index = _tabControl.TabItems.IndexOf(item);
                        break;
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Two objects match only when ObjectID, case-insensitive ObjectName, ObjectType and
        /// ParentObject (compared with ==) all agree.
        /// </summary>
        private bool CompareObjects(EncryptedObject objectA, EncryptedObject objectB)
        {
            bool equal = false;

            if (objectA.ObjectID == objectB.ObjectID)
            {
                if (objectA.ObjectName.ToLower() == objectB.ObjectName.ToLower())
                {
                    if (objectA.ObjectType == objectB.ObjectType)
                    {
                        if (objectA.ParentObject == objectB.ParentObject)
                        {
                            equal = true;
                        }
                    }
                }
            }

            return equal;
        }


        /// <summary>
        /// addNewTab true appends a tab; otherwise newIndex -1 replaces the selected tab in place,
        /// or adds a tab when none is selected, and any other value refreshes or reuses the tab at
        /// that index. Objects with null or empty DecryptedText are ignored entirely, so no tab
        /// changes.
        /// </summary>
        private void ProcessItem(bool addNewTab, EncryptedObject encObj, int newIndex)
        {
            if (!String.IsNullOrEmpty(encObj.DecryptedText))
            {
                VSTabItem vsTabItem;
                if (addNewTab)
                {
                    // BuildNewTab runs before the collection changes, so if highlighting throws,
                    // no tab is added or replaced.
                    vsTabItem = BuildNewTab(encObj);
                    _tabControl.TabItems.Add(vsTabItem);
                    _tabControl.SelectedTab = vsTabItem;
                }
                else
                {
                    if (newIndex == -1)
                    {
                        vsTabItem = BuildNewTab(encObj);

                        int currIndex = _tabControl.TabItems.IndexOf(_tabControl.SelectedTab);
                        if (currIndex >= 0)
                            _tabControl.TabItems[currIndex] = vsTabItem;
                        else
                            _tabControl.TabItems.Add(vsTabItem);
                        _tabControl.SelectedTab = vsTabItem;
                    }
                    else
                    {
                        bool rebuildTab = true;
                        VSTabItem existingTab = _tabControl.TabItems[newIndex];
                        if (existingTab != null)
                        {
                            if (existingTab.Controls.Count > 0)
                            {
                                RichTextBoxEx rtb = existingTab.Controls[0] as RichTextBoxEx;
                                if (rtb != null)
                                {
                                    if (rtb.Tag != null)
                                    {
                                        Guid rtbguid = (Guid)rtb.Tag;
                                        // On a hash match the existing tab and its text box are
                                        // left as they are and the tab only becomes selected.
                                        if (rtbguid == encObj.DecryptionHash)
                                        {
                                            _tabControl.SelectedTab = existingTab;
                                            rebuildTab = false;
                                        }
                                    }
                                }
                            }
                        }

                        if (rebuildTab)
                        {
                            vsTabItem = BuildNewTab(encObj);
                            // The replacement takes the Visible state of the tab it overwrites, so
                            // the position keeps its visibility.
                            vsTabItem.Visible = _tabControl.TabItems[newIndex].Visible;
                            _tabControl.TabItems[newIndex] = vsTabItem;
                            _tabControl.SelectedTab = vsTabItem;
                        }
                    }
                }
            }
        }

        private VSTabItem BuildNewTab(EncryptedObject encObj)
        {
            RichTextBoxEx rtb = new RichTextBoxEx();
            // Page scrolls, focus changes and right clicks on the text box are passed on through
            // this class's events.
            rtb.OnPageScroll += new RichTextBoxEx.PageScrollEventHandler(rtb_OnPageScroll);

            //Add event handlers
            rtb.LostFocus += new EventHandler(rtb_LostFocus);
            rtb.GotFocus += new EventHandler(rtb_GotFocus);
            rtb.MouseDown += new MouseEventHandler(rtb_MouseDown);


            rtb.BackColor = Color.White;
            rtb.ReadOnly = true;
            rtb.Font = new Font("Courier New", 9.75F);
            // Wrap is read once here; later changes arrive through
            // ConfigurationHelper_OnConfigurationChanged.
            rtb.WordWrap = ConfigurationHelper.WrapDecryptorText;
            rtb.Dock = DockStyle.Fill;
            rtb.BorderStyle = BorderStyle.None;
            // The hash lets ProcessItem detect whether reopened text differs from what is shown.
            rtb.Tag = encObj.DecryptionHash;

            //Create Tab
            VSTabItem vsTabItem = new VSTabItem();
            vsTabItem.Text = encObj.ObjectName;
            vsTabItem.BackColor = Color.White;
            vsTabItem.Padding = new Padding(5);
            // ObjectAlreadyExists and RemoveAllTabsForServer read this object back to find the
            // tab.
            vsTabItem.Tag = encObj;
            vsTabItem.EncryptedObjectType = encObj.ObjectType.ConvertObjectType();

            vsTabItem.Controls.Add(rtb);

            //Format with color
            byte[] rtfBytes = null;
            try
            {
                rtfBytes = _syntaxHighlighter.HighlightText(encObj.DecryptedText);
            }
            catch (Exception ex)
            {
                // The failure is written to the event log and then thrown again, so the caller of
                // AddTab still receives it.
                EventLogHelper.LogException(ex, System.Diagnostics.EventLogEntryType.Error);
                throw ex;
            }
            MemoryStream ms = new MemoryStream();
            ms.Write(rtfBytes, 0, rtfBytes.Length);
            // Writing leaves the stream position at the end, so it is rewound before LoadFile
            // reads the RTF.
            ms.Seek(0, SeekOrigin.Begin);

            rtb.Clear();
            rtb.LoadFile(ms, RichTextBoxStreamType.RichText);
            ms.Close();
            ms.Dispose();

            return vsTabItem;
        }
        #endregion

        #region Private Event Handlers
        private void rtb_MouseDown(object sender, MouseEventArgs e)
        {
            // Only right-button presses are passed on, with the text box as sender.
            if (e.Button == MouseButtons.Right)
            {
                if (OnRTBRightClick != null)
                    OnRTBRightClick(sender, e);
            }
        }

        private void rtb_GotFocus(object sender, EventArgs e)
        {
            // Mirrors the text box's focus onto the tab control so the control reflects which part
            // has focus.
            _tabControl.Focused = true;
        }

        private void rtb_LostFocus(object sender, EventArgs e)
        {
            _tabControl.Focused = false;
        }

        private void rtb_OnPageScroll(int currentPage, int totalPages, int lastVisibleLine)
        {
            if (OnRTBScroll != null)
                OnRTBScroll(currentPage, totalPages, lastVisibleLine);
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Nothing is done without a subscriber or a selected tab, and focus only moves when
            // the tab holds a control.
            if (OnTabIndexChanged != null && _tabControl.SelectedTab != null)
            {
                if (_tabControl.SelectedTab.Controls.Count > 0)
                {
                    RichTextBoxEx rtb = _tabControl.SelectedTab.Controls[0] as RichTextBoxEx;
                    rtb.Focus();
                    // Reports the page position of the text now shown so listeners can update
                    // their page display.
                    OnTabIndexChanged(rtb.CurrentPage, rtb.GetPageCount());
                }
            }
        }

        private void tabControl_OnTabRightClicked(object sender, MouseEventArgs e)
        {
            // The helper replaces the tab control as sender, so subscribers receive this
            // TabHelper.
            if (OnTabRightClicked != null)
                OnTabRightClicked(this, e);
        }

        private void ConfigurationHelper_OnConfigurationChanged(object sender, ConfigurationHelper.ConfigurationType configType)
        {
            // Only the word-wrap setting is handled; other configuration types are ignored here.
            switch (configType)
            {
                case ConfigurationHelper.ConfigurationType.Wrap_Decryptor_Text:
                    foreach (VSTabItem item in _tabControl.TabItems)
                    {
                        if (item.Controls.Count > 0)
                        {
                            RichTextBoxEx rtb = item.Controls[0] as RichTextBoxEx;
                            if (rtb != null)
                                rtb.WordWrap = ConfigurationHelper.WrapDecryptorText;
                        }
                    }
                    break;
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Set once in the constructor; every method here reads or changes this control's TabItems.
        /// </summary>
        private VSTabControl _tabControl;
        /// <summary>
        /// Shared by every BuildNewTab call to turn decrypted text into RTF bytes.
        /// </summary>
        private SyntaxHighlighter _syntaxHighlighter;
        #endregion
    }
}

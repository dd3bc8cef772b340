using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using SDecryptHT;
using SDecryptHT.Enums;
using SDecryptHT.Helpers;
using SDecryptHT.Objects;
using SQLDecryptor.Helpers;

namespace SQLDecryptor
{
    /// <summary>
    /// The main window: the object window with the servers, the decryption window with a tab for
    /// each decrypted object, the information panel and the status bar.
    /// </summary>
    public partial class MainForm : Form
    {
        #region Private members
        private event DecryptionEventHandler _onDecryptionRequested;

        private TabHelper _tabHelper;
        private StatusBarHelper _statusBarHelper;
        private InfoTextHelper _infoTextHelper;
        private AddServerHelper _addServerHelper = null;
        private List<ServerObject> _servers = new List<ServerObject>();
        private Thread _decryptThread = null;
        #endregion

        #region Constructors
        public MainForm()
        {
            InitializeComponent();

            foreach (string key in new string[] { "DatabaseServer16", "DatabaseServerError16", "Database16", "DatabaseWarning16" })
                ilTree.Images.Add(key, (System.Drawing.Icon)Properties.Resources.ResourceManager.GetObject(key));
            foreach (string key in Enum.GetNames(typeof(EncryptedObjectType)))
            {
                ilTree.Images.Add(key, (System.Drawing.Icon)Properties.Resources.ResourceManager.GetObject(key));
                ilTabs.Images.Add(key, (System.Drawing.Icon)Properties.Resources.ResourceManager.GetObject(key));
            }

            _tabHelper = new TabHelper(tabControl);
            _statusBarHelper = new StatusBarHelper(statusStrip);
            _infoTextHelper = new InfoTextHelper(pbInfo, rtbInfo);

            _tabHelper.OnTabIndexChanged += new TabHelper.TabIndexChangedEventHandler(_statusBarHelper.ShowPageCount);
            _tabHelper.OnRTBScroll += new TabHelper.RTBScrollEventHandler(tabHelper_OnRTBScroll);
            _tabHelper.OnTabRightClicked += new MouseEventHandler(tabHelper_OnTabRightClicked);
            _onDecryptionRequested += new DecryptionEventHandler(MainForm_OnDecryptionRequested);

            miWordWrap.Checked = ConfigurationHelper.WrapDecryptorText;
        }
        #endregion

        #region Servers
        private void MainForm_Load(object sender, EventArgs e)
        {
            _infoTextHelper.ShowWelcomeInfo();
            _statusBarHelper.SetReadyMode();
            _statusBarHelper.HidePageCount();
        }

        /// <summary>
        /// Reconnects each server of the server file once the window shows; one that cannot be
        /// reached comes back marked with its error.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            foreach (ServerObject saved in SerializationHelper.DeserializeServers())
            {
                _infoTextHelper.ShowLoadingServerInfo(saved.InstanceName);
                rtbInfo.Refresh();
                AddServer(new AddServerHelper().ReconnectServer(saved));
            }
            _infoTextHelper.ShowWelcomeInfo();
        }

        private void AddServer(ServerObject so)
        {
            _servers.Add(so);

            TreeNode serverNode = CreateNode(so, so.InformationType == InfoObjectType.Critical ? "DatabaseServerError16" : "DatabaseServer16");
            foreach (IDecryptObject database in so.Children)
            {
                TreeNode databaseNode = CreateNode(database, database.UserHasAccess ? "Database16" : "DatabaseWarning16");
                if (database.Children != null)
                {
                    foreach (IDecryptObject encObj in database.Children)
                        databaseNode.Nodes.Add(CreateNode(encObj, encObj.ObjectType.ConvertObjectType().ToString()));
                }
                serverNode.Nodes.Add(databaseNode);
            }
            tvServers.Nodes.Add(serverNode);
        }

        private static TreeNode CreateNode(IDecryptObject obj, string imageKey)
        {
            TreeNode node = new TreeNode(obj.ObjectName);
            node.Tag = obj;
            node.ImageKey = imageKey;
            node.SelectedImageKey = imageKey;
            return node;
        }

        private void miAddServer_Click(object sender, EventArgs e)
        {
            if (_addServerHelper != null && _addServerHelper.IsWorking)
                return;

            using (AddServerForm addServerForm = new AddServerForm())
            {
                if (addServerForm.ShowDialog(this) != DialogResult.OK)
                    return;

                _addServerHelper = new AddServerHelper();
                _addServerHelper.OnServerConnected += new AddServerEventHandler(addServerHelper_OnServerConnected);
                _addServerHelper.OnServerException += new AddServerEventHandler(addServerHelper_OnServerException);
                _addServerHelper.OnAbort += new AddServerEventHandler(addServerHelper_OnAbort);

                _statusBarHelper.SetServerLoadMode(addServerForm.ServerName);
                _addServerHelper.ConnectServer(addServerForm.SqlVersionType, addServerForm.ServerName, addServerForm.UserName, addServerForm.Password);
            }
        }

        private void addServerHelper_OnServerConnected(object sender, AddServerEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new AddServerEventHandler(addServerHelper_OnServerConnected), new object[] { sender, args });
                return;
            }

            AddServer(args.ServerObject);
            SerializationHelper.SerializeServers(_servers);
            _statusBarHelper.SetReadyMode();
        }

        private void addServerHelper_OnServerException(object sender, AddServerEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new AddServerEventHandler(addServerHelper_OnServerException), new object[] { sender, args });
                return;
            }

            _infoTextHelper.ShowGenericException(args.ConnectionError);
            _statusBarHelper.SetReadyMode();
        }

        private void addServerHelper_OnAbort(object sender, AddServerEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new AddServerEventHandler(addServerHelper_OnAbort), new object[] { sender, args });
                return;
            }

            _statusBarHelper.SetReadyMode();
        }

        private void miRemoveServer_Click(object sender, EventArgs e)
        {
            TreeNode serverNode = tvServers.SelectedNode;
            if (serverNode == null)
                return;
            while (serverNode.Parent != null)
                serverNode = serverNode.Parent;

            ServerObject so = (ServerObject)serverNode.Tag;
            so.Disconnect();
            _tabHelper.RemoveAllTabsForServer(so);
            tvServers.Nodes.Remove(serverNode);
            _servers.Remove(so);
            SerializationHelper.SerializeServers(_servers);
        }
        #endregion

        #region Decryption
        private void tvServers_AfterSelect(object sender, TreeViewEventArgs e)
        {
            IInfoObject infoObject = e.Node.Tag as IInfoObject;
            if (infoObject != null)
                _infoTextHelper.ShowInfoObject(infoObject);
        }

        private void tvServers_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            RequestDecryption(e.Node);
        }

        private void tvServers_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && tvServers.SelectedNode != null)
                RequestDecryption(tvServers.SelectedNode);
        }

        private void RequestDecryption(TreeNode node)
        {
            EncryptedObject encObj = node.Tag as EncryptedObject;
            if (encObj != null && _onDecryptionRequested != null)
            {
                DecryptionEventArgs args = new DecryptionEventArgs();
                args.EncryptedObject = encObj;
                _onDecryptionRequested(this, args);
            }
        }

        /// <summary>
        /// Decrypts on a worker thread; an object decrypted before opens from its cached text.
        /// </summary>
        private void MainForm_OnDecryptionRequested(object sender, DecryptionEventArgs args)
        {
            if (_decryptThread != null && _decryptThread.IsAlive)
                return;

            _statusBarHelper.SetDecryptMode(args.EncryptedObject);
            _decryptThread = new Thread(new ParameterizedThreadStart(DecryptObject));
            _decryptThread.IsBackground = true;
            _decryptThread.Start(args);
        }

        private void DecryptObject(object state)
        {
            DecryptionEventArgs args = (DecryptionEventArgs)state;
            try
            {
                if (String.IsNullOrEmpty(args.EncryptedObject.DecryptedText))
                    args.EncryptedObject.GetServerObject().DataConnection.DecryptObject(args.EncryptedObject);
                this.BeginInvoke(new DecryptionEventHandler(ShowDecryptedObject), new object[] { this, args });
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                this.BeginInvoke(new ExceptionEventHandler(ShowDecryptionError), new object[] { args.EncryptedObject, ex });
            }
        }

        private void ShowDecryptedObject(object sender, DecryptionEventArgs args)
        {
            _statusBarHelper.SetHighlightMode();
            statusStrip.Refresh();
            try
            {
                _tabHelper.AddTab(args.EncryptedObject);
            }
            catch (Exception ex)
            {
                _infoTextHelper.ShowGenericException(ex);
            }
            _statusBarHelper.SetReadyMode();
        }

        private void ShowDecryptionError(object sender, Exception e)
        {
            EventLogHelper.LogException(e, EventLogEntryType.Error);
            _infoTextHelper.ShowInfoObject((IInfoObject)sender);
            _statusBarHelper.SetReadyMode();
        }

        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                if (_decryptThread != null && _decryptThread.IsAlive)
                {
                    _statusBarHelper.SetDecryptCancelMode();
                    _decryptThread.Abort();
                    _statusBarHelper.SetReadyMode();
                }
                else if (_addServerHelper != null && _addServerHelper.IsWorking)
                {
                    _statusBarHelper.SetServerCancelMode(_addServerHelper.ServerName);
                    _addServerHelper.Abort();
                }
            }
            else if (e.KeyCode == Keys.F1)
            {
                HelpFileHelper.OpenHelpFile(this, tvServers.Focused ? HelpFileHelper.HelpFileIndex.MainForm_Object_Window :
                                                                      HelpFileHelper.HelpFileIndex.MainForm_Decryptor_Window);
            }
        }
        #endregion

        #region Tabs
        private void tabHelper_OnRTBScroll(int currentPage, int totalPages, int lastVisibleLine)
        {
            _statusBarHelper.ShowPageCount(currentPage, totalPages);
        }

        private void tabHelper_OnTabRightClicked(object sender, MouseEventArgs e)
        {
            cmsTabs.Show(Cursor.Position);
        }

        private void tabControl_OnTabCollectionChanged(object sender, EventArgs e)
        {
            if (tabControl.TabItems.Count == 0 && _statusBarHelper != null)
                _statusBarHelper.HidePageCount();
        }

        private void miCloseTab_Click(object sender, EventArgs e)
        {
            if (tabControl.SelectedTab != null)
                _tabHelper.RemoveTab(tabControl.TabItems.IndexOf(tabControl.SelectedTab));
        }

        private void miCloseAllButThis_Click(object sender, EventArgs e)
        {
            if (tabControl.SelectedTab != null)
                _tabHelper.RemoveAllBut(tabControl.TabItems.IndexOf(tabControl.SelectedTab));
        }

        private void WordWrap_Click(object sender, EventArgs e)
        {
            ConfigurationHelper.WrapDecryptorText = !ConfigurationHelper.WrapDecryptorText;
            miWordWrap.Checked = ConfigurationHelper.WrapDecryptorText;
        }

        /// <summary>
        /// The word wrap item is disabled while wrapping is off, so its clicks are taken here.
        /// </summary>
        private void statusStrip_MouseDown(object sender, MouseEventArgs e)
        {
            if (tsWordWrap.Bounds.Contains(e.Location))
                WordWrap_Click(sender, e);
        }

        /// <summary>
        /// Saves the selected tab's object as a SQL script or as rich text, with or without its
        /// DROP statement.
        /// </summary>
        private void miSaveAs_Click(object sender, EventArgs e)
        {
            EncryptedObject encObj = tabControl.SelectedTab == null ? null : tabControl.SelectedTab.Tag as EncryptedObject;
            if (encObj == null)
                return;

            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Filter = "SQL Script (*.sql)|*.sql|Rich Text Format (*.rtf)|*.rtf";
                saveFileDialog.FileName = encObj.ObjectName;
                if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
                    return;

                bool includeDrop = MessageBox.Show(this, "Include the DROP statement?", "Save As",
                                                   MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                FileHelper.FileType fileType = saveFileDialog.FilterIndex == 2 ? FileHelper.FileType.RTF : FileHelper.FileType.SQL;
                string filePath = saveFileDialog.FileName.Replace('/', '\\');

                try
                {
                    FileHelper.CreateFile(encObj, fileType, FileHelper.GetPathFromFilePath(filePath),
                        FileHelper.AppendExtensionToFile(FileHelper.GetFileFromFilePath(filePath), fileType.ToString().ToLower()), includeDrop);
                }
                catch (Exception ex)
                {
                    EventLogHelper.LogException(ex, EventLogEntryType.Error);
                    _infoTextHelper.ShowGenericException(ex);
                }
            }
        }
        #endregion

        #region Menu
        private void miContents_Click(object sender, EventArgs e)
        {
            HelpFileHelper.OpenHelpFile(this, HelpFileHelper.HelpFileIndex.Contents);
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}

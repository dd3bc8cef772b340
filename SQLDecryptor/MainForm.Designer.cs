namespace SQLDecryptor
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.miFile = new System.Windows.Forms.ToolStripMenuItem();
            this.miAddServer = new System.Windows.Forms.ToolStripMenuItem();
            this.miRemoveServer = new System.Windows.Forms.ToolStripMenuItem();
            this.miSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.miExit = new System.Windows.Forms.ToolStripMenuItem();
            this.miView = new System.Windows.Forms.ToolStripMenuItem();
            this.miWordWrap = new System.Windows.Forms.ToolStripMenuItem();
            this.miHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.miContents = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.tvServers = new System.Windows.Forms.TreeView();
            this.ilTree = new System.Windows.Forms.ImageList(this.components);
            this.tabControl = new SDecryptControls.VSTabControl();
            this.ilTabs = new System.Windows.Forms.ImageList(this.components);
            this.pnlInfo = new System.Windows.Forms.Panel();
            this.rtbInfo = new System.Windows.Forms.RichTextBox();
            this.pbInfo = new System.Windows.Forms.PictureBox();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.tsStatusText = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsDecryptBar = new System.Windows.Forms.ToolStripProgressBar();
            this.tsWordWrap = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsPageCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.cmsTabs = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miCloseTab = new System.Windows.Forms.ToolStripMenuItem();
            this.miCloseAllButThis = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.pnlInfo.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.cmsTabs.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miFile,
            this.miView,
            this.miHelp});
            this.menuStrip.Name = "menuStrip";
            // 
            // miFile
            // 
            this.miFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAddServer,
            this.miRemoveServer,
            this.miSaveAs,
            this.miExit});
            this.miFile.Name = "miFile";
            this.miFile.Text = "&File";
            // 
            // miAddServer
            // 
            this.miAddServer.Name = "miAddServer";
            this.miAddServer.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.miAddServer.Text = "&Add Server...";
            this.miAddServer.Click += new System.EventHandler(this.miAddServer_Click);
            // 
            // miRemoveServer
            // 
            this.miRemoveServer.Name = "miRemoveServer";
            this.miRemoveServer.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
            this.miRemoveServer.Text = "&Remove Server";
            this.miRemoveServer.Click += new System.EventHandler(this.miRemoveServer_Click);
            // 
            // miSaveAs
            // 
            this.miSaveAs.Name = "miSaveAs";
            this.miSaveAs.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.miSaveAs.Text = "Save &As...";
            this.miSaveAs.Click += new System.EventHandler(this.miSaveAs_Click);
            // 
            // miExit
            // 
            this.miExit.Name = "miExit";
            this.miExit.Text = "E&xit";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // miView
            // 
            this.miView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miWordWrap});
            this.miView.Name = "miView";
            this.miView.Text = "&View";
            // 
            // miWordWrap
            // 
            this.miWordWrap.Name = "miWordWrap";
            this.miWordWrap.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.W)));
            this.miWordWrap.Text = "&Word Wrap";
            this.miWordWrap.Click += new System.EventHandler(this.WordWrap_Click);
            // 
            // miHelp
            // 
            this.miHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miContents});
            this.miHelp.Name = "miHelp";
            this.miHelp.Text = "&Help";
            // 
            // miContents
            // 
            this.miContents.Name = "miContents";
            this.miContents.Text = "&Contents";
            this.miContents.Click += new System.EventHandler(this.miContents_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.tvServers);
            this.splitContainer.Panel2.Controls.Add(this.tabControl);
            this.splitContainer.Size = new System.Drawing.Size(800, 450);
            this.splitContainer.SplitterDistance = 240;
            // 
            // tvServers
            // 
            this.tvServers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvServers.HideSelection = false;
            this.tvServers.ImageList = this.ilTree;
            this.tvServers.Name = "tvServers";
            this.tvServers.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvServers_AfterSelect);
            this.tvServers.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvServers_NodeMouseDoubleClick);
            this.tvServers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvServers_KeyDown);
            // 
            // ilTree
            // 
            this.ilTree.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ilTree.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // tabControl
            // 
            this.tabControl.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.ImageList = this.ilTabs;
            this.tabControl.Name = "tabControl";
            this.tabControl.OnTabCollectionChanged += new System.EventHandler(this.tabControl_OnTabCollectionChanged);
            // 
            // ilTabs
            // 
            this.ilTabs.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ilTabs.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // pnlInfo
            // 
            this.pnlInfo.Controls.Add(this.rtbInfo);
            this.pnlInfo.Controls.Add(this.pbInfo);
            this.pnlInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlInfo.Name = "pnlInfo";
            this.pnlInfo.Padding = new System.Windows.Forms.Padding(3);
            this.pnlInfo.Size = new System.Drawing.Size(800, 64);
            // 
            // rtbInfo
            // 
            this.rtbInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbInfo.Name = "rtbInfo";
            this.rtbInfo.ReadOnly = true;
            // 
            // pbInfo
            // 
            this.pbInfo.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbInfo.Name = "pbInfo";
            this.pbInfo.Size = new System.Drawing.Size(22, 58);
            this.pbInfo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsStatusText,
            this.tsDecryptBar,
            this.tsWordWrap,
            this.tsPageCount});
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.MouseDown += new System.Windows.Forms.MouseEventHandler(this.statusStrip_MouseDown);
            // 
            // tsStatusText
            // 
            this.tsStatusText.Name = "tsStatusText";
            this.tsStatusText.Spring = true;
            this.tsStatusText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tsDecryptBar
            // 
            this.tsDecryptBar.Name = "tsDecryptBar";
            this.tsDecryptBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // tsWordWrap
            // 
            this.tsWordWrap.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.tsWordWrap.Name = "tsWordWrap";
            this.tsWordWrap.Text = "WRAP";
            // 
            // tsPageCount
            // 
            this.tsPageCount.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.tsPageCount.Name = "tsPageCount";
            // 
            // cmsTabs
            // 
            this.cmsTabs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miCloseTab,
            this.miCloseAllButThis});
            this.cmsTabs.Name = "cmsTabs";
            // 
            // miCloseTab
            // 
            this.miCloseTab.Name = "miCloseTab";
            this.miCloseTab.Text = "Close";
            this.miCloseTab.Click += new System.EventHandler(this.miCloseTab_Click);
            // 
            // miCloseAllButThis
            // 
            this.miCloseAllButThis.Name = "miCloseAllButThis";
            this.miCloseAllButThis.Text = "Close All But This";
            this.miCloseAllButThis.Click += new System.EventHandler(this.miCloseAllButThis_Click);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(800, 560);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.pnlInfo);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.Text = "SQL Decryptor";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.pnlInfo.ResumeLayout(false);
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.cmsTabs.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem miFile;
        private System.Windows.Forms.ToolStripMenuItem miAddServer;
        private System.Windows.Forms.ToolStripMenuItem miRemoveServer;
        private System.Windows.Forms.ToolStripMenuItem miSaveAs;
        private System.Windows.Forms.ToolStripMenuItem miExit;
        private System.Windows.Forms.ToolStripMenuItem miView;
        private System.Windows.Forms.ToolStripMenuItem miWordWrap;
        private System.Windows.Forms.ToolStripMenuItem miHelp;
        private System.Windows.Forms.ToolStripMenuItem miContents;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.TreeView tvServers;
        private System.Windows.Forms.ImageList ilTree;
        private SDecryptControls.VSTabControl tabControl;
        private System.Windows.Forms.ImageList ilTabs;
        private System.Windows.Forms.Panel pnlInfo;
        private System.Windows.Forms.RichTextBox rtbInfo;
        private System.Windows.Forms.PictureBox pbInfo;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel tsStatusText;
        private System.Windows.Forms.ToolStripProgressBar tsDecryptBar;
        private System.Windows.Forms.ToolStripStatusLabel tsWordWrap;
        private System.Windows.Forms.ToolStripStatusLabel tsPageCount;
        private System.Windows.Forms.ContextMenuStrip cmsTabs;
        private System.Windows.Forms.ToolStripMenuItem miCloseTab;
        private System.Windows.Forms.ToolStripMenuItem miCloseAllButThis;
    }
}

using System;
using System.Windows.Forms;
using SDecryptHT.Enums;
using SQLDecryptor.Helpers;

namespace SQLDecryptor
{
    /// <summary>
    /// Asks for the server, its version type and the login to connect with.
    /// </summary>
    public partial class AddServerForm : Form
    {
        public AddServerForm()
        {
            InitializeComponent();
            cboVersionType.DataSource = Enum.GetValues(typeof(SqlVersionType));
        }

        #region Properties
        public string ServerName
        {
            get { return txtServer.Text; }
        }

        public SqlVersionType SqlVersionType
        {
            get { return (SqlVersionType)cboVersionType.SelectedItem; }
        }

        public string UserName
        {
            get { return txtUserName.Text; }
        }

        public string Password
        {
            get { return txtPassword.Text; }
        }
        #endregion

        #region Event Handlers
        private void AddServerForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
                HelpFileHelper.OpenHelpFile(this, HelpFileHelper.HelpFileIndex.Add_Server_Dialog);
        }
        #endregion
    }
}

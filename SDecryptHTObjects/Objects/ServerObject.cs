using System;
using System.Data.SqlClient;

namespace SDecryptHT.Objects
{
    /// <summary>
    /// Top of the object tree: one SQL Server instance, its login and its connection. Its children
    /// are the databases that Connect loads.
    /// </summary>
    public class ServerObject
        : RootObject
    {
        #region Private members
        private string _instanceName = null;
        private string _userName = null;
        private string _password = null;
        private string _sqlVersion = null;
        private Enums.SqlVersionType _sqlVersionType;
        private int _connectionTimeout = 15;
        private DataConnection _dataConnection = null;

        private event EventHandler _onServerConnected;
        private event ExceptionEventHandler _onServerException;
        #endregion

        #region Constructors
        public ServerObject(string instanceName, string userName, string password)
        {
            this.InstanceName = instanceName;
            this.UserName = userName;
            this.Password = password;
            this.ObjectName = instanceName;
            this.ObjectType = Enums.DecryptObjectType.Server;
        }
        #endregion

        #region Events
        /// <summary>
        /// Fired when Connect has opened the connection and loaded the tree.
        /// </summary>
        public event EventHandler OnServerConnected
        {
            add { _onServerConnected += value; }
            remove { _onServerConnected -= value; }
        }

        /// <summary>
        /// Fired with the exception that stopped Connect.
        /// </summary>
        public event ExceptionEventHandler OnServerException
        {
            add { _onServerException += value; }
            remove { _onServerException -= value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Opens the connection with the login held here (integrated security when the user name
        /// is empty), reads the server's version and loads its databases and encrypted objects.
        /// A failure marks the server Critical and raises OnServerException.
        /// </summary>
        public void Connect()
        {
            try
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                builder.DataSource = this.InstanceName;
                if (String.IsNullOrEmpty(this.UserName))
                {
                    builder.IntegratedSecurity = true;
                }
                else
                {
                    builder.UserID = this.UserName;
                    builder.Password = this.Password;
                }
                builder.ConnectTimeout = this.ConnectionTimeout;

                _dataConnection = new DataConnection(builder.ConnectionString);
                _dataConnection.Open();

                this.SqlVersion = _dataConnection.ServerVersion;
                this.Children = _dataConnection.LoadDatabases(this);
                this.UserHasAccess = true;
                this.InformationType = Enums.InfoObjectType.Normal;
                this.Message = null;
            }
            catch (Exception ex)
            {
                this.UserHasAccess = false;
                this.InformationType = Enums.InfoObjectType.Critical;
                this.Message = ex.Message;

                if (_onServerException != null)
                    _onServerException(this, ex);
                return;
            }

            if (_onServerConnected != null)
                _onServerConnected(this, EventArgs.Empty);
        }

        /// <summary>
        /// Closes the connection, if one was opened.
        /// </summary>
        public void Disconnect()
        {
            if (_dataConnection != null)
                _dataConnection.Close();
        }
        #endregion

        #region Properties
        public string InstanceName
        {
            get { return this._instanceName; }
            set { this._instanceName = value; }
        }
        public string UserName
        {
            get { return this._userName; }
            set { this._userName = value; }
        }
        public string Password
        {
            get { return this._password; }
            set { this._password = value; }
        }
        /// <summary>
        /// The version the server reported when the connection was opened.
        /// </summary>
        public string SqlVersion
        {
            get { return this._sqlVersion; }
            set { this._sqlVersion = value; }
        }
        public Enums.SqlVersionType SqlVersionType
        {
            get { return this._sqlVersionType; }
            set { this._sqlVersionType = value; }
        }
        /// <summary>
        /// Seconds to wait for the connection to open.
        /// </summary>
        public int ConnectionTimeout
        {
            get { return this._connectionTimeout; }
            set { this._connectionTimeout = value; }
        }
        public DataConnection DataConnection
        {
            get { return this._dataConnection; }
        }
        #endregion
    }
}

using System;
using SDecryptHT.Enums;
using System.Threading;
using SDecryptHT;
using SDecryptHT.Objects;
using System.Diagnostics;

namespace SQLDecryptor.Helpers
{
    public class AddServerHelper
    {
        #region Private members
        private Thread _connectThread = null;
        private Thread _afterConnectThread = null;

        // Events fired when the server is completed connection or not
        private ServerObject _so;
        private event AddServerEventHandler _onServerConnected;
        private event AddServerEventHandler _onServerException;
        private event AddServerEventHandler _onAbort;
        
        // SQL Version Type (Express or Enterprise)
        private SqlVersionType _sqlVersionType;

        // Server loader properties
        private string _serverName;
        private string _userName;
        private string _password;
        private bool _isWorking;
        private bool _isAborted;
        #endregion

        #region Constructors
        public AddServerHelper()
        {
            IsWorking = false;
            IsAborted = false;
        }
        #endregion

        #region Public interface

        /// <summary>
        /// Even fired when a valid instance is returned from the server loader.
        /// </summary>
        public event AddServerEventHandler OnServerConnected
        {
            add { _onServerConnected += value; }
            remove { _onServerConnected -= value; }
        }

        /// <summary>
        /// Event fired when the server loader was not able to connect to the server.
        /// </summary>
        public event AddServerEventHandler OnServerException
        {
            add { _onServerException += value; }
            remove { _onServerException -= value; }
        }

        /// <summary>
        /// Event fired when the server loader was aborted.
        /// </summary>
        public event AddServerEventHandler OnAbort
        {
            add { _onAbort += value; }
            remove { _onAbort -= value; }
        }

        /// <summary>
        /// Specifies if the server loader is currently trying to connect to the server
        /// </summary>
        public bool IsWorking
        {
            get { return _isWorking; }
            set { _isWorking = value; }
        }

        public bool IsAborted
        {
            get { return _isAborted; }
            set { _isAborted = value; }
        }

        public string ServerName
        {
            get { return _serverName; }
        }

        /// <summary>
        /// Cancel the current connection.
        /// </summary>
        public void Abort()
        {
            // Disable events so we don't fire any other event
            _onServerConnected = null;
            _onServerException = null;

            // Abort the connection thread
            if (_connectThread != null)
            {
                // Thread.Abort raises ThreadAbortException inside the connect thread, so Connect
                // can stop at any point; the ServerObject is then disconnected below whatever
                // state it reached.
                _connectThread.Abort();
                _connectThread = null;
            }

            if (_afterConnectThread != null)
            {
                _afterConnectThread.Abort();
                _afterConnectThread = null;
            }

            if (_so != null)
                _so.Disconnect();

            // Fire the Abort event
            if (_onAbort != null)
            {
                AddServerEventArgs e = new AddServerEventArgs();
                e.ServerObject = _so;
                e.ConnectionError = new Exception("Server loading was aborted by the user pressing the ESC key.");
                e.WasAborted = true;
                // The sender is always null here, and the message text assumes the user pressed
                // ESC whatever the cause. Callers read WasAborted to tell this apart from a real
                // connection error.
                _onAbort(null, e);
            }

            IsWorking = false;
            // IsAborted is set last, so a worker thread checking it during Abort can still see
            // false; clearing the event fields first is what keeps a late success or failure from
            // being raised.
            IsAborted = true;
        }

        /// <summary>
        /// Add a new server.
        /// </summary>
        /// <param name="serverName">Name/IPAddress of the SQL server.</param>
        /// <param name="userName">Windows/SQL user name</param>
        /// <param name="password">Windows/SQL password</param>
        public void ConnectServer(SqlVersionType sqlVersionType, string serverName, string userName, string password)
        {
            IsAborted = false;                                  // We're not aborted
            IsWorking = true;                                   // We're working

            _serverName = serverName;
            _userName = userName;
            _password = password;
            _sqlVersionType = sqlVersionType;

            // Initialize a new server object
            _so = new ServerObject(_serverName, _userName, _password);

            // Connect the server on a background thread
            _connectThread = new Thread(DoConnection);
            // The connect thread uses a single-threaded apartment, which code that needs STA (such
            // as COM or UI components) requires. Background threads also end with the process
            // instead of keeping it alive.
            _connectThread.SetApartmentState(ApartmentState.STA);
            _connectThread.IsBackground = true;
            _connectThread.Start();
        }

        /// <summary>
        /// Establish a database connection for a server when the SQLDecryptor program first starts
        /// </summary>
        /// <param name="so"></param>
        /// <returns></returns>
        public ServerObject ReconnectServer(ServerObject so)
        {
            // Initialize working flags
            IsAborted = false;
            IsWorking = true;
            
            // Initialize a new server object
            ServerObject so2 = new ServerObject(so.InstanceName, so.UserName, so.Password);
            so2.ObjectID = so.ObjectID;
            so2.ObjectName = so.ObjectName;
            so2.ObjectType = so.ObjectType;
            so2.SqlVersion = so.SqlVersion;
            so2.SqlVersionType = so.SqlVersionType;
            so2.UserHasAccess = so.UserHasAccess;
            so2.ConnectionTimeout = so.ConnectionTimeout;

            // Connect the server
            so2.Connect();

            // We're done working
            IsWorking = false;

            return so2;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Method to be called on the database connection thread.
        /// </summary>
        private void DoConnection()
        {
            // Set the SQL Version Type
            _so.SqlVersionType = _sqlVersionType;

            // Set the database connection timeout
            _so.ConnectionTimeout = ConfigurationHelper.DatabaseTimeout;

            // Routines to be call when the connection was successful or not
            _so.OnServerConnected += new EventHandler(so_OnServerConnected);
            _so.OnServerException += new ExceptionEventHandler(so_OnServerException);

            // Try to connect the database
            _so.Connect();
        }

        /// <summary>
        /// Event fired when the server is now connected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void so_OnServerConnected(object sender, EventArgs e)
        {
            // The success event is raised on a separate thread so that handlers run outside the
            // connect thread; if nobody subscribed, IsWorking stays true after a successful
            // connect.
            if (_onServerConnected != null)
            {
                AddServerEventArgs addServerArgs = new AddServerEventArgs();
                addServerArgs.ServerObject = _so;

                // The thread is stored so Abort can stop a handler that is still running.
                _afterConnectThread = new Thread(AfterServerConnected);
                _afterConnectThread.IsBackground = true;
                _afterConnectThread.Start(addServerArgs);
            }
        }

        /// <summary>
        /// Event fired when an error has occurred while trying to connect to the database.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void so_OnServerException(object sender, Exception e)
        {
            // Log the error that has occurred
            EventLogHelper.LogException(e, EventLogEntryType.Error);
            AddServerEventArgs addServerArgs = new AddServerEventArgs();
            addServerArgs.ConnectionError = e;
            addServerArgs.ServerObject = _so;

            // We're done working
            // The handler is copied first, because Abort may clear the field at any moment.
            AddServerEventHandler onServerException = _onServerException;
            if (!_isAborted && onServerException != null)
                onServerException(sender, addServerArgs);
            
            // IsWorking turns false whether or not any handler ran.
            IsWorking = false;
        }

        /// <summary>
        /// Method to be passed to a parameterized ThreadStart.
        /// </summary>
        /// <param name="addServerArgs"></param>
        private void AfterServerConnected(object addServerArgs)
        {
            // Fire the OnConnected event
            // The handler is copied first, because Abort may clear the field at any moment.
            AddServerEventHandler onServerConnected = _onServerConnected;
            if (!_isAborted && onServerConnected != null)
                onServerConnected(null, addServerArgs as AddServerEventArgs);

            // We're done working 
            IsWorking = false;
        }
        #endregion
    }
}

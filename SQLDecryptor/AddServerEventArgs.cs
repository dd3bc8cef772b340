using System;
using SDecryptHT.Objects;

namespace SQLDecryptor
{
    public class AddServerEventArgs : EventArgs
    {
        private ServerObject _serverObject;
        private Exception _connectionError;
        private bool _wasAborted;

        public AddServerEventArgs()
        {
            ServerObject = null;
            ConnectionError = null;
            WasAborted = false;
        }//AddServerEventArgs

        public ServerObject ServerObject
        {
            get { return _serverObject; }
            set { _serverObject = value; }
        }//ServerObject

        public Exception ConnectionError
        {
            get { return _connectionError; }
            set { _connectionError = value; }
        }//ConnectionError

        public bool WasAborted
        {
            get { return _wasAborted; }
            set { _wasAborted = value; }
        }//WasAborted
    }//AddServerEventArgs

}//SQLDecryptor

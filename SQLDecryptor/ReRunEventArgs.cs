/*
 * Event data for re-running a step on one encrypted object. Besides the object it carries optional
 * database options, an exception and an index; the constructor clears them all and sets Index to
 * 0.
 */
using System;
using SDecryptHT.Objects;

namespace SQLDecryptor
{
    public class ReRunEventArgs : EventArgs
    {
        private EncryptedObject _encryptedObject;
        /// <summary>
        /// Nullable, so a null value can stand for a run with no database options at all.
        /// </summary>
        private DatabaseOptions? _dbOptions;
        private Exception _ex;
        /// <summary>
        /// Defaults to 0, which is also a valid index, so 0 alone does not show that no index was
        /// set.
        /// </summary>
        private int _index;

        public ReRunEventArgs()
        {
            EncryptedObject = null;
            DatabaseOptions = null;
            Exception = null;
            Index = 0;
        }//ReRunEventArgs

        public EncryptedObject EncryptedObject
        {
            get { return _encryptedObject; }
            set { _encryptedObject = value; }
        }//EncryptedObject

        public DatabaseOptions? DatabaseOptions
        {
            get { return _dbOptions; }
            set { _dbOptions = value; }
        }//DatabaseOptions

        public Exception Exception
        {
            get { return _ex; }
            set { _ex = value; }
        }//Exception

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }//Index


        /// <summary>
        /// One shared instance made by the parameterless constructor, with every property cleared.
        /// </summary>
        public static ReRunEventArgs Empty = new ReRunEventArgs();
    }//ReRunEventArgs

}//SQLDecryptor

/*
 * Event data that carries one encrypted object to handlers of a decryption event; the constructor
 * leaves the object null, and Empty is one shared instance built that way.
 */
using System;
using SDecryptHT.Objects;

namespace SQLDecryptor
{
    public class DecryptionEventArgs : EventArgs
    {
        private EncryptedObject _encryptedObject;

        public DecryptionEventArgs()
        {
            EncryptedObject = null;
        }//DecryptionEventArgs

        public EncryptedObject EncryptedObject
        {
            get { return _encryptedObject; }
            set { _encryptedObject = value; }
        }//EncryptedObject

        public static DecryptionEventArgs Empty = new DecryptionEventArgs();
    }//DecryptionEventArgs

}//SQLDecryptor

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using SDecryptHT.Enums;
using SDecryptHT.Objects;

namespace SQLDecryptor.Helpers
{
    public class SerializationHelper
    {
        #region Variables & Definitions

        [Serializable]
        private struct SerializedServer
        {
            public SqlVersionType SqlVersionType;
            public string InstanceName;
            public string Data;
        }

        private sealed class SerializedServerBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type[] allowedTypes = new Type[] { typeof(SerializedServer[]), typeof(SerializedServer), typeof(SqlVersionType) };

                foreach (Type allowedType in allowedTypes)
                {
                    if (allowedType.FullName == typeName)
                        return allowedType;
                }

                throw new SerializationException("Unexpected type in server file: " + typeName);
            }
        }

        private static byte[] pKey = new byte[32];
        private static byte[] pIV = new byte[16];

        #endregion
        #region Constructors

        private SerializationHelper(){}

        #endregion
        #region Methods

        public static void SerializeServers(List<ServerObject> servers)
        {
            Stream pStream = null;
            SerializedServer[] serializedServers = new SerializedServer[servers.Count];

            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Context = new StreamingContext(StreamingContextStates.File);
            binaryFormatter.AssemblyFormat = FormatterAssemblyStyle.Simple;

            try
            {
                pStream = new FileStream(FileHelper.ExecutablePath + "\\SqlDecryptor.sdf", FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
                int i = 0;
                foreach (ServerObject so in servers)
                {
                    serializedServers[i] = new SerializedServer();
                    serializedServers[i].SqlVersionType = so.SqlVersionType;
                    serializedServers[i].Data = EncryptObject(so.ObjectName + "|" + so.UserName + "|" + so.Password);
                    serializedServers[i].InstanceName = so.InstanceName;

                    i++;
                }

                binaryFormatter.Serialize(pStream, serializedServers);
            }
            catch (Exception ex)
            {
                EventLogHelper.LogException(ex, System.Diagnostics.EventLogEntryType.Error);
            }
            finally
            {
                if (pStream != null)
                {
                    pStream.Close();
                    pStream.Dispose();
                }
            }
        }

        public static List<ServerObject> DeserializeServers()
        {
            List<ServerObject> servers = new List<ServerObject>();
            Stream pStream = null;

            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Context = new StreamingContext(StreamingContextStates.File);
            binaryFormatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
            binaryFormatter.Binder = new SerializedServerBinder();

            try
            {
                pStream = new FileStream(FileHelper.ExecutablePath + "\\SqlDecryptor.sdf", FileMode.Open, FileAccess.Read, FileShare.None);

                SerializedServer[] serializedServers = (SerializedServer[])binaryFormatter.Deserialize(pStream);


                foreach (SerializedServer ss in serializedServers)
                {
                    string decryptedData = DecryptObject(ss.Data);
                    string[] data = decryptedData.Split(new char[] { '|' }, 3);
                    ServerObject so = new ServerObject(ss.InstanceName, data[1], data[2]);
                    so.SqlVersionType = ss.SqlVersionType;

                    servers.Add(so);
                }
                
            }
            catch (Exception ex)
            {
                EventLogHelper.LogException(ex, System.Diagnostics.EventLogEntryType.Error);
            }
            finally
            {
                if (pStream != null)
                {
                    pStream.Close();
                    pStream.Dispose();
                }
            }

            return servers;
        }

        #endregion

        #region Encryption/Decryption Functions

        private static string EncryptObject(string unencryptedString)
        {
            byte[] inputByteArray = Encoding.Unicode.GetBytes(unencryptedString);

            MemoryStream ms = new MemoryStream();
            Rijndael rijndael = Rijndael.Create();

            rijndael.Key = pKey;
            rijndael.IV = pIV;

            CryptoStream cs = new CryptoStream(ms, rijndael.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.Close();

            // The fixed key above protects nothing by itself; the result is protected with the
            // current user's key.
            return Convert.ToBase64String(ProtectedData.Protect(ms.ToArray(), null, DataProtectionScope.CurrentUser));
        }

        private static string DecryptObject(string encryptedData)
        {
            byte[] inputByteArray = Convert.FromBase64String(encryptedData);
            try
            {
                inputByteArray = ProtectedData.Unprotect(inputByteArray, null, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException)
            {
                // A server file saved before the user's key was used holds the data under the
                // fixed key alone; it is read as it is and protected at the next save.
            }

            MemoryStream ms = new MemoryStream();
            Rijndael rijndael = Rijndael.Create();
            rijndael.Key = pKey;
            rijndael.IV = pIV;

            CryptoStream cs = new CryptoStream(ms, rijndael.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.Close();

            return Encoding.Unicode.GetString(ms.ToArray());
        }

        #endregion
    }
}

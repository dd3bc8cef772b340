using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using SDecryptHT.Enums;

namespace SDecryptHT.Objects
{
    /// <summary>
    /// The connection of one server: lists its databases and encrypted objects, recovers their
    /// text and writes the statements that drop them.
    /// </summary>
    public class DataConnection
    {
        #region Private members
        private SqlConnection _connection = null;
        #endregion

        #region Constructors
        public DataConnection(string connectionString)
        {
            _connection = new SqlConnection(connectionString);
        }
        #endregion

        #region Properties
        public string ServerVersion
        {
            get { return _connection.ServerVersion; }
        }
        #endregion

        #region Public Methods
        public void Open()
        {
            _connection.Open();
        }

        public void Close()
        {
            _connection.Close();
        }

        /// <summary>
        /// Loads each database of the server, and under each one the login can use, its encrypted
        /// objects. A database the login cannot use carries a warning instead.
        /// </summary>
        public List<IDecryptObject> LoadDatabases(ServerObject server)
        {
            List<IDecryptObject> databases = new List<IDecryptObject>();
            SqlCommand command = new SqlCommand("SELECT name, dbid, HAS_DBACCESS(name) FROM master.dbo.sysdatabases ORDER BY name", _connection);
            using (SqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    RootObject database = new RootObject();
                    database.ObjectName = reader.GetString(0);
                    database.ObjectID = Convert.ToString(reader.GetValue(1));
                    database.ObjectType = DecryptObjectType.Database;
                    database.ParentObject = server;
                    database.UserHasAccess = Convert.ToInt32(reader.GetValue(2)) == 1;
                    if (!database.UserHasAccess)
                    {
                        database.InformationType = InfoObjectType.Warning;
                        database.Message = "The login '" + server.UserName + "' cannot use the database '" + database.ObjectName + "'.";
                    }
                    databases.Add(database);
                }
            }

            foreach (RootObject database in databases)
            {
                if (database.UserHasAccess)
                    database.Children = LoadEncryptedObjects(database);
            }

            return databases;
        }

        /// <summary>
        /// Recovers the text of an encrypted object: inside a transaction that is always rolled
        /// back, the object is altered to an encrypted dummy of the same kind and at least the
        /// same length, and the text is the encrypted text XOR the dummy's encrypted text XOR the
        /// dummy's text. An object that cannot be decrypted is marked Critical with the reason.
        /// </summary>
        public void DecryptObject(EncryptedObject encObj)
        {
            try
            {
                _connection.ChangeDatabase(encObj.ParentObject.ObjectName);

                string parentName;
                byte[] encrypted = ReadEncryptedText(encObj, null, out parentName);
                string dummyText = CreateDummyObject(encObj, parentName, encrypted.Length / 2);
                byte[] dummyEncrypted;

                SqlTransaction transaction = _connection.BeginTransaction();
                try
                {
                    new SqlCommand("ALTER" + dummyText.Substring("CREATE".Length), _connection, transaction).ExecuteNonQuery();
                    dummyEncrypted = ReadEncryptedText(encObj, transaction, out parentName);
                }
                finally
                {
                    transaction.Rollback();
                }

                byte[] dummyPlain = Encoding.Unicode.GetBytes(dummyText);
                byte[] plain = new byte[encrypted.Length];
                for (int i = 0; i < plain.Length; i++)
                    plain[i] = (byte)(encrypted[i] ^ dummyEncrypted[i] ^ dummyPlain[i]);

                encObj.DecryptedText = Encoding.Unicode.GetString(plain);
                encObj.DecryptionHash = new Guid(MD5.Create().ComputeHash(plain));
                encObj.InformationType = InfoObjectType.Normal;
                encObj.Message = null;
            }
            catch (Exception ex)
            {
                encObj.InformationType = InfoObjectType.Critical;
                encObj.Message = "'" + encObj.ObjectName + "' could not be decrypted: " + ex.Message;
                throw;
            }
        }

        /// <summary>
        /// The statement that drops the object if it exists.
        /// </summary>
        public string CreateDropObjectQuery(EncryptedObject encObj)
        {
            string name = QuoteName(encObj.ObjectName);

            return "IF OBJECT_ID(N'" + name.Replace("'", "''") + "') IS NOT NULL\r\n" +
                   "\tDROP " + GetObjectKeyword(encObj.ObjectType) + " " + name + "\r\nGO";
        }
        #endregion

        #region Private Methods
        private List<IDecryptObject> LoadEncryptedObjects(RootObject database)
        {
            List<IDecryptObject> objects = new List<IDecryptObject>();
            _connection.ChangeDatabase(database.ObjectName);

            SqlCommand command = new SqlCommand("SELECT o.id, o.name, o.xtype, OBJECTPROPERTY(o.parent_obj, 'IsView') FROM sysobjects o " +
                                                "WHERE OBJECTPROPERTY(o.id, 'IsEncrypted') = 1 ORDER BY o.name", _connection);
            using (SqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    EncryptedObject encObj = new EncryptedObject();
                    encObj.ObjectID = Convert.ToString(reader.GetValue(0));
                    encObj.ObjectName = reader.GetString(1);
                    encObj.ParentObject = database;

                    switch (reader.GetString(2).Trim())
                    {
                        case "P":
                            encObj.ObjectType = DecryptObjectType.StoredProcedure;
                            break;
                        case "V":
                            encObj.ObjectType = DecryptObjectType.View;
                            break;
                        case "TR":
                            encObj.ObjectType = DecryptObjectType.Trigger;
                            encObj.ObjectSubType = !reader.IsDBNull(3) && Convert.ToInt32(reader.GetValue(3)) == 1 ?
                                EncryptedObjectSubType.ViewTrigger : EncryptedObjectSubType.TableTrigger;
                            break;
                        case "FN":
                            encObj.ObjectType = DecryptObjectType.Function;
                            encObj.ObjectSubType = EncryptedObjectSubType.ScalarFunction;
                            break;
                        case "IF":
                            encObj.ObjectType = DecryptObjectType.Function;
                            encObj.ObjectSubType = EncryptedObjectSubType.InlineTableFunction;
                            break;
                        case "TF":
                            encObj.ObjectType = DecryptObjectType.Function;
                            encObj.ObjectSubType = EncryptedObjectSubType.TableFunction;
                            break;
                        default:
                            continue;
                    }
                    objects.Add(encObj);
                }
            }

            return objects;
        }

        /// <summary>
        /// Reads the encrypted text of an object, and the name of the table or view it sits on.
        /// </summary>
        private byte[] ReadEncryptedText(EncryptedObject encObj, SqlTransaction transaction, out string parentName)
        {
            SqlCommand command = new SqlCommand("SELECT c.ctext, OBJECT_NAME(o.parent_obj) FROM syscomments c " +
                                                "JOIN sysobjects o ON o.id = c.id WHERE c.id = @id ORDER BY c.colid", _connection, transaction);
            command.Parameters.Add("@id", SqlDbType.Int).Value = Int32.Parse(encObj.ObjectID);

            parentName = null;
            MemoryStream text = new MemoryStream();
            using (SqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    byte[] chunk = (byte[])reader.GetValue(0);
                    text.Write(chunk, 0, chunk.Length);
                    if (!reader.IsDBNull(1))
                        parentName = reader.GetString(1);
                }
            }

            if (text.Length == 0)
                throw new InvalidOperationException("The server holds no text for the object.");

            return text.ToArray();
        }

        /// <summary>
        /// The text of an encrypted dummy of the same kind as the object, padded with a comment to
        /// at least the given length.
        /// </summary>
        private static string CreateDummyObject(EncryptedObject encObj, string parentName, int length)
        {
            string text = "CREATE " + GetObjectKeyword(encObj.ObjectType) + " " + QuoteName(encObj.ObjectName);
            switch (encObj.ObjectSubType)
            {
                case EncryptedObjectSubType.TableTrigger:
                    text += " ON " + QuoteName(parentName) + " WITH ENCRYPTION FOR INSERT AS RETURN";
                    break;
                case EncryptedObjectSubType.ViewTrigger:
                    text += " ON " + QuoteName(parentName) + " WITH ENCRYPTION INSTEAD OF INSERT AS RETURN";
                    break;
                case EncryptedObjectSubType.ScalarFunction:
                    text += "() RETURNS INT WITH ENCRYPTION AS BEGIN RETURN 0 END";
                    break;
                case EncryptedObjectSubType.InlineTableFunction:
                    text += "() RETURNS TABLE WITH ENCRYPTION AS RETURN SELECT 0 AS x";
                    break;
                case EncryptedObjectSubType.TableFunction:
                    text += "() RETURNS @t TABLE (x INT) WITH ENCRYPTION AS BEGIN RETURN END";
                    break;
                default:
                    text += encObj.ObjectType == DecryptObjectType.View ? " WITH ENCRYPTION AS SELECT 0 AS x" : " WITH ENCRYPTION AS RETURN";
                    break;
            }

            return text + "\r\n--" + new string('-', Math.Max(0, length - text.Length - 4));
        }

        private static string GetObjectKeyword(DecryptObjectType objectType)
        {
            switch (objectType)
            {
                case DecryptObjectType.StoredProcedure:
                    return "PROCEDURE";
                case DecryptObjectType.View:
                    return "VIEW";
                case DecryptObjectType.Trigger:
                    return "TRIGGER";
                case DecryptObjectType.Function:
                    return "FUNCTION";
                default:
                    throw new ArgumentOutOfRangeException("objectType", objectType, "Only encrypted objects can be altered or dropped.");
            }
        }

        private static string QuoteName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }
        #endregion
    }
}

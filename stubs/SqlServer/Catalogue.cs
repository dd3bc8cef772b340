// A stand-in for SQL Server, for running the program and its tests where no SQL Server can be had.
// This file is its catalogue: logins, databases, users and objects, loaded from the seed .sql
// files, and the few statements that the program's DataConnection sends, recognised by their
// shape and answered from the catalogue.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStub
{
    /// <summary>
    /// An error as SQL Server reports it: number, severity and message.
    /// </summary>
    public class SqlErrorException : Exception
    {
        private int _number;
        private byte _severity;

        public SqlErrorException(int number, byte severity, string message)
            : base(message)
        {
            _number = number;
            _severity = severity;
        }

        public int Number
        {
            get { return _number; }
        }

        public byte Severity
        {
            get { return _severity; }
        }
    }

    /// <summary>
    /// The rows a query answers: column names, each column's type, and the rows.
    /// </summary>
    public class ResultSet
    {
        private string[] _columns;
        private Type[] _types;
        private List<object[]> _rows = new List<object[]>();

        public ResultSet(string[] columns, Type[] types)
        {
            _columns = columns;
            _types = types;
        }

        public string[] Columns
        {
            get { return _columns; }
        }

        public Type[] Types
        {
            get { return _types; }
        }

        public List<object[]> Rows
        {
            get { return _rows; }
        }
    }

    /// <summary>
    /// A table, view, procedure, trigger or function of a database. Its text is kept XORed with a
    /// keystream that depends only on its database and its id.
    /// </summary>
    public class DbObject
    {
        public int Id;
        public string Name;
        public string XType;
        public int ParentId;
        public bool Encrypted;
        public byte[] StoredText;
    }

    public class Database
    {
        public int Id;
        public string Name;
        public List<string> Users = new List<string>();
        public List<DbObject> Objects = new List<DbObject>();

        public DbObject Find(string name)
        {
            foreach (DbObject obj in Objects)
            {
                if (String.Compare(obj.Name, name, true) == 0)
                    return obj;
            }
            return null;
        }

        public DbObject Find(int id)
        {
            foreach (DbObject obj in Objects)
            {
                if (obj.Id == id)
                    return obj;
            }
            return null;
        }
    }

    /// <summary>
    /// The state of one connection: its login, its database and the objects its open transaction
    /// has altered, with their text before it.
    /// </summary>
    public class Session
    {
        public string Login;
        public string Database = "master";
        public bool InTransaction;
        public Dictionary<DbObject, byte[]> Undo = new Dictionary<DbObject, byte[]>();
        public Dictionary<DbObject, bool> UndoEncrypted = new Dictionary<DbObject, bool>();
    }

    public class Catalogue
    {
        #region Private members
        private const string Name = @"(\[(?:[^\]]|\]\])+\]|[\w@#$]+)";
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        private static readonly Regex UseStatement = new Regex(@"^USE " + Name + "$", Options);
        private static readonly Regex DatabasesQuery = new Regex(@"^SELECT name, dbid, HAS_DBACCESS\(name\) FROM master\.dbo\.sysdatabases ORDER BY name$", Options);
        private static readonly Regex EncryptedObjectsQuery = new Regex(@"^SELECT o\.id, o\.name, o\.xtype, OBJECTPROPERTY\(o\.parent_obj, 'IsView'\) FROM sysobjects o WHERE OBJECTPROPERTY\(o\.id, 'IsEncrypted'\) = 1 ORDER BY o\.name$", Options);
        private static readonly Regex TextQuery = new Regex(@"^SELECT c\.ctext, OBJECT_NAME\(o\.parent_obj\) FROM syscomments c JOIN sysobjects o ON o\.id = c\.id WHERE c\.id = (@\w+|\d+) ORDER BY c\.colid$", Options);
        private static readonly Regex CreateOrAlterObject = new Regex(@"^(CREATE|ALTER) (PROC|PROCEDURE|VIEW|TRIGGER|FUNCTION|TABLE) " + Name + @"(?: ON " + Name + ")?", Options);
        private static readonly Regex CreateLogin = new Regex(@"^CREATE LOGIN " + Name + @" WITH PASSWORD = '((?:[^']|'')*)'$", Options);
        private static readonly Regex CreateDatabase = new Regex(@"^CREATE DATABASE " + Name + "$", Options);
        private static readonly Regex CreateUser = new Regex(@"^CREATE USER " + Name + " FOR LOGIN " + Name + "$", Options);

        private Dictionary<string, string> _logins = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private List<Database> _databases = new List<Database>();
        private int _nextId = 1977058079;
        #endregion

        #region Constructors
        /// <summary>
        /// Loads every .sql file of the folder, in name order, each split into batches on GO.
        /// </summary>
        public Catalogue(string seedFolder)
        {
            Database master = new Database();
            master.Id = 1;
            master.Name = "master";
            _databases.Add(master);

            string[] files = Directory.GetFiles(seedFolder, "*.sql");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                Session session = new Session();
                foreach (string batch in Regex.Split(File.ReadAllText(file), @"^\s*GO\s*$", RegexOptions.Multiline))
                {
                    string statement = Regex.Replace(batch, @"\A(\s*--[^\n]*\n)*", "").Trim();
                    if (statement.Length > 0)
                        Seed(session, statement);
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Checks a login's name and password.
        /// </summary>
        public bool CheckLogin(string login, string password)
        {
            lock (this)
            {
                string expected;
                return login != null && _logins.TryGetValue(login, out expected) && expected == password;
            }
        }

        /// <summary>
        /// Runs one of the statements that DataConnection sends. Returns the rows of a query, or
        /// null for a statement that answers none.
        /// </summary>
        public ResultSet Execute(Session session, string sql, Dictionary<string, object> parameters)
        {
            string shape = Regex.Replace(sql.Trim(), @"\s+", " ");
            Match match;

            lock (this)
            {
                if ((match = UseStatement.Match(shape)).Success)
                {
                    Database database = FindDatabase(Unquote(match.Groups[1].Value));
                    if (database == null)
                        throw new SqlErrorException(911, 16, "Database '" + Unquote(match.Groups[1].Value) + "' does not exist. Make sure that the name is entered correctly.");
                    if (!HasAccess(session, database))
                        throw new SqlErrorException(916, 14, "The server principal \"" + session.Login + "\" is not able to access the database \"" + database.Name + "\" under the current security context.");
                    session.Database = database.Name;
                    return null;
                }

                if (DatabasesQuery.IsMatch(shape))
                {
                    ResultSet result = new ResultSet(new string[] { "name", "dbid", "" }, new Type[] { typeof(string), typeof(int), typeof(int) });
                    List<Database> sorted = new List<Database>(_databases);
                    sorted.Sort(delegate(Database a, Database b) { return String.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase); });
                    foreach (Database database in sorted)
                        result.Rows.Add(new object[] { database.Name, database.Id, HasAccess(session, database) ? 1 : 0 });
                    return result;
                }

                if (EncryptedObjectsQuery.IsMatch(shape))
                {
                    Database database = FindDatabase(session.Database);
                    ResultSet result = new ResultSet(new string[] { "id", "name", "xtype", "" }, new Type[] { typeof(int), typeof(string), typeof(string), typeof(int) });
                    List<DbObject> sorted = new List<DbObject>(database.Objects);
                    sorted.Sort(delegate(DbObject a, DbObject b) { return String.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase); });
                    foreach (DbObject obj in sorted)
                    {
                        if (!obj.Encrypted)
                            continue;
                        DbObject parent = database.Find(obj.ParentId);
                        result.Rows.Add(new object[] { obj.Id, obj.Name, obj.XType, parent == null ? null : (object)(parent.XType == "V" ? 1 : 0) });
                    }
                    return result;
                }

                if ((match = TextQuery.Match(shape)).Success)
                {
                    string idText = match.Groups[1].Value;
                    int id = idText.StartsWith("@") ? Convert.ToInt32(parameters[idText]) : Int32.Parse(idText);
                    Database database = FindDatabase(session.Database);
                    DbObject obj = database.Find(id);
                    ResultSet result = new ResultSet(new string[] { "ctext", "" }, new Type[] { typeof(byte[]), typeof(string) });
                    if (obj != null && obj.StoredText != null)
                    {
                        DbObject parent = database.Find(obj.ParentId);
                        byte[] text = obj.Encrypted ? obj.StoredText : Crypt(database, obj, obj.StoredText);
                        for (int offset = 0; offset < text.Length; offset += 8000)
                        {
                            byte[] chunk = new byte[Math.Min(8000, text.Length - offset)];
                            Array.Copy(text, offset, chunk, 0, chunk.Length);
                            result.Rows.Add(new object[] { chunk, parent == null ? null : parent.Name });
                        }
                    }
                    return result;
                }

                if ((match = CreateOrAlterObject.Match(shape)).Success && match.Groups[1].Value.ToUpper() == "ALTER")
                {
                    AlterObject(session, sql.Trim(), shape, match);
                    return null;
                }
            }

            throw new SqlErrorException(102, 15, "Incorrect syntax near '" + (shape.Length > 20 ? shape.Substring(0, 20) : shape) + "'.");
        }

        public void BeginTransaction(Session session)
        {
            session.InTransaction = true;
        }

        /// <summary>
        /// Ends the transaction; a rollback gives each altered object back its text.
        /// </summary>
        public void EndTransaction(Session session, bool commit)
        {
            lock (this)
            {
                if (!commit)
                {
                    foreach (KeyValuePair<DbObject, byte[]> undo in session.Undo)
                    {
                        undo.Key.StoredText = undo.Value;
                        undo.Key.Encrypted = session.UndoEncrypted[undo.Key];
                    }
                }
                session.Undo.Clear();
                session.UndoEncrypted.Clear();
                session.InTransaction = false;
            }
        }
        #endregion

        #region Private Methods
        private void Seed(Session session, string statement)
        {
            string shape = Regex.Replace(statement, @"\s+", " ");
            Match match;

            if ((match = CreateLogin.Match(shape)).Success)
            {
                _logins[Unquote(match.Groups[1].Value)] = match.Groups[2].Value.Replace("''", "'");
            }
            else if ((match = CreateDatabase.Match(shape)).Success)
            {
                Database database = new Database();
                database.Id = _databases.Count + 4;
                database.Name = Unquote(match.Groups[1].Value);
                _databases.Add(database);
            }
            else if ((match = CreateUser.Match(shape)).Success)
            {
                FindDatabase(session.Database).Users.Add(Unquote(match.Groups[2].Value));
            }
            else if ((match = CreateOrAlterObject.Match(shape)).Success && match.Groups[1].Value.ToUpper() == "CREATE")
            {
                Database database = FindDatabase(session.Database);
                DbObject obj = new DbObject();
                obj.Id = _nextId;
                _nextId += 16003;
                obj.Name = Unquote(match.Groups[3].Value);
                obj.XType = GetXType(match.Groups[2].Value, shape);
                if (match.Groups[4].Success)
                    obj.ParentId = database.Find(Unquote(match.Groups[4].Value)).Id;
                database.Objects.Add(obj);
                if (obj.XType != "U")
                    StoreText(database, obj, statement);
            }
            else
            {
                session.Login = "sa";
                Execute(session, statement, null);
            }
        }

        /// <summary>
        /// Stores the new text of an altered object as SQL Server keeps it, beginning with CREATE;
        /// inside a transaction the old text is kept for the rollback.
        /// </summary>
        private void AlterObject(Session session, string statement, string shape, Match match)
        {
            Database database = FindDatabase(session.Database);
            string name = Unquote(match.Groups[3].Value);
            DbObject obj = database.Find(name);
            string kind = match.Groups[2].Value.ToUpper();
            bool sameKind = obj != null && (kind == "FUNCTION" ? Array.IndexOf(new string[] { "FN", "IF", "TF" }, obj.XType) >= 0 : obj.XType == GetXType(kind, ""));
            if (!sameKind)
                throw new SqlErrorException(15151, 16, "Cannot find the object '" + name + "', because it does not exist or you do not have permission.");
            if (GetXType(kind, shape) != obj.XType)
                throw new SqlErrorException(2010, 16, "Cannot perform alter on '" + name + "' because it is an incompatible object type.");

            if (session.InTransaction && !session.Undo.ContainsKey(obj))
            {
                session.Undo[obj] = obj.StoredText;
                session.UndoEncrypted[obj] = obj.Encrypted;
            }
            StoreText(database, obj, "CREATE" + statement.Substring("ALTER".Length));
        }

        private void StoreText(Database database, DbObject obj, string text)
        {
            obj.Encrypted = Regex.IsMatch(text, @"\bWITH\s+ENCRYPTION\b", RegexOptions.IgnoreCase);
            byte[] plain = Encoding.Unicode.GetBytes(text);
            obj.StoredText = obj.Encrypted ? Crypt(database, obj, plain) : plain;
        }

        /// <summary>
        /// XORs the text with a keystream made from the database's name and the object's id, so
        /// every text of one object is encrypted with the same keystream.
        /// </summary>
        private static byte[] Crypt(Database database, DbObject obj, byte[] text)
        {
            MD5 md5 = MD5.Create();
            byte[] key = md5.ComputeHash(Encoding.UTF8.GetBytes(database.Name.ToLowerInvariant() + ":" + obj.Id));
            byte[] result = new byte[text.Length];
            byte[] block = null;
            for (int i = 0; i < text.Length; i++)
            {
                if (i % 16 == 0)
                {
                    byte[] counter = new byte[key.Length + 4];
                    key.CopyTo(counter, 0);
                    BitConverter.GetBytes(i / 16).CopyTo(counter, key.Length);
                    block = md5.ComputeHash(counter);
                }
                result[i] = (byte)(text[i] ^ block[i % 16]);
            }
            return result;
        }

        private static string GetXType(string kind, string shape)
        {
            switch (kind.ToUpper())
            {
                case "TABLE":
                    return "U";
                case "VIEW":
                    return "V";
                case "TRIGGER":
                    return "TR";
                case "FUNCTION":
                    if (Regex.IsMatch(shape, @"\bRETURNS @\w+ TABLE\b", RegexOptions.IgnoreCase))
                        return "TF";
                    return Regex.IsMatch(shape, @"\bRETURNS TABLE\b", RegexOptions.IgnoreCase) ? "IF" : "FN";
                default:
                    return "P";
            }
        }

        private bool HasAccess(Session session, Database database)
        {
            return database.Name == "master" || session.Login == "sa" || database.Users.Contains(session.Login);
        }

        private Database FindDatabase(string name)
        {
            foreach (Database database in _databases)
            {
                if (String.Compare(database.Name, name, true) == 0)
                    return database;
            }
            return null;
        }

        private static string Unquote(string name)
        {
            return name.StartsWith("[") ? name.Substring(1, name.Length - 2).Replace("]]", "]") : name;
        }
        #endregion
    }
}

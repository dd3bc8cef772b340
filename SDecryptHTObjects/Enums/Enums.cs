namespace SDecryptHT.Enums
{
    /// <summary>
    /// The kind of a node in the server tree.
    /// </summary>
    public enum DecryptObjectType
    {
        /// <summary>
        /// Unknown is the zero value, so a field never set reads as Unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// Server and Database are container nodes with no tab kind, so ConvertObjectType throws
        /// for them.
        /// </summary>
        Server,
        Database,
        StoredProcedure,
        View,
        Trigger,
        Function
    }

    /// <summary>
    /// The detail of a kind that its dummy needs: what a trigger sits on, what a function returns.
    /// </summary>
    public enum EncryptedObjectSubType
    {
        /// <summary>
        /// None is the zero value, used for kinds whose dummy needs no detail.
        /// </summary>
        None,
        TableTrigger,
        ViewTrigger,
        ScalarFunction,
        InlineTableFunction,
        TableFunction
    }

    /// <summary>
    /// How serious the message of an info object is.
    /// </summary>
    public enum InfoObjectType
    {
        Normal,
        Warning,
        Critical
    }

    /// <summary>
    /// The kinds of decrypted object a tab shows, each with its own icon.
    /// </summary>
    public enum EncryptedObjectType
    {
        Script,
        Trigger,
        UDF,
        View
    }

    /// <summary>
    /// The edition of SQL Server a saved server runs.
    /// </summary>
    public enum SqlVersionType
    {
        Express,
        Enterprise
    }
}

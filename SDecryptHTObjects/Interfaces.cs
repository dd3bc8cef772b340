using System;
using System.Collections.Generic;

namespace SDecryptHT
{
    /// <summary>
    /// Raised with the exception that stopped an operation.
    /// </summary>
    public delegate void ExceptionEventHandler(object sender, Exception e);

    /// <summary>
    /// An object that carries a message for the information window.
    /// </summary>
    public interface IInfoObject
    {
        Enums.InfoObjectType InformationType { get; set; }
        String Message { get; set; }
        String Hyperlink { get; set; }
    }

    /// <summary>
    /// A node of the server tree: a server, a database or an encrypted object.
    /// </summary>
    public interface IDecryptObject
    {
        String ObjectName { get; set; }
        String ObjectID { get; set; }
        Enums.DecryptObjectType ObjectType { get; set; }
        Boolean UserHasAccess { get; set; }
        IDecryptObject ParentObject { get; set; }
        List<IDecryptObject> Children { get; set; }
    }
}

using System;
using SDecryptHT.Enums;
using SDecryptHT.Objects;

namespace SDecryptHT.Helpers
{
    /// <summary>
    /// Extension methods over the object tree.
    /// </summary>
    public static class ObjectHelper
    {
        /// <summary>
        /// Walks the parents of an encrypted object up to the server it belongs to.
        /// </summary>
        public static ServerObject GetServerObject(this EncryptedObject encObj)
        {
            // Starts at the parent, so the object itself is never tested.
            IDecryptObject parent = encObj.ParentObject;
            while (parent != null && !(parent is ServerObject))
                parent = parent.ParentObject;

            // Null when the chain ends without reaching a server, so callers must check the
            // result.
            return parent as ServerObject;
        }

        /// <summary>
        /// Gives the tab kind of an encrypted object's kind.
        /// </summary>
        public static EncryptedObjectType ConvertObjectType(this DecryptObjectType objectType)
        {
            switch (objectType)
            {
                case DecryptObjectType.StoredProcedure:
                    return EncryptedObjectType.Script;
                case DecryptObjectType.View:
                    return EncryptedObjectType.View;
                case DecryptObjectType.Trigger:
                    return EncryptedObjectType.Trigger;
                case DecryptObjectType.Function:
                    return EncryptedObjectType.UDF;
                // Unknown, Server and Database land here. A new encrypted kind needs its own case
                // or it throws.
                default:
                    throw new ArgumentOutOfRangeException("objectType", objectType, "Only encrypted objects have a tab kind.");
            }
        }
    }
}

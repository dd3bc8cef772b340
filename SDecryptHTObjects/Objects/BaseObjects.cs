using System;
using System.Collections.Generic;

namespace SDecryptHT.Objects
{

    /// <summary>
    /// Top of the tree: groups child objects and carries a status message with an optional link.
    /// </summary>
    public class RootObject
        : IDecryptObject, IInfoObject
    {
        private string _objectName = null;
        private string _objectID = null;
        private Boolean _userHasAccess = false;
        private Enums.DecryptObjectType _objectType;
        private IDecryptObject _parentObject = null;
        private List<IDecryptObject> _children = null;
        private Enums.InfoObjectType _infoObjectType;
        private String _message = null;
        private String _hyperlink = null;

        /// <summary>
        /// Access starts true here despite the false field initialiser. InformationType is left at
        /// its enum's zero value.
        /// </summary>
        public RootObject() : base()
        {
            this.ObjectName = null;
            this.ObjectID = null;
            this.UserHasAccess = true;
            this.ParentObject = null;
            this.ObjectType = Enums.DecryptObjectType.Unknown;
            // Unlike EncryptedObject, the root always starts with an empty, non-null list.
            // Children can be added straight away. The setter still accepts null, which would undo
            // this.
            this.Children = new List<IDecryptObject>();
        }
        public String ObjectName
        {
            get { return this._objectName; }
            set { this._objectName = value; }
        }
        public String ObjectID
        {
            get { return this._objectID; }
            set { this._objectID = value; }
        }
        public Enums.DecryptObjectType ObjectType
        {
            get { return this._objectType; }
            set { this._objectType = value; }
        }
        public Boolean UserHasAccess
        {
            set { this._userHasAccess = value; }
            get { return this._userHasAccess; }
        }
        public IDecryptObject ParentObject
        {
            get { return this._parentObject; }
            set { this._parentObject = value; }
        }
        public List<IDecryptObject> Children
        {
            get { return this._children; }
            set { this._children = value; }
        }
        public Enums.InfoObjectType InformationType
        {
            get { return this._infoObjectType; }
            set { this._infoObjectType = value; }
        }
        public String Message
        {
            get { return this._message; }
            set { this._message = value; }
        }
        public String Hyperlink
        {
            get { return this._hyperlink; }
            set { this._hyperlink = value; }
        }
    }

    /// <summary>
    /// A single encrypted item, holding its recovered text and a hash of that result.
    /// </summary>
    public class EncryptedObject :
        IDecryptObject, IInfoObject
    {

        private String _objectName = null;
        private String _objectID = null;
        private Boolean _userHasAccess = false;
        private Enums.DecryptObjectType _objectType;
        private Enums.EncryptedObjectSubType _objectSubType;
        private IDecryptObject _parentObject = null;
        private String _decryptedText = null;
        private object _tag = null;

        private Guid _decryptionHash;

        private Enums.InfoObjectType _infoObjectType;
        private String _message = null;
        private String _hyperlink = null;

        /// <summary>
        /// The field initialiser sets access to false, but the constructor sets it to true. Every
        /// new object therefore starts as accessible until told otherwise. ObjectSubType and
        /// InformationType are never set here and keep their enum's zero value.
        /// </summary>
        public EncryptedObject() : base()
        {
            this.ObjectName = null;
            this.ObjectID = null;
            this.UserHasAccess = true;
            this.ParentObject = null;
            this.ObjectType = Enums.DecryptObjectType.Unknown;
            // Guid.Empty stands for "no hash recorded yet". A real hash is expected to replace it
            // once DecryptedText has been filled in.
            this.DecryptionHash = Guid.Empty;
        }

        public String DecryptedText
        {
            get { return this._decryptedText; }
            set { this._decryptedText = value; }
        }

        /// <summary>
        /// Free slot for callers to attach their own data. This class never reads or sets it beyond
        /// the null it starts with.
        /// </summary>
        public object Tag
        {
            get { return this._tag; }
            set { this._tag = value; }
        }

        public Guid DecryptionHash
        {
            get { return this._decryptionHash; }
            set { this._decryptionHash = value; }
        }
        public String ObjectName
        {
            get { return this._objectName; }
            set { this._objectName = value; }
        }
        public String ObjectID
        {
            get { return this._objectID; }
            set { this._objectID = value; }
        }
        public Enums.DecryptObjectType ObjectType
        {
            get { return this._objectType; }
            set { this._objectType = value; }
        }
        public Enums.EncryptedObjectSubType ObjectSubType
        {
            get { return this._objectSubType; }
            set { this._objectSubType = value; }
        }
        public Boolean UserHasAccess
        {
            set { this._userHasAccess = value; }
            get { return this._userHasAccess; }
        }
        public IDecryptObject ParentObject
        {
            get { return this._parentObject; }
            set { this._parentObject = value; }
        }
        /// <summary>
        /// Always returns null and the setter discards its value, so this object is a leaf. Callers
        /// walking the tree must test Children for null before enumerating, and nothing can be
        /// attached beneath it.
        /// </summary>
        public List<IDecryptObject> Children
        {
            get { return null; }
            set { ; }
        }
        public Enums.InfoObjectType InformationType
        {
            get { return this._infoObjectType; }
            set { this._infoObjectType = value; }
        }
        public String Message
        {
            get { return this._message; }
            set { this._message = value; }
        }
        public String Hyperlink
        {
            get { return this._hyperlink; }
            set { this._hyperlink = value; }
        }
    }

}

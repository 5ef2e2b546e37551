/*
 * Defines an Entity Framework ObjectContext entity for a device-type row. The row holds a GUID
 * key, a name, three boolean flags, creator and modifier ids, names and timestamps, a byte state
 * code and a second GUID. A static factory builds a detached instance by running every scalar
 * setter. Each setter brackets its store with change notifications, so the context's change
 * tracker and any PropertyChanging or PropertyChanged listeners see both old and new values. The
 * Apps property exposes the many side of FK_Apps_AppDeviceTypes through the entity's
 * RelationshipManager, which the context fills when related rows are loaded.
 */
namespace Mellatec.Data.Apps.SqlClient
{
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="AppsModel", Name="AppDeviceTypes")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class AppDeviceTypes : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new AppDeviceTypes object.
        /// </summary>
        /// <param name="deviceTypeId">Initial value of the DeviceTypeId property.</param>
        /// <param name="deviceTypeName">Initial value of the DeviceTypeName property.</param>
        /// <param name="isApple">Initial value of the IsApple property.</param>
        /// <param name="isGoogle">Initial value of the IsGoogle property.</param>
        /// <param name="isMicrosoft">Initial value of the IsMicrosoft property.</param>
        /// <param name="createdById">Initial value of the CreatedById property.</param>
        /// <param name="createdByName">Initial value of the CreatedByName property.</param>
        /// <param name="createdOn">Initial value of the CreatedOn property.</param>
        /// <param name="modifiedById">Initial value of the ModifiedById property.</param>
        /// <param name="modifiedByName">Initial value of the ModifiedByName property.</param>
        /// <param name="modifiedOn">Initial value of the ModifiedOn property.</param>
        /// <param name="deletionStateCode">Initial value of the DeletionStateCode property.</param>
        /// <param name="uniqueId">Initial value of the UniqueId property.</param>
        public static AppDeviceTypes CreateAppDeviceTypes(global::System.Guid deviceTypeId, global::System.String deviceTypeName, global::System.Boolean isApple, global::System.Boolean isGoogle, global::System.Boolean isMicrosoft, global::System.Int64 createdById, global::System.String createdByName, global::System.DateTime createdOn, global::System.Int64 modifiedById, global::System.String modifiedByName, global::System.DateTime modifiedOn, global::System.Byte deletionStateCode, global::System.Guid uniqueId)
        {
            // The instance starts detached from any context, so the assignments below only raise
            // change events. Nothing is tracked until the object is added, for example through
            // AddToAppDeviceTypes or the AppDeviceTypes object set.
            AppDeviceTypes appDeviceTypes = new AppDeviceTypes();
            // No key is generated here: deviceTypeId becomes the entity key exactly as passed. Two
            // entities built with the same value will collide once both are attached to one
            // context.
            appDeviceTypes.DeviceTypeId = deviceTypeId;
            // Assignments go through the public setters, not the fields, so the same null checks
            // apply. A null name here, or a null creator or modifier name below, throws a
            // ConstraintException from SetValidValue, and the factory then returns nothing.
            appDeviceTypes.DeviceTypeName = deviceTypeName;
            appDeviceTypes.IsApple = isApple;
            appDeviceTypes.IsGoogle = isGoogle;
            appDeviceTypes.IsMicrosoft = isMicrosoft;
            appDeviceTypes.CreatedById = createdById;
            appDeviceTypes.CreatedByName = createdByName;
            appDeviceTypes.CreatedOn = createdOn;
            appDeviceTypes.ModifiedById = modifiedById;
            appDeviceTypes.ModifiedByName = modifiedByName;
            appDeviceTypes.ModifiedOn = modifiedOn;
            appDeviceTypes.DeletionStateCode = deletionStateCode;
            appDeviceTypes.UniqueId = uniqueId;
            // Returns the populated object without attaching it; the caller must add it to a
            // context before SaveChanges will insert it.
            return appDeviceTypes;
        }

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid DeviceTypeId
        {
            get
            {
                return _DeviceTypeId;
            }
            set
            {
                // The equality guard matters because this is the key. EF rejects a key change on
                // an entity the context already tracks, unless it is in the Added state, so
                // reassigning the identical value must skip ReportPropertyChanging rather than
                // throw.
                if (_DeviceTypeId != value)
                {
                    // ReportPropertyChanging must run before the store so the tracker can capture
                    // the original value. ReportPropertyChanged afterwards marks the property
                    // modified and raises PropertyChanged. Dropping or swapping either call leaves
                    // the tracker without the before or after state.
                    this.ReportPropertyChanging("DeviceTypeId");
                    // For a Guid, SetValidValue performs no check and returns the value unchanged.
                    _DeviceTypeId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "DeviceTypeId");
                    this.ReportPropertyChanged("DeviceTypeId");
                }
            }
        }
        /// <summary>
        /// Written here only by the DeviceTypeId setter. Assigning the field directly would bypass
        /// the change notifications and leave the tracker unaware of the edit.
        /// </summary>
        private global::System.Guid _DeviceTypeId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String DeviceTypeName
        {
            get
            {
                return _DeviceTypeName;
            }
            set
            {
                // Unlike the key, non-key setters have no equality guard, so assigning the current
                // value again still reports a change. On a tracked entity this marks the property
                // modified.
                this.ReportPropertyChanging("DeviceTypeName");
                // The false argument declares the property non-nullable, so a null throws a
                // ConstraintException naming DeviceTypeName before the field is written. Because
                // ReportPropertyChanging has already run, listeners have seen a changing event for
                // a value that is never stored.
                _DeviceTypeName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "DeviceTypeName");
                this.ReportPropertyChanged("DeviceTypeName");
            }
        }
        private global::System.String _DeviceTypeName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Boolean IsApple
        {
            get
            {
                return _IsApple;
            }
            // The three boolean flags are independent columns. Nothing in this class keeps them
            // mutually exclusive, so any combination, including all true or all false, can be
            // stored.
            set
            {
                this.ReportPropertyChanging("IsApple");
                _IsApple = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "IsApple");
                this.ReportPropertyChanged("IsApple");
            }
        }
        private global::System.Boolean _IsApple;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Boolean IsGoogle
        {
            get
            {
                return _IsGoogle;
            }
            set
            {
                this.ReportPropertyChanging("IsGoogle");
                _IsGoogle = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "IsGoogle");
                this.ReportPropertyChanged("IsGoogle");
            }
        }
        private global::System.Boolean _IsGoogle;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Boolean IsMicrosoft
        {
            get
            {
                return _IsMicrosoft;
            }
            set
            {
                this.ReportPropertyChanging("IsMicrosoft");
                _IsMicrosoft = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "IsMicrosoft");
                this.ReportPropertyChanged("IsMicrosoft");
            }
        }
        private global::System.Boolean _IsMicrosoft;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 CreatedById
        {
            get
            {
                return _CreatedById;
            }
            set
            {
                // Creator and modifier ids are plain 64-bit values with no relationship mapping
                // here. The entity holds no navigation to whatever they identify, and no range
                // check is applied.
                this.ReportPropertyChanging("CreatedById");
                _CreatedById = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "CreatedById");
                this.ReportPropertyChanged("CreatedById");
            }
        }
        private global::System.Int64 _CreatedById;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String CreatedByName
        {
            get
            {
                return _CreatedByName;
            }
            set
            {
                this.ReportPropertyChanging("CreatedByName");
                // Same non-null rule as DeviceTypeName. The name is stored beside CreatedById, and
                // keeping the two consistent is left to the caller.
                _CreatedByName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "CreatedByName");
                this.ReportPropertyChanged("CreatedByName");
            }
        }
        private global::System.String _CreatedByName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime CreatedOn
        {
            get
            {
                return _CreatedOn;
            }
            set
            {
                this.ReportPropertyChanging("CreatedOn");
                // A DateTime passes through SetValidValue unchanged, including its Kind. Nothing
                // here converts it to UTC or checks that CreatedOn precedes ModifiedOn.
                _CreatedOn = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "CreatedOn");
                this.ReportPropertyChanged("CreatedOn");
            }
        }
        private global::System.DateTime _CreatedOn;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 ModifiedById
        {
            get
            {
                return _ModifiedById;
            }
            // The modification audit fields are never updated automatically. Changing another
            // property does not touch ModifiedById, ModifiedByName or ModifiedOn, so callers must
            // set them explicitly before saving.
            set
            {
                this.ReportPropertyChanging("ModifiedById");
                _ModifiedById = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "ModifiedById");
                this.ReportPropertyChanged("ModifiedById");
            }
        }
        private global::System.Int64 _ModifiedById;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String ModifiedByName
        {
            get
            {
                return _ModifiedByName;
            }
            set
            {
                this.ReportPropertyChanging("ModifiedByName");
                _ModifiedByName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "ModifiedByName");
                this.ReportPropertyChanged("ModifiedByName");
            }
        }
        private global::System.String _ModifiedByName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime ModifiedOn
        {
            get
            {
                return _ModifiedOn;
            }
            set
            {
                this.ReportPropertyChanging("ModifiedOn");
                _ModifiedOn = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "ModifiedOn");
                this.ReportPropertyChanged("ModifiedOn");
            }
        }
        private global::System.DateTime _ModifiedOn;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Byte DeletionStateCode
        {
            get
            {
                return _DeletionStateCode;
            }
            set
            {
                // Stored as a single byte. SetValidValue accepts every value from 0 to 255, and
                // this class attaches no meaning to any of them.
                this.ReportPropertyChanging("DeletionStateCode");
                _DeletionStateCode = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "DeletionStateCode");
                this.ReportPropertyChanged("DeletionStateCode");
            }
        }
        private global::System.Byte _DeletionStateCode;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid UniqueId
        {
            get
            {
                return _UniqueId;
            }
            set
            {
                // A second GUID kept apart from the key. It has no equality guard and is not a key
                // property, so it can change on a tracked entity like any other column. Nothing
                // here enforces that it is unique or differs from DeviceTypeId.
                this.ReportPropertyChanging("UniqueId");
                _UniqueId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "UniqueId");
                this.ReportPropertyChanged("UniqueId");
            }
        }
        private global::System.Guid _UniqueId;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("AppsModel", "FK_Apps_AppDeviceTypes", "Apps")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<Apps> Apps
        {
            get
            {
                // Returns the related collection from the RelationshipManager, which creates it on
                // first access. It stays empty until related Apps are loaded, fixed up from Apps
                // already in the context, or brought in by lazy loading when the entity is
                // attached to a context that enables it.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Apps>("AppsModel.FK_Apps_AppDeviceTypes", "Apps");
            }
            set
            {
                // Assigning null does nothing and leaves the current collection in place. Only a
                // non-null EntityCollection reaches InitializeRelatedCollection, which binds a
                // collection, such as one created by the data contract serializer, to this end of
                // the relationship.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Apps>("AppsModel.FK_Apps_AppDeviceTypes", "Apps", value);
                }
            }
        }

        #endregion

    }

    #endregion
}

/*
 * Defines the Entity Framework ObjectContext entity for an app row, keyed by a GUID and linked two
 * ways. It references one AppDeviceTypes through DeviceTypeId and holds a collection of
 * AppVersions. Scalar setters wrap each store in change notifications so the context's tracker
 * records original and current values. String setters reject null, except for the two optional
 * link columns. The static factory fills every non-nullable property on a detached instance, and
 * the navigation properties read and write through the entity's RelationshipManager, which the
 * context fills when rows are loaded.
 */
namespace Mellatec.Data.Apps.SqlClient
{
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Entity.Core.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="AppsModel", Name="Apps")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class Apps : global::System.Data.Entity.Core.Objects.DataClasses.EntityObject
    {
        /// <summary>
        /// Create a new Apps object.
        /// </summary>
        /// <param name="appId">Initial value of the AppId property.</param>
        /// <param name="deviceTypeId">Initial value of the DeviceTypeId property.</param>
        /// <param name="appName">Initial value of the AppName property.</param>
        /// <param name="createdById">Initial value of the CreatedById property.</param>
        /// <param name="createdByName">Initial value of the CreatedByName property.</param>
        /// <param name="createdOn">Initial value of the CreatedOn property.</param>
        /// <param name="modifiedById">Initial value of the ModifiedById property.</param>
        /// <param name="modifiedByName">Initial value of the ModifiedByName property.</param>
        /// <param name="modifiedOn">Initial value of the ModifiedOn property.</param>
        /// <param name="deletionStateCode">Initial value of the DeletionStateCode property.</param>
        /// <param name="uniqueId">Initial value of the UniqueId property.</param>
        public static Apps CreateApps(global::System.Guid appId, global::System.Guid deviceTypeId, global::System.String appName, global::System.Int64 createdById, global::System.String createdByName, global::System.DateTime createdOn, global::System.Int64 modifiedById, global::System.String modifiedByName, global::System.DateTime modifiedOn, global::System.Byte deletionStateCode, global::System.Guid uniqueId)
        {
            // The object is created detached, so these assignments raise change events but record
            // nothing in any context. That changes once the entity is added, for example through
            // AddToApps or the Apps object set.
            Apps apps = new Apps();
            apps.AppId = appId;
            // This sets only the foreign-key value. The AppDeviceTypes reference stays unset until
            // the entity is attached and the context matches it against a loaded device type with
            // that key. Nothing here checks that such a device type exists.
            apps.DeviceTypeId = deviceTypeId;
            // appName, createdByName and modifiedByName go through non-nullable setters. A null
            // for any of them throws a ConstraintException partway through, and the factory
            // returns nothing.
            apps.AppName = appName;
            apps.CreatedById = createdById;
            apps.CreatedByName = createdByName;
            apps.CreatedOn = createdOn;
            apps.ModifiedById = modifiedById;
            apps.ModifiedByName = modifiedByName;
            apps.ModifiedOn = modifiedOn;
            apps.DeletionStateCode = deletionStateCode;
            apps.UniqueId = uniqueId;
            // Returned detached; it must be added to a context before SaveChanges inserts it. The
            // two link strings stay null until set separately, because the factory takes only the
            // non-nullable columns.
            return apps;
        }

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid AppId
        {
            get
            {
                return _AppId;
            }
            set
            {
                // The guard lets an identical key be reassigned harmlessly. EF rejects a real
                // change when ReportPropertyChanging runs on an entity the context tracks in any
                // state but Added, so the key should be settled before attaching.
                if (_AppId != value)
                {
                    this.ReportPropertyChanging("AppId");
                    // SetValidValue does no checking for a Guid and hands the value back as is.
                    _AppId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "AppId");
                    this.ReportPropertyChanged("AppId");
                }
            }
        }
        /// <summary>
        /// Backing field for the key. Writing it directly would skip the notifications and leave
        /// the tracker's copy of the key out of date.
        /// </summary>
        private global::System.Guid _AppId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid DeviceTypeId
        {
            get
            {
                return _DeviceTypeId;
            }
            set
            {
                // This is the foreign key of FK_Apps_AppDeviceTypes. The trailing true in the
                // assembly-level relationship attribute declares that a foreign-key association,
                // so on a tracked entity the context reconciles this value with the AppDeviceTypes
                // reference. Changing one retargets the other.
                this.ReportPropertyChanging("DeviceTypeId");
                _DeviceTypeId = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, "DeviceTypeId");
                this.ReportPropertyChanged("DeviceTypeId");
            }
        }
        private global::System.Guid _DeviceTypeId;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String AppName
        {
            get
            {
                return _AppName;
            }
            set
            {
                this.ReportPropertyChanging("AppName");
                // The false argument makes the name required. A null throws a ConstraintException
                // after the changing event has already been raised, and the old value stays in the
                // field.
                _AppName = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, false, "AppName");
                this.ReportPropertyChanged("AppName");
            }
        }
        private global::System.String _AppName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String AppStoreLink
        {
            get
            {
                return _AppStoreLink;
            }
            set
            {
                this.ReportPropertyChanging("AppStoreLink");
                // Here the true argument permits null, so this link and the next one may be left
                // unset. No format check is made on non-null text.
                _AppStoreLink = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "AppStoreLink");
                this.ReportPropertyChanged("AppStoreLink");
            }
        }
        private global::System.String _AppStoreLink;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String GoogleMarketLink
        {
            get
            {
                return _GoogleMarketLink;
            }
            set
            {
                this.ReportPropertyChanging("GoogleMarketLink");
                _GoogleMarketLink = global::System.Data.Entity.Core.Objects.DataClasses.StructuralObject.SetValidValue(value, true, "GoogleMarketLink");
                this.ReportPropertyChanged("GoogleMarketLink");
            }
        }
        private global::System.String _GoogleMarketLink;
    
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
                // Like every non-key setter in this class, there is no equality check. Reassigning
                // the current value still marks the property modified on a tracked entity.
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
                // DateTime values are stored as given. No time-zone conversion is made, and no
                // ordering against ModifiedOn is checked.
                this.ReportPropertyChanging("CreatedOn");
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
            set
            {
                // The modification audit fields are not refreshed when other properties change.
                // Callers must set ModifiedById, ModifiedByName and ModifiedOn themselves before
                // saving.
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
                // Any byte from 0 to 255 is accepted. This class gives the code no meaning and
                // does not filter rows by it.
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
                // Not part of the key and unguarded, so it may change on a tracked entity. Nothing
                // here ties it to AppId or enforces uniqueness.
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
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("AppsModel", "FK_Apps_AppDeviceTypes", "AppDeviceTypes")]
        public AppDeviceTypes AppDeviceTypes
        {
            get
            {
                // Reads the single related device type through the reference's Value. It is null
                // until the relationship is loaded, fixed up from a device type already in the
                // context, or fetched by lazy loading when the context enables it.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<AppDeviceTypes>("AppsModel.FK_Apps_AppDeviceTypes", "AppDeviceTypes").Value;
            }
            // Assigning a device type updates the relationship through the same reference. On a
            // tracked entity the change tracker aligns DeviceTypeId with the new target's key.
            set
            {
                ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<AppDeviceTypes>("AppsModel.FK_Apps_AppDeviceTypes", "AppDeviceTypes").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityReference<AppDeviceTypes> AppDeviceTypesReference
        {
            get
            {
                // Exposes the EntityReference itself rather than its Value, so callers can check
                // IsLoaded or call Load to fetch the device type explicitly. Browsable(false)
                // hides it from designers.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<AppDeviceTypes>("AppsModel.FK_Apps_AppDeviceTypes", "AppDeviceTypes");
            }
            set
            {
                // Null is ignored. A non-null reference is bound to this entity through
                // InitializeRelatedReference, the path a deserialized reference takes, since this
                // property is a data member.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<AppDeviceTypes>("AppsModel.FK_Apps_AppDeviceTypes", "AppDeviceTypes", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("AppsModel", "FK_AppVersions_Apps", "AppVersions")]
        public global::System.Data.Entity.Core.Objects.DataClasses.EntityCollection<AppVersions> AppVersions
        {
            get
            {
                // Returns this app's AppVersions collection for FK_AppVersions_Apps. The
                // RelationshipManager creates it on first access, and it is filled by loading,
                // fix-up or lazy loading.
                return ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<AppVersions>("AppsModel.FK_AppVersions_Apps", "AppVersions");
            }
            set
            {
                // As with the reference setter, null leaves the current collection in place.
                // XmlIgnore and SoapIgnore keep this property and AppDeviceTypes out of XML
                // serialization. DataMember and the type's IsReference data contract let the
                // cyclic graph go through the data contract serializer.
                if ((value != null))
                {
                    ((global::System.Data.Entity.Core.Objects.DataClasses.IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<AppVersions>("AppsModel.FK_AppVersions_Apps", "AppVersions", value);
                }
            }
        }

        #endregion

    }

    #endregion
}

/*
 * Defines an Entity Framework entity of type AppVersions in the AppsModel namespace, keyed by
 * VersionId. It carries version numbers, availability flags, creation and modification audit
 * values, and a reference to its parent Apps entity. Each scalar setter runs the same sequence: a
 * partial Changing hook, ReportPropertyChanging, validation and assignment through
 * StructuralObject.SetValidValue, ReportPropertyChanged, then a partial Changed hook. This lets
 * the object context's change tracker and any PropertyChanged listeners see each write.
 * CreateAppVersions builds a new instance by pushing each non-nullable value through those
 * setters. The navigation properties delegate to the relationship manager inherited from
 * EntityObject and keep no state of their own.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Mellatec.Data.Apps.SqlClient
{
	/// <summary>
	/// No Metadata Documentation available.
	/// </summary>
	[EdmEntityTypeAttribute(NamespaceName="AppsModel", Name="AppVersions")]
	[Serializable()]
	[DataContractAttribute(IsReference=true)]
	public partial class AppVersions : EntityObject
	{
		#region Factory Method
	
		/// <summary>
		/// Создайте новый объект AppVersions.
		/// </summary>
		/// <param name="versionId">Исходное значение свойства VersionId.</param>
		/// <param name="appId">Исходное значение свойства AppId.</param>
		/// <param name="version">Исходное значение свойства Version.</param>
		/// <param name="majorVersion">Исходное значение свойства MajorVersion.</param>
		/// <param name="minorVersion">Исходное значение свойства MinorVersion.</param>
		/// <param name="isForbidden">Исходное значение свойства IsForbidden.</param>
		/// <param name="createdById">Исходное значение свойства CreatedById.</param>
		/// <param name="createdByName">Исходное значение свойства CreatedByName.</param>
		/// <param name="createdOn">Исходное значение свойства CreatedOn.</param>
		/// <param name="modifiedById">Исходное значение свойства ModifiedById.</param>
		/// <param name="modifiedByName">Исходное значение свойства ModifiedByName.</param>
		/// <param name="modifiedOn">Исходное значение свойства ModifiedOn.</param>
		/// <param name="deletionStateCode">Исходное значение свойства DeletionStateCode.</param>
		/// <param name="uniqueId">Исходное значение свойства UniqueId.</param>
		/// <param name="isAvailable">Исходное значение свойства IsAvailable.</param>
		/// <param name="isForceUpdating">Исходное значение свойства IsForceUpdating.</param>
		public static AppVersions CreateAppVersions(global::System.Guid versionId, global::System.Guid appId, global::System.String version, global::System.Int32 majorVersion, global::System.Int32 minorVersion, global::System.Boolean isForbidden, global::System.Int64 createdById, global::System.String createdByName, global::System.DateTime createdOn, global::System.Int64 modifiedById, global::System.String modifiedByName, global::System.DateTime modifiedOn, global::System.Byte deletionStateCode, global::System.Guid uniqueId, global::System.Boolean isAvailable, global::System.Boolean isForceUpdating)
		{
			// The new instance is not attached to any context, and the values go through the
			// public setters rather than the backing fields. So each assignment runs the partial
			// hooks and raises change notifications to any listeners already subscribed.
			AppVersions appVersions = new AppVersions();
			// The key setter acts only when the value differs from the field. Every other setter
			// reports a change on each assignment.
			appVersions.VersionId = versionId;
			appVersions.AppId = appId;
			// Version, CreatedByName and ModifiedByName are validated as non-nullable strings, so
			// passing null for any of them throws from SetValidValue before the object is
			// returned.
			appVersions.Version = version;
			appVersions.MajorVersion = majorVersion;
			appVersions.MinorVersion = minorVersion;
			appVersions.IsForbidden = isForbidden;
			appVersions.CreatedById = createdById;
			appVersions.CreatedByName = createdByName;
			appVersions.CreatedOn = createdOn;
			appVersions.ModifiedById = modifiedById;
			appVersions.ModifiedByName = modifiedByName;
			appVersions.ModifiedOn = modifiedOn;
			appVersions.DeletionStateCode = deletionStateCode;
			appVersions.UniqueId = uniqueId;
			appVersions.IsAvailable = isAvailable;
			appVersions.IsForceUpdating = isForceUpdating;
			// NewestDescription, the one nullable scalar, is not a parameter and stays null here;
			// callers that need it must assign it after this returns.
			return appVersions;
		}
		#endregion
		#region Простые свойства
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Guid VersionId
		{
			get
			{
				return _VersionId;
			}
			set
			{
				// Only this key setter compares before writing, so reassigning the same VersionId
				// raises no notifications and runs neither hook.
				if (_VersionId != value)
				{
					// The Changing hook runs before anything is reported, so an exception thrown
					// from it leaves the field and the change tracker untouched.
					OnVersionIdChanging(value);
					// ReportPropertyChanging must come before the write so the tracker can record
					// the original value. The name string must match the model's property name for
					// the tracker to find the member.
					ReportPropertyChanging("VersionId");
					// For non-string types SetValidValue passes the value through unchanged; the
					// assignment sits between the two report calls on purpose.
					_VersionId = StructuralObject.SetValidValue(value, "VersionId");
					// Completes the pair begun above, marking the property modified for a later
					// save and raising PropertyChanged. The two report calls must bracket the
					// assignment in this order.
					ReportPropertyChanged("VersionId");
					OnVersionIdChanged();
				}
			}
		}
		/// <summary>
		/// Holds the entity key, as the EntityKeyProperty flag on the attribute declares. Changing
		/// the key of an entity already tracked by a context is refused by the tracker.
		/// </summary>
		private global::System.Guid _VersionId;
		/// <summary>
		/// Partial method declarations with no body here. If no other part of the class implements
		/// them, the compiler removes their calls from the setter.
		/// </summary>
		partial void OnVersionIdChanging(global::System.Guid value);
		partial void OnVersionIdChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Guid AppId
		{
			get
			{
				return _AppId;
			}
			set
			{
				// No equality check here: assigning the current AppId still runs both hooks and
				// reports a change.
				OnAppIdChanging(value);
				ReportPropertyChanging("AppId");
				_AppId = StructuralObject.SetValidValue(value, "AppId");
				ReportPropertyChanged("AppId");
				OnAppIdChanged();
			}
		}
		private global::System.Guid _AppId;
		partial void OnAppIdChanging(global::System.Guid value);
		partial void OnAppIdChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.String Version
		{
			get
			{
				return _Version;
			}
			set
			{
				OnVersionChanging(value);
				ReportPropertyChanging("Version");
				// Passing false declares the string non-nullable. A null value makes SetValidValue
				// throw a ConstraintException after ReportPropertyChanging has already run but
				// before the field changes.
				_Version = StructuralObject.SetValidValue(value, false, "Version");
				ReportPropertyChanged("Version");
				OnVersionChanged();
			}
		}
		private global::System.String _Version;
		partial void OnVersionChanging(global::System.String value);
		partial void OnVersionChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Int32 MajorVersion
		{
			get
			{
				return _MajorVersion;
			}
			set
			{
				OnMajorVersionChanging(value);
				ReportPropertyChanging("MajorVersion");
				_MajorVersion = StructuralObject.SetValidValue(value, "MajorVersion");
				ReportPropertyChanged("MajorVersion");
				OnMajorVersionChanged();
			}
		}
		/// <summary>
		/// MajorVersion and MinorVersion are stored independently of the Version string; nothing in
		/// this class keeps the three consistent.
		/// </summary>
		private global::System.Int32 _MajorVersion;
		partial void OnMajorVersionChanging(global::System.Int32 value);
		partial void OnMajorVersionChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Int32 MinorVersion
		{
			get
			{
				return _MinorVersion;
			}
			set
			{
				OnMinorVersionChanging(value);
				ReportPropertyChanging("MinorVersion");
				_MinorVersion = StructuralObject.SetValidValue(value, "MinorVersion");
				ReportPropertyChanged("MinorVersion");
				OnMinorVersionChanged();
			}
		}
		private global::System.Int32 _MinorVersion;
		partial void OnMinorVersionChanging(global::System.Int32 value);
		partial void OnMinorVersionChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Boolean IsForbidden
		{
			get
			{
				return _IsForbidden;
			}
			set
			{
				OnIsForbiddenChanging(value);
				ReportPropertyChanging("IsForbidden");
				_IsForbidden = StructuralObject.SetValidValue(value, "IsForbidden");
				ReportPropertyChanged("IsForbidden");
				OnIsForbiddenChanged();
			}
		}
		private global::System.Boolean _IsForbidden;
		partial void OnIsForbiddenChanging(global::System.Boolean value);
		partial void OnIsForbiddenChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMemberAttribute()]
		public global::System.String NewestDescription
		{
			get
			{
				return _NewestDescription;
			}
			set
			{
				OnNewestDescriptionChanging(value);
				ReportPropertyChanging("NewestDescription");
				// Passing true marks the string nullable, so null is accepted and stored. This
				// matches IsNullable=true on the attribute and leaves the factory free to omit it.
				_NewestDescription = StructuralObject.SetValidValue(value, true, "NewestDescription");
				ReportPropertyChanged("NewestDescription");
				OnNewestDescriptionChanged();
			}
		}
		private global::System.String _NewestDescription;
		partial void OnNewestDescriptionChanging(global::System.String value);
		partial void OnNewestDescriptionChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Int64 CreatedById
		{
			get
			{
				return _CreatedById;
			}
			set
			{
				OnCreatedByIdChanging(value);
				ReportPropertyChanging("CreatedById");
				_CreatedById = StructuralObject.SetValidValue(value, "CreatedById");
				ReportPropertyChanged("CreatedById");
				OnCreatedByIdChanged();
			}
		}
		private global::System.Int64 _CreatedById;
		partial void OnCreatedByIdChanging(global::System.Int64 value);
		partial void OnCreatedByIdChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.String CreatedByName
		{
			get
			{
				return _CreatedByName;
			}
			set
			{
				OnCreatedByNameChanging(value);
				ReportPropertyChanging("CreatedByName");
				_CreatedByName = StructuralObject.SetValidValue(value, false, "CreatedByName");
				ReportPropertyChanged("CreatedByName");
				OnCreatedByNameChanged();
			}
		}
		private global::System.String _CreatedByName;
		partial void OnCreatedByNameChanging(global::System.String value);
		partial void OnCreatedByNameChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.DateTime CreatedOn
		{
			get
			{
				return _CreatedOn;
			}
			set
			{
				OnCreatedOnChanging(value);
				ReportPropertyChanging("CreatedOn");
				// DateTime values pass through unchanged, including their Kind; no conversion to
				// UTC or local time happens here.
				_CreatedOn = StructuralObject.SetValidValue(value, "CreatedOn");
				ReportPropertyChanged("CreatedOn");
				OnCreatedOnChanged();
			}
		}
		private global::System.DateTime _CreatedOn;
		partial void OnCreatedOnChanging(global::System.DateTime value);
		partial void OnCreatedOnChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Int64 ModifiedById
		{
			get
			{
				return _ModifiedById;
			}
			set
			{
				OnModifiedByIdChanging(value);
				ReportPropertyChanging("ModifiedById");
				_ModifiedById = StructuralObject.SetValidValue(value, "ModifiedById");
				ReportPropertyChanged("ModifiedById");
				OnModifiedByIdChanged();
			}
		}
		private global::System.Int64 _ModifiedById;
		partial void OnModifiedByIdChanging(global::System.Int64 value);
		partial void OnModifiedByIdChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.String ModifiedByName
		{
			get
			{
				return _ModifiedByName;
			}
			set
			{
				OnModifiedByNameChanging(value);
				ReportPropertyChanging("ModifiedByName");
				_ModifiedByName = StructuralObject.SetValidValue(value, false, "ModifiedByName");
				ReportPropertyChanged("ModifiedByName");
				OnModifiedByNameChanged();
			}
		}
		private global::System.String _ModifiedByName;
		partial void OnModifiedByNameChanging(global::System.String value);
		partial void OnModifiedByNameChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.DateTime ModifiedOn
		{
			get
			{
				return _ModifiedOn;
			}
			set
			{
				// Nothing in this class updates ModifiedOn or ModifiedById when other properties
				// change, so callers must set them explicitly.
				OnModifiedOnChanging(value);
				ReportPropertyChanging("ModifiedOn");
				_ModifiedOn = StructuralObject.SetValidValue(value, "ModifiedOn");
				ReportPropertyChanged("ModifiedOn");
				OnModifiedOnChanged();
			}
		}
		private global::System.DateTime _ModifiedOn;
		partial void OnModifiedOnChanging(global::System.DateTime value);
		partial void OnModifiedOnChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Byte DeletionStateCode
		{
			get
			{
				return _DeletionStateCode;
			}
			set
			{
				OnDeletionStateCodeChanging(value);
				ReportPropertyChanging("DeletionStateCode");
				// The byte is stored as given, with no range check in this setter, so any value
				// from 0 through 255 is accepted.
				_DeletionStateCode = StructuralObject.SetValidValue(value, "DeletionStateCode");
				ReportPropertyChanged("DeletionStateCode");
				OnDeletionStateCodeChanged();
			}
		}
		private global::System.Byte _DeletionStateCode;
		partial void OnDeletionStateCodeChanging(global::System.Byte value);
		partial void OnDeletionStateCodeChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Guid UniqueId
		{
			get
			{
				return _UniqueId;
			}
			set
			{
				OnUniqueIdChanging(value);
				ReportPropertyChanging("UniqueId");
				// UniqueId is a Guid separate from the key VersionId and, unlike the key, is
				// written and reported even when the value is unchanged.
				_UniqueId = StructuralObject.SetValidValue(value, "UniqueId");
				ReportPropertyChanged("UniqueId");
				OnUniqueIdChanged();
			}
		}
		private global::System.Guid _UniqueId;
		partial void OnUniqueIdChanging(global::System.Guid value);
		partial void OnUniqueIdChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Boolean IsAvailable
		{
			get
			{
				return _IsAvailable;
			}
			set
			{
				OnIsAvailableChanging(value);
				ReportPropertyChanging("IsAvailable");
				_IsAvailable = StructuralObject.SetValidValue(value, "IsAvailable");
				ReportPropertyChanged("IsAvailable");
				OnIsAvailableChanged();
			}
		}
		private global::System.Boolean _IsAvailable;
		partial void OnIsAvailableChanging(global::System.Boolean value);
		partial void OnIsAvailableChanged();
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMemberAttribute()]
		public global::System.Boolean IsForceUpdating
		{
			get
			{
				return _IsForceUpdating;
			}
			set
			{
				OnIsForceUpdatingChanging(value);
				ReportPropertyChanging("IsForceUpdating");
				_IsForceUpdating = StructuralObject.SetValidValue(value, "IsForceUpdating");
				ReportPropertyChanged("IsForceUpdating");
				OnIsForceUpdatingChanged();
			}
		}
		private global::System.Boolean _IsForceUpdating;
		partial void OnIsForceUpdatingChanging(global::System.Boolean value);
		partial void OnIsForceUpdatingChanged();

		#endregion

		#region Навигационные свойства
		
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[XmlIgnoreAttribute()]
		[SoapIgnoreAttribute()]
		[DataMemberAttribute()]
		[EdmRelationshipNavigationPropertyAttribute("AppsModel", "FK_AppVersions_Apps", "Apps")]
		public Apps Apps
		{
			get
			{
				// Fetches the EntityReference for role Apps of relationship
				// AppsModel.FK_AppVersions_Apps and returns its Value. This can be null when no
				// related Apps is attached, loaded or assigned.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Apps>("AppsModel.FK_AppVersions_Apps", "Apps").Value;
			}
			// Assigning Value sets or clears the related Apps through the relationship manager.
			// The relationship name and role strings must match the navigation attribute and the
			// model, or the lookup fails.
			set
			{
				((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Apps>("AppsModel.FK_AppVersions_Apps", "Apps").Value = value;
			}
		}
		/// <summary>
		/// Ссылка'а на объект Apps, связанные с этим объектом AppVersions.
		/// </summary>
		[BrowsableAttribute(false)]
		[DataMemberAttribute()]
		public EntityReference<Apps> AppsReference
		{
			get
			{
				// Returns the same EntityReference object the Apps property reads through, which
				// exposes Load and IsLoaded for explicit loading.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Apps>("AppsModel.FK_AppVersions_Apps", "Apps");
			}
			set
			{
				// A null assignment is ignored, leaving the existing reference in place. A
				// non-null one is handed to InitializeRelatedReference, which wires in a reference
				// created outside this entity, as happens during deserialization.
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Apps>("AppsModel.FK_AppVersions_Apps", "Apps", value);
				}
			}
		}

		#endregion
	}
}

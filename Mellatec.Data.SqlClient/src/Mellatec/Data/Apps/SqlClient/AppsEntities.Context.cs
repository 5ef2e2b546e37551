namespace Mellatec.Data.Apps.SqlClient
{
    #region Contexts
    using System.Data.Entity.Core.Objects;
    using System.Data.Entity.Core.EntityClient;
    using System.Xml.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public partial class AppsEntities : ObjectContext
    {
        /// <summary>
        /// Initializes a new AppsEntities object using the connection string found in the 'AppsEntities' section of the application configuration file.
        /// </summary>
        public AppsEntities() : base("name=AppsEntities", "AppsEntities")
        {
            // Lazy loading is switched on before OnContextCreated runs, so a partial
            // implementation of that hook sees it on and can turn it off for this context.
            this.ContextOptions.LazyLoadingEnabled = true;
            // Called last in every constructor so the hook runs once the base context and its
            // options are set up.
            OnContextCreated();
        }
    
        /// <summary>
        /// Initialize a new AppsEntities object.
        /// </summary>
        public AppsEntities(string connectionString) : base(connectionString, "AppsEntities")
        {
            // Same setup as the default constructor; the string passed in replaces the
            // "name=AppsEntities" lookup in the configuration file.
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }
    
        /// <summary>
        /// Initialize a new AppsEntities object.
        /// </summary>
        public AppsEntities(EntityConnection connection) : base(connection, "AppsEntities")
        {
            // The connection passed in is handed to the base context, which then uses it for this
            // context.
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }
    
        #region Partial Methods
    
        /// <summary>
        /// With no partial implementation this call compiles to nothing, so the constructors behave
        /// the same whether or not the hook exists.
        /// </summary>
        partial void OnContextCreated();

        #endregion
    
        #region ObjectSet Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<AppDeviceTypes> AppDeviceTypes
        {
            get
            {
                // The set is created on first access and cached, so repeated reads return the same
                // ObjectSet instance for the life of this context.
                if ((_AppDeviceTypes == null))
                {
                    // The string must match the entity set name in the model; a rename here
                    // without a model change fails when the set is created.
                    _AppDeviceTypes = base.CreateObjectSet<AppDeviceTypes>("AppDeviceTypes");
                }
                return _AppDeviceTypes;
            }
        }
        private ObjectSet<AppDeviceTypes> _AppDeviceTypes;

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<Apps> Apps
        {
            get
            {
                if ((_Apps == null))
                {
                    // The "Apps" set name must match the model, like the other sets.
                    _Apps = base.CreateObjectSet<Apps>("Apps");
                }
                return _Apps;
            }
        }
        private ObjectSet<Apps> _Apps;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<AppVersions> AppVersions
        {
            get
            {
                if ((_AppVersions == null))
                {
                    // The "AppVersions" set name must match the model; the set is cached after the
                    // first read.
                    _AppVersions = base.CreateObjectSet<AppVersions>("AppVersions");
                }
                return _AppVersions;
            }
        }
        private ObjectSet<AppVersions> _AppVersions;

        #endregion
        #region AddTo Methods
    
        /// <summary>
        /// Deprecated Method for adding a new object to the AppDeviceTypes EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAppDeviceTypes(AppDeviceTypes appDeviceTypes)
        {
            // Adds the object to the context in the Added state; nothing reaches the database
            // until changes are saved.
            base.AddObject("AppDeviceTypes", appDeviceTypes);
        }

        /// <summary>
        /// Deprecated Method for adding a new object to the Apps EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToApps(Apps apps)
        {
            // Adds the app in the Added state; its DeviceTypeId must point at an existing device
            // type for the save to pass the FK_Apps_AppDeviceTypes relation.
            base.AddObject("Apps", apps);
        }
        /// <summary>
        /// Deprecated Method for adding a new object to the AppVersions EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddToAppVersions(AppVersions appVersions)
        {
            // Adds the version in the Added state; it depends on a parent app through
            // FK_AppVersions_Apps.
            base.AddObject("AppVersions", appVersions);
        }

        #endregion
    }

    #endregion
}

#region EDM Relationship Metadata

[assembly: global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipAttribute("AppsModel", "FK_Apps_AppDeviceTypes", "AppDeviceTypes", global::System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof (Mellatec.Data.Apps.SqlClient.AppDeviceTypes), "Apps", global::System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof (Mellatec.Data.Apps.SqlClient.Apps), true)]
[assembly: global::System.Data.Entity.Core.Objects.DataClasses.EdmRelationshipAttribute("AppsModel", "FK_AppVersions_Apps", "Apps", global::System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.One, typeof (Mellatec.Data.Apps.SqlClient.Apps), "AppVersions", global::System.Data.Entity.Core.Metadata.Edm.RelationshipMultiplicity.Many, typeof (Mellatec.Data.Apps.SqlClient.AppVersions), true)]

#endregion

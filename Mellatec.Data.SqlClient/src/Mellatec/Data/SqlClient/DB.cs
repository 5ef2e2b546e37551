/*
 * Runs SQL for the data layer against a single SQLite database, whichever DataBase value a caller
 * names. A procedure call looks up an embedded script by name, and by @op_type when one is given.
 * Run then opens a fresh connection, loads SQLite's JSON functions, attaches the same file as SSO,
 * binds every @name in the script from the caller's parameters, and returns the result sets as a
 * DataSet. ConnectionString is the state all of this reads. PassportEntities uses MapSets to name
 * its tables after its set properties.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace Mellatec.Data.SqlClient
{
    /// <summary>
    /// Runs the stored procedure scripts (Database/Procedures/*.sql) and raw SQL on the one SQLite
    /// database that serves every logical database.
    /// </summary>
    public static class DB
    {
        public enum DataBase
        {
            Erp = 1,
            Erp_R = 2,
            PassPort = 3,
            Right = 4,
            GxWDB = 5,
            psp = 6,
            LTP = 7,
            AdminWeb = 8,
            SqlServer_ERP = 9,
            PelbeRex_BUSSINESSERP = 10,
            Efpsqlserver_ShauiOMS = 11,
            EShopOMSSQL = 12,
            TaltaNorAdminWorkDB = 13,
            AbroadPortalMySqlServer = 14,
            Pelberex_AdminService = 32
        }

        private static string connectionString;

        /// <summary>
        /// The SQLite connection string: the "SQLite" entry of the configuration file unless set.
        /// </summary>
        public static string ConnectionString
        {
            // A value set through the setter wins. Setting null falls back to the configuration
            // entry, and if that entry is missing the result is null, which CreateConnection
            // passes on unchanged.
            get
            {
                return connectionString ?? ConfigurationManager.ConnectionStrings["SQLite"]?.ConnectionString;
            }
            set
            {
                connectionString = value;
            }
        }

        public static DataTable GetData(DataBase db, string proc, params SqlParameter[] parameters)
        {
            var set = GetDataSet(db, proc, parameters);
            // A script with no SELECT yields no table, so callers get an empty DataTable instead
            // of an index error.
            return set.Tables.Count > 0 ? set.Tables[0] : new DataTable();
        }

        public static DataTable GetData(string sql, DataBase db)
        {
            // No parameters are given, yet Run still binds each @name in the text to NULL. For
            // example, "SELECT * FROM T WHERE a = @x" runs as a = NULL and returns no rows.
            var set = Run(sql, new SqlParameter[0]);
            return set.Tables.Count > 0 ? set.Tables[0] : new DataTable();
        }

        public static DataSet GetDataSet(DataBase db, string proc, params SqlParameter[] parameters)
        {
            return Run(ReadProcedure(proc, parameters), parameters);
        }

        public static int ExecuteNonQueryWithStoreProcedure(string proc, DataBase db, params SqlParameter[] parameters)
        {
            Run(ReadProcedure(proc, parameters), parameters);
            // Returns 0 whatever the script changed.
            return 0;
        }

        /// <summary>
        /// The next number of a table's column, unique and increasing: the date and a counter, one
        /// counter per table whichever column name the caller gives.
        /// </summary>
        public static T GetSequenceNo<T>(string table, string column, DataBase db = DataBase.Erp)
        {
            // Upserts the counter row named by the table and reads it back in one command. The
            // INSERT produces no result set, so Tables[0] is the SELECT's result. This needs a
            // SequenceNumbers table with a unique Name. The first call for a table stores 1, and
            // each later call adds 1.
            var set = Run("INSERT INTO SequenceNumbers (Name, Value) VALUES (@Name, 1) ON CONFLICT(Name) DO UPDATE SET Value = Value + 1; SELECT Value FROM SequenceNumbers WHERE Name = @Name;",
                new[] { new SqlParameter("@Name", table) });
            // A counter of 42 becomes the local date as yyyyMMdd followed by 000042, 14 characters
            // in all. The counter never resets by day, and from 1000000 on it has seven digits.
            // ChangeType to long or string works, but to int it throws OverflowException, since 14
            // digits exceed the range of int.
            var value = DateTime.Now.ToString("yyyyMMdd") + Convert.ToInt64(set.Tables[0].Rows[0][0]).ToString("D6");
            return (T)Convert.ChangeType(value, typeof(T));
        }

        public static SQLiteConnection CreateConnection()
        {
            // Returns an unopened connection that the caller owns and must dispose.
            return new SQLiteConnection(ConnectionString);
        }

        /// <summary>
        /// Maps each ObjectSet property of a context to the table of the same name.
        /// </summary>
        internal static void MapSets(Type context, DbModelBuilder modelBuilder)
        {
            // Keys the map by entity type, so two set properties of the same type make
            // ToDictionary throw ArgumentException.
            var tables = context.GetProperties()
                .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(ObjectSet<>))
                .ToDictionary(p => p.PropertyType.GetGenericArguments()[0], p => p.Name);
            foreach (var type in tables.Keys)
            {
                // Registration is explicit because DbContext discovers DbSet properties on its own
                // but not ObjectSet properties.
                modelBuilder.RegisterEntityType(type);
            }
            // For example, a property Users of type ObjectSet<User> maps User to the table Users.
            modelBuilder.Types().Where(t => tables.ContainsKey(t)).Configure(c => c.ToTable(tables[c.ClrType]));
            // Covers all Guid properties, keys and non-keys alike. Callers must assign them,
            // because EF will neither expect nor read back a store-generated value.
            modelBuilder.Properties<Guid>().Configure(c => c.HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None));
        }

        /// <summary>
        /// The script of a procedure; one that answers by @op_type has a script per type,
        /// &lt;name&gt;.&lt;op_type&gt;.sql.
        /// </summary>
        private static string ReadProcedure(string proc, SqlParameter[] parameters)
        {
            // For example, "dbo.GetUsers" with @op_type 2 first tries the resource
            // Procedures/GetUsers.2.sql, then falls back to Procedures/GetUsers.sql.
            var name = proc.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase) ? proc.Substring(4) : proc;
            // This name match is case-sensitive, unlike the one in Run. A missing or null op_type
            // goes straight to the plain script.
            var opType = parameters.FirstOrDefault(p => p != null && p.ParameterName.TrimStart('@') == "op_type")?.Value;
            using (var stream = (opType == null ? null : typeof(DB).Assembly.GetManifestResourceStream("Procedures/" + name + "." + opType + ".sql"))
                ?? typeof(DB).Assembly.GetManifestResourceStream("Procedures/" + name + ".sql"))
            {
                if (stream == null)
                {
                    throw new InvalidOperationException("Unknown procedure " + proc);
                }
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Runs a script, with SQLite's JSON functions (json_each) loaded. The search strings
        /// @query_value and @para_list ("|KEY||VALUE|;", an exact value ending in a comma) also give
        /// each KEY as a parameter @KEY.
        /// </summary>
        private static DataSet Run(string sql, SqlParameter[] parameters)
        {
            // Null entries are skipped. Names that differ only by a leading @ or by case collide
            // and make ToDictionary throw ArgumentException.
            var given = parameters.Where(p => p != null)
                .ToDictionary(p => p.ParameterName.TrimStart('@'), p => p.Value, StringComparer.OrdinalIgnoreCase);
            // ToList reads both search strings before any match is written back, so a KEY named
            // para_list cannot change what is scanned.
            foreach (var search in new[] { "query_value", "para_list" }.Where(given.ContainsKey).Select(p => given[p] as string).ToList())
            {
                // For example, "|name||abc|;|code||12,|;" gives @name = abc and @code = 12,
                // because the lazy value stops before the optional comma and the closing "|;".
                // Values found here are strings and override a directly passed parameter of the
                // same name.
                foreach (Match match in Regex.Matches(search ?? string.Empty, @"\|(\w+)\|\|(.*?),?\|;"))
                {
                    given[match.Groups[1].Value] = match.Groups[2].Value;
                }
            }
            using (var connection = CreateConnection())
            {
                connection.Open();
                connection.EnableExtensions(true);
                // The JSON functions load from SQLite.Interop.dll beside the System.Data.SQLite
                // assembly. If that file or its sqlite3_json_init entry point is missing, every
                // Run throws here.
                connection.LoadExtension(Path.Combine(Path.GetDirectoryName(typeof(SQLiteConnection).Assembly.Location), "SQLite.Interop.dll"), "sqlite3_json_init");
                using (var attach = connection.CreateCommand())
                {
                    // Attaching the same file again as schema SSO lets scripts that write
                    // SSO.table resolve into this one database.
                    attach.CommandText = "ATTACH DATABASE @file AS SSO";
                    attach.Parameters.AddWithValue("@file", connection.FileName);
                    attach.ExecuteNonQuery();
                }
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    // Binds each distinct @word in the script once, matching names
                    // case-insensitively. Names that were not given become NULL, so a script never
                    // fails on an unbound parameter.
                    foreach (Match match in Regex.Matches(sql, @"@(\w+)"))
                    {
                        if (names.Add(match.Groups[1].Value))
                        {
                            given.TryGetValue(match.Groups[1].Value, out var value);
                            command.Parameters.AddWithValue("@" + match.Groups[1].Value, ToSqliteValue(value));
                        }
                    }
                    var set = new DataSet();
                    using (var adapter = new SQLiteDataAdapter(command))
                    {
                        // Fill adds one table per result set, in script order. Statements that
                        // return no rows add no table.
                        adapter.Fill(set);
                    }
                    return set;
                }
            }
        }

        /// <summary>
        /// Null becomes DBNull. A DataTable becomes its Json.NET form, an array of row objects
        /// keyed by column name, which scripts can open with json_each. Any other value passes
        /// through unchanged.
        /// </summary>
        private static object ToSqliteValue(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }
            if (value is DataTable table)
            {
                return JsonConvert.SerializeObject(table);
            }
            return value;
        }
    }
}

/*
 * Maps DataTable rows onto new instances of a class by matching each writable property's name to a
 * column. ToList and ToEntityList convert every row; ToEntity converts only the first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Mellatec.Data.SqlClient
{
    /// <summary>
    /// Reads the rows of a procedure's result into objects, matching columns to properties by name.
    /// </summary>
    public static class DataTableExtensions
    {
        public static List<T> ToList<T>(this DataTable table) where T : class, new()
        {
            return table.Rows.Cast<DataRow>().Select(ToObject<T>).ToList();
        }

        public static List<T> ToEntityList<T>(this DataTable table) where T : class, new()
        {
            return table.ToList<T>();
        }

        public static T ToEntity<T>(this DataTable table) where T : class, new()
        {
            // Returns null when the table has no rows; rows after the first are ignored.
            return table.Rows.Count == 0 ? null : ToObject<T>(table.Rows[0]);
        }

        private static T ToObject<T>(DataRow row) where T : class, new()
        {
            var item = new T();
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite))
            {
                var index = row.Table.Columns.IndexOf(property.Name);
                // A missing column or a DB null is skipped, so the property keeps the value that
                // new T() gave it.
                if (index < 0 || row[index] == DBNull.Value)
                {
                    continue;
                }
                // For a nullable property this is its underlying type; SetValue accepts the boxed
                // underlying value.
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                var value = row[index];
                if (type == typeof(Guid))
                {
                    // A Guid stored as text is parsed, and malformed text throws FormatException.
                    value = value is Guid ? value : Guid.Parse(value.ToString());
                }
                else if (type.IsEnum)
                {
                    // An enum is built from the numeric column, e.g. 12 gives LoadCart.
                    // Enum.ToObject accepts numbers that no member names.
                    value = Enum.ToObject(type, Convert.ToInt64(value));
                }
                else if (!type.IsInstanceOfType(value))
                {
                    // Other mismatches, e.g. a long column into an int property, go through
                    // Convert.ChangeType, which throws on overflow or on values it cannot convert.
                    value = Convert.ChangeType(value, type);
                }
                property.SetValue(item, value, null);
            }
            return item;
        }
    }
}

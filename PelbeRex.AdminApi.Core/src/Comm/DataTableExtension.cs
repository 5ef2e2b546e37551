/*
 * Maps between DataTable rows and plain objects by reflection. ToList, ToAllList, ToAllEntity and
 * ToEntity read T's public properties, fill a new T per row from the column of the same name, and
 * hand each value to SetConvertValue, which converts it to the property's type before setting it.
 * ToStrList reads only the first column as text. ListToDataTable goes the other way and builds a
 * table of string columns from a list of objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace PelbeRex.AdminApi.Core.Comm
{
    public static class DataTableExtension
    {
        #region  #通过Linq转为StrList,只有一列#



        /// <summary>
        /// 通过Linq转为StrList
        /// </summary>
        /// <param name="table"></param>
        /// <returns>list集合</returns>
        public static List<string> ToStrList(this DataTable table)
        {
            var mTypeList = new List<string>();
            // Only column 0 is read, and each row adds one string in row order; a table with no
            // rows gives an empty list.
            foreach (DataRow dr in table.Rows)
            {
                mTypeList.Add(dr[0].ToString());
            }
            return mTypeList;

        }
        #endregion
        #region #通过泛型，将datarows 转化为list集合#


        /// <summary>
        /// 通过泛型，将datarows 转化为list集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="table"></param>
        /// <returns>list集合</returns>
        public static List<T> ToAllList<T>(this DataTable table) where T : class, new()
        {
            // Properties are looked up once for the whole table and reused for every row; columns
            // with no matching property are ignored.
            PropertyInfo[] propertyInfos = typeof(T).GetProperties();
            var mTypeList = new List<T>();
            foreach (DataRow dr in table.Rows)
            {
                T t = new T();
                foreach (PropertyInfo p in propertyInfos)
                {

                    // A property with no column of its name, or whose cell is DBNull, keeps the
                    // value that new T() gave it.
                    if (table.Columns.IndexOf(p.Name) != -1 && dr[p.Name] != DBNull.Value)
                    {
                        SetConvertValue(p, dr, t);
                    }
                }
                mTypeList.Add(t);
            }
            return mTypeList;
        }



        /// <summary>
        /// 通过泛型，将datarows 转化为list集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rows"></param>
        /// <returns>list集合</returns>
        public static List<T> ToList<T>(this System.Data.DataRowCollection rows) where T : class, new()
        {
            // Same mapping as ToAllList, but the column check goes through each row's own Table,
            // so the collection is the only input needed.
            PropertyInfo[] propertyInfos = typeof(T).GetProperties();
            var mTypeList = new List<T>();
            foreach (DataRow dr in rows)
            {
                T t = new T();
                foreach (PropertyInfo p in propertyInfos)
                {

                    if (dr.Table.Columns.IndexOf(p.Name) != -1 && dr[p.Name] != DBNull.Value)
                    {
                        SetConvertValue(p, dr, t);
                    }
                }
                mTypeList.Add(t);
            }
            return mTypeList;
        }
        #endregion
        #region #通过泛型，将datarows 转化为list集合#


        /// <summary>
        /// 通过泛型，将datarows 转化为list集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rows"></param>
        /// <returns>list集合</returns>
        public static List<T> ToList<T>(this System.Data.DataRow[] rows) where T : class, new()
        {
            // Array form of the same mapping; each row checks its columns against its own Table,
            // so rows taken from different tables can be mixed.
            PropertyInfo[] propertyInfos = typeof(T).GetProperties();
            var mTypeList = new List<T>();
            foreach (DataRow dr in rows)
            {
                T t = new T();
                foreach (PropertyInfo p in propertyInfos)
                {

                    if (dr.Table.Columns.IndexOf(p.Name) != -1 && dr[p.Name] != DBNull.Value)
                    {
                        SetConvertValue(p, dr, t);
                    }
                }
                mTypeList.Add(t);
            }
            return mTypeList;
        }
        #endregion
        #region  #将table第一行转为实体类#


        /// <summary>
        /// 将table转为实体类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="table"></param>
        /// <returns></returns>
        public static T ToAllEntity<T>(this DataTable table) where T : class, new()
        {
            PropertyInfo[] propertyInfos = typeof(T).GetProperties();
            // An empty table throws rather than returning null; with several rows only the first
            // is mapped and the rest are ignored.
            if (table.Rows.Count == 0)
            {
                throw new Exception("datatable没有数据.");
            }
            // 取datatable第一行
            var row = table.Rows[0];
            T t = new T();
            foreach (PropertyInfo p in propertyInfos)
            {

                if (table.Columns.IndexOf(p.Name) != -1 && row[p.Name] != DBNull.Value)
                {
                    SetConvertValue(p, row, t);
                }
            }
            return t;
        }
        #endregion
        /// <summary>
        /// 将DataRow转为实体类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="row"></param>
        /// <returns></returns>
        public static T ToEntity<T>(this DataRow row) where T : class, new()
        {
            // Maps one row with the same column-name and DBNull rules as the list forms.
            PropertyInfo[] propertyInfos = typeof(T).GetProperties();

            T t = new T();
            foreach (PropertyInfo p in propertyInfos)
            {

                if (row.Table.Columns.IndexOf(p.Name) != -1 && row[p.Name] != DBNull.Value)
                {
                    SetConvertValue(p, row, t);
                }
            }
            return t;
        }



        /// <summary>
        /// Converts the cell to the property's exact type before reflection sets it: string through
        /// ToString, and Int32, Int64, Decimal, DateTime, double or bool through the matching
        /// Convert call, so a cell read as a long can still fill an int property. Because Equals
        /// compares exact types, any other property type, nullable types included, gets the raw
        /// cell object unchanged.
        /// </summary>
        private static void SetConvertValue<T>(PropertyInfo p, DataRow row, T t)
        {
            object value = row[p.Name];
            if (p.PropertyType.Equals(typeof(string)))
            {
                value = row[p.Name].ToString();
            }
            else if (p.PropertyType.Equals(typeof(Int32)))
            {
                value = Convert.ToInt32(row[p.Name]);
            }
            else if (p.PropertyType.Equals(typeof(Int64)))
            {
                value = Convert.ToInt64(row[p.Name]);

            }
            else if (p.PropertyType.Equals(typeof(Decimal)))
            {
                value = Convert.ToDecimal(row[p.Name]);

            }
            else if (p.PropertyType.Equals(typeof(DateTime)))
            {
                value = Convert.ToDateTime(row[p.Name]);

            }
            else if (p.PropertyType.Equals(typeof(double)))
            {
                value = Convert.ToDouble(row[p.Name]);

            }
            else if (p.PropertyType.Equals(typeof(bool)))
            {
                value = Convert.ToBoolean(row[p.Name]);
            }
            p.SetValue(t, value, null);
        }

        /// <summary>
        /// 集合转DataTable的扩展方法
        /// </summary>
        /// <typeparam name="T">集合中的元素类型</typeparam>
        /// <param name="entitys">需要进行转换的集合</param>
        /// <returns>集合转换生成的DataTable</returns>
        public static DataTable ListToDataTable<T>(List<T> entitys)
        {
            //检查需要进行转换的集合是否为空
            if (entitys == null || entitys.Count < 1)
            {
                // A null or empty list throws, since the column set is taken from the first
                // element.
                throw new Exception("需转换的集合为空");
            }


            //获取集合中的第一个元素的类型
            Type entityType = entitys[0].GetType();
            //获取该类型的所有属性成员
            PropertyInfo[] entityProperties = entityType.GetProperties();

            //创建表格对象
            DataTable table = new DataTable();

            //遍历该类型的所有属性，且都定义为列名
            for (int i = 0; i < entityProperties.Length; i++)
            {
                // Columns.Add with only a name creates string columns, so every value is stored in
                // its text form.
                table.Columns.Add(entityProperties[i].Name);
            }

            //遍历集合中的每一个元素，将它的每一个属性值作为新的行数据添加到新报表中去
            foreach (T entity in entitys)
            {
                object obj = entity;
                // Every element must have exactly the first element's runtime type; a subclass or
                // any other type throws.
                if (obj.GetType() != entityType)
                {
                    throw new Exception("要转换的集合元素类型不一致");
                }

                //创建一个行数据的对象数组
                object[] entityValues = new object[entityProperties.Length];

                //遍历该类型的所有属性，并将每一个属性的属性值填充到该数组当中
                for (int i = 0; i < entityProperties.Length; i++)
                {
                    // Values are placed in property order, which matches the column order added
                    // above.
                    entityValues[i] = entityProperties[i].GetValue(obj, null);
                }

                //最后将拼凑的数组添加到新表中，以此类推（类似于添加行数据）
                table.Rows.Add(entityValues);
            }

            //返回新创建的报表
            return table;

        }
    }
}

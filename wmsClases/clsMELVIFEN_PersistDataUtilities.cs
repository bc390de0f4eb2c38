/*
 * Extension methods that use reflection to copy objects into a DataSet or DataTable, with one
 * column per public property of T and one row per item. Nullable property types are stored as
 * their underlying type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

internal static class clsMELVIFEN_PersistDataUtilies
{
    public static DataSet ToDataSet<T>(this IList<T> list)
    {
        Type elementType = typeof(T);
        DataSet ds = new DataSet();
        DataTable t = new DataTable();
        ds.Tables.Add(t);

        //add a column to table for each public property on T
        foreach (var propInfo in elementType.GetProperties())
        {
            PropertyInfo ColPropInfo = propInfo;

            try
            {
                // For int?, GetUnderlyingType gives int; for other types it returns null, and the
                // property type itself is used. A column whose Add throws is skipped without
                // notice.
                t.Columns.Add(ColPropInfo.Name, Nullable.GetUnderlyingType(ColPropInfo.PropertyType) ?? ColPropInfo.PropertyType);
            }
            catch
            {
            }
        }

        //go through each property on T and add each value to the table
        foreach (T item in list)
        {
            DataRow row = t.NewRow();

            foreach (var propInfo in elementType.GetProperties())
            {
                PropertyInfo propinfo = propInfo;

                try
                {
                    // A failing assignment leaves the cell DBNull, for example a null value or a
                    // property that has no column.
                    row[propInfo.Name] = propinfo.GetValue(item, null);
                }
                catch
                {
                }
            }

            t.Rows.Add(row);
        }

        return ds;
    }

    public static DataTable ToDataTable<T>(this IEnumerable<T> collection)
	{
	    var tb = new DataTable("DataTable");
	    var t = typeof(T);
	    var pis = t.GetProperties();

	    foreach (var pi in pis)
	    {
	        var ColPropInfo = pi;
	        var ColumnType = ColPropInfo.PropertyType;
	        // Example: int? becomes an int column, because the first generic argument is used.
	        if (ColumnType.IsGenericType)
	        {
	            ColumnType = ColumnType.GetGenericArguments()[0];
	        }
	        tb.Columns.Add(ColPropInfo.Name, ColumnType);
	    }

        foreach (var item in collection)
        {
            var dr = tb.NewRow();
            dr.BeginEdit();
            foreach (var pi in pis)
            {
                var propInfo = pi;

                // Null values are skipped, so the cell stays DBNull; assigning null to a DataRow
                // cell would throw.
                if (propInfo.GetValue(item, null) != null)
                {
                    dr[pi.Name] = propInfo.GetValue(item, null);
                }
            }
            dr.EndEdit();
            tb.Rows.Add(dr);
        }
        return tb;
	}
}

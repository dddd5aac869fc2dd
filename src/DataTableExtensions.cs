using System;
using System.Collections.Generic;
using System.Data;

/// <summary>
/// Turns a list into a DataTable with a column per public property, for binding.
/// </summary>
internal static class DataTableExtensions
{
    public static DataTable ToDataTable<T>(IEnumerable<T> items)
    {
        DataTable table = new DataTable(typeof(T).Name);
        var props = typeof(T).GetProperties();
        foreach (var p in props)
            table.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
        foreach (T item in items)
            table.Rows.Add(Array.ConvertAll(props, p => p.GetValue(item, null) ?? DBNull.Value));
        return table;
    }
}

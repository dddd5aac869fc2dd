using System;
using System.Web.UI.WebControls;


/// <summary>
/// Adds CSS classes to data rows so errors and warnings stand out on screen and in the Excel
/// export.
/// </summary>
internal static class RowStyler
{

    //************************************************************
    // Adds error / warning css classes to a grid row depending on its status column
    // to be used in a grid row data bound event
    internal static void ApplyRowCssClasses(GridView grid, GridViewRowEventArgs e)
    {
        // Exceptions are swallowed, so a failed lookup leaves the row unstyled instead of breaking
        // the data binding.
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // look for the last status column
                for (int i = grid.Columns.Count - 1; i >= 0; i--)
                {
                    // Searches from the last column backwards, so when two columns share the
                    // status data field the rightmost one decides.
                    // Template and command columns have no data field and are passed over.
                    if (e.Row.Cells.Count > 1 && (grid.Columns[i] as BoundField)?.DataField == EncodedStringTable.GetEntry(23769))
                    {
                        string cellText = e.Row.Cells[i].Text;
                        if (cellText.Length > 0)
                        {
                            if (cellText == EncodedStringTable.GetEntry(28497))
                            {
                                // A separator is added only when the row already has a class, so
                                // the classes do not run together.
                                if (e.Row.CssClass.Length > 0)
                                {
                                    e.Row.CssClass += EncodedStringTable.GetEntry(23748);
                                }
                                // The Excel exporter compares CssClass to "PopupError" exactly, so
                                // its red fill applies only when this is the row's only class.
                                e.Row.CssClass += "PopupError";
                            }
                            else if (cellText == EncodedStringTable.GetEntry(24864))
                            {
                                if (e.Row.CssClass.Length > 0)
                                {
                                    e.Row.CssClass += EncodedStringTable.GetEntry(23748);
                                }
                                e.Row.CssClass += "PopupWarning";
                            }
                        }
                        // Stops after the first matching column.
                        return;
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }
}

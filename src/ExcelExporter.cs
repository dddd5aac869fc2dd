/*
 * Writes every page of an ASP.NET GridView into a one-sheet xlsx workbook built with EPPlus and
 * sends it to the browser as a download. ExportToExcel rebinds the grid from page 0 and writes
 * four rows of report details beside an optional logo. It then leaves one empty row, writes the
 * headers of the exported columns and copies each page's rows, moving PageIndex and rebinding
 * between pages. Rows whose CSS class is PopupError or PopupWarning are coloured, and a hidden
 * colour column can paint its row. The response is ended once the file is written.
 */
using System;
using System.Linq;
using System.Web;
using System.IO;
using System.Threading;
using System.Web.UI.WebControls;
using System.Drawing;


// EPPlus Library for Excel manipulation //
using OfficeOpenXml;
using OfficeOpenXml.Style;

using NorneRia.Classes;
using NLog;
using MultiLang;



/// <summary>
/// Holds only the static logger, so no state is kept between exports; the grid passed in is
/// changed, though, because its selection and page index are reset.
/// </summary>
internal class ExcelExporter
{


    // Static logger object
    static Logger logger = LogManager.GetCurrentClassLogger();


    // This function actually exports data from webpage grid (all pages, as seen) to excel file
    internal static void ExportToExcel(HttpResponse response, GridView gridExport, 
        string imagePath, 
        string reportTitle, 
        string dataText,
        string companyText, 
        string departmentText, 
        string filterText,
        string reportTypeText)
    {
        // Any failure other than the request end is logged and swallowed, so the caller sees no
        // exception and the browser receives no file.
        try
        {
            // start with the first page and no selection
            gridExport.SelectedIndex = -1;
            // Resetting to page 0 and rebinding makes the page loop start at the first page,
            // whatever page the user was viewing. DataBind also reruns the grid's RowDataBound
            // handlers, so the sheet gets the text those handlers leave in the cells.
            gridExport.PageIndex = 0;

            //bind grid page data to grid
            gridExport.DataBind();

            ExcelPackage excelEp = new ExcelPackage();

            // The report title names the worksheet and, later, the downloaded file.
            ExcelWorksheet sheet = excelEp.Workbook.Worksheets.Add(reportTitle);

            // Set Excel file parameters
            int startRow = 1;
            // After the header loop, startCol is one past the last exported column; each data row
            // resets it to 1.
            int startCol = 1;

            // Insert logo to Excel file, upper left corner
            if (imagePath != null && imagePath != "" && File.Exists(imagePath))
            {
                // The image is released, and its file unlocked, once the picture holds it.
                using (System.Drawing.Image img = System.Drawing.Image.FromFile(imagePath))
                {
                    // Placed at the top-left corner and sized to the image's width and height in
                    // pixels; the header text starts at column 3.
                    OfficeOpenXml.Drawing.ExcelPicture pic = sheet.Drawings.AddPicture("KeyConductor Logo", img);
                    pic.SetPosition(0, 0);
                    pic.SetSize(img.Width, img.Height);
                }
            }
            // Report title in row 1
            sheet.Cells[startRow, 3].Value = Localizer.ml_string(2446, "Naslov"); // "Report title";
            sheet.Cells[startRow, 3].Style.Font.Bold = true;
            sheet.Cells[startRow, 4].Value = reportTitle;

            // Date & time on the right in row 1
            sheet.Cells[startRow, 5].Value = Localizer.ml_string(2447, "Datum"); // "Date";
            sheet.Cells[startRow, 5].Style.Font.Bold = true;                    
            // Year-month-day and a 24-hour clock to the minute, in server local time.
            sheet.Cells[startRow, 6].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            
            // Labels go in columns 3 and 5 with their values in 4 and 6. Row 1 holds title and
            // date, row 2 data and sort, row 3 company and type, row 4 department and filter, row
            // 5 stays empty, row 6 holds headers, and data starts in row 7.
            startRow++;

            // Date to which report is for
            if (dataText != null && dataText != "")
            {
                sheet.Cells[startRow, 3].Value = Localizer.ml_string(2448, "Data"); // "Data";
                sheet.Cells[startRow, 3].Style.Font.Bold = true;
                sheet.Cells[startRow, 4].Value = dataText;
            }

            // Report generated timestamp
            sheet.Cells[startRow, 5].Value = Localizer.ml_string(2449, "Timestamp"); // "Timestamp";
            // The cell to the right of this label gets the sort description below.
            sheet.Cells[startRow, 5].Style.Font.Bold = true;

            // Current Sort Method
            if (gridExport.SortExpression != null && gridExport.SortExpression.Length > 0)
            {
                // Every matching column writes the same cell, so the rightmost match wins, and the
                // cell stays empty if none matches. Example: expression Name on a column headed
                // Key, sorted descending, gives "Key descending" in the localized words.
                for (int sI = 0; sI < gridExport.Columns.Count; sI++)
                {
                    if (gridExport.SortExpression == gridExport.Columns[sI].SortExpression)
                    {
                        sheet.Cells[startRow, 6].Value = string.Format("{0} {1}", gridExport.Columns[sI].HeaderText,
                            (gridExport.SortDirection == SortDirection.Ascending ? Localizer.ml_string(2450, "ascending") : Localizer.ml_string(2451, "descending")));
                    }
                }
            }
            else
            {
                sheet.Cells[startRow, 6].Value = Localizer.ml_string(2452, "As displayed on page");
            }

            startRow++;

            // Report company
            if (companyText != null && companyText.Length > 0)
            {
                sheet.Cells[startRow, 3].Value = "Organizacija";
                sheet.Cells[startRow, 3].Style.Font.Bold = true;
                sheet.Cells[startRow, 4].Value = companyText;
            }
            // Report type
            if (reportTypeText != null && reportTypeText.Length > 0)
            {
                sheet.Cells[startRow, 5].Value = Localizer.ml_string(2453, "Type"); // "Type";
                sheet.Cells[startRow, 5].Style.Font.Bold = true;
                sheet.Cells[startRow, 6].Value = reportTypeText;
            }
            startRow++;

            // Report Department
            if (departmentText != null && departmentText.Length > 0)
            {
                sheet.Cells[startRow, 3].Value = "Odjel"; // "Department"
                sheet.Cells[startRow, 3].Style.Font.Bold = true;
                sheet.Cells[startRow, 4].Value = departmentText;
            }
            // Filter
            if (filterText != null && filterText.Length > 0)
            {
                sheet.Cells[startRow, 5].Value = Localizer.ml_string(2337, "Filter"); // "Filter";
                sheet.Cells[startRow, 5].Style.Font.Bold = true;
                sheet.Cells[startRow, 6].Value = filterText;
            }
            startRow++;

            // One empty line
            startRow++;

            // Only visible columns without the hidden header CSS class get a header; the data loop
            // uses the same test, so the data cells stay under their headers.
            for (int i = 0; i < gridExport.Columns.Count; i++)
            {
                // First row with headers
                if (gridExport.Columns[i].Visible == true && gridExport.Columns[i].HeaderStyle.CssClass != "hidden")
                {
                    sheet.Cells[startRow, startCol].Value = gridExport.Columns[i].HeaderText;
                    sheet.Cells[startRow, startCol].Style.Font.Bold = true;
                    sheet.Column(startCol).Width = 20;
                    startCol++;
                }
            }

            // loop all pages of grid
            for (int p = 0; p <= (gridExport.PageCount - 1); p++)
            {                    
                // Data cells
                for (int i = 0; i < gridExport.Rows.Count; i++)
                {
                    // new Excel row
                    startRow++;

                    startCol = 1;

                    // Add row cell data
                    for (int j = 0; j < gridExport.Columns.Count; j++)
                    {
                        // if column is visible and noes not have css class hidden
                        if (gridExport.Columns[j].Visible == true && gridExport.Columns[j].HeaderStyle.CssClass != "hidden")
                        {
                            // Cell text is HTML encoded by the grid (&nbsp;, &amp;), so it is
                            // decoded before writing, and every value is stored as text.
                            string cellVal = HttpUtility.HtmlDecode(gridExport.Rows[i].Cells[j].Text);
                            // Stored as strings, so numbers and dates become text cells in the
                            // sheet.
                            sheet.Cells[startRow, startCol].Value = cellVal;

                            // colour this row in excel
                            if (gridExport.Rows[i].CssClass == "PopupError")
                            {
                                // An error row gets white bold text on solid red; a warning row
                                // gets only an orange fill.
                                sheet.Cells[startRow, startCol].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                sheet.Cells[startRow, startCol].Style.Fill.BackgroundColor.SetColor(Color.Red);
                                sheet.Cells[startRow, startCol].Style.Font.Color.SetColor(Color.White);
                                sheet.Cells[startRow, startCol].Style.Font.Bold = true;
                            }
                            else if (gridExport.Rows[i].CssClass == "PopupWarning")
                            {
                                sheet.Cells[startRow, startCol].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                sheet.Cells[startRow, startCol].Style.Fill.BackgroundColor.SetColor(Color.Orange);
                            }
                            startCol++;
                        }
                        else if (gridExport.Columns[j].HeaderStyle.CssClass == "hidden" || gridExport.Columns[j].HeaderText == "CcDataSource")
                        {
                            // A column that is not exported but is hidden by CSS class or headed
                            // CcDataSource is read as a colour for its row; any other invisible
                            // column is ignored.
                            string cellVal = HttpUtility.HtmlDecode(gridExport.Rows[i].Cells[j].Text);
                            // Empty grid cells usually hold &nbsp;, which decodes to a single
                            // non-breaking space, so this test skips them as well as empty text.
                            if (cellVal.Length > 1)
                            {
                                // Takes HTML colour forms such as #FF8800 or a colour name; text
                                // that cannot be parsed throws, and the outer catch then stops the
                                // whole export.
                                Color colorDs = ColorTranslator.FromHtml(cellVal);
                                // Fills only the cells already written in this row, columns 1 to
                                // startCol-1. With two exported columns before the colour column,
                                // columns A and B are painted and later columns are not. The fill
                                // replaces a red or orange one, and a white bold font set above
                                // stays.
                                for (int sc = 1; sc < startCol; sc++)
                                {
                                    sheet.Cells[startRow, sc].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                    sheet.Cells[startRow, sc].Style.Fill.BackgroundColor.SetColor(colorDs);
                                }
                            }
                        }
                    }
                }
                // next grid page
                gridExport.PageIndex++;
                // Rebinding after the index moves puts the next page's rows into Rows; the loop
                // runs PageCount times.
                gridExport.DataBind();
            }

            //now Streaming as.xls file to browser
            using (MemoryStream memoryStream = new MemoryStream())
            {
                response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                response.AddHeader("Content-Disposition", string.Format( "attachment; filename={0}.xlsx", reportTitle));
                // The whole workbook is built in memory and then copied to the output, after the
                // content type and attachment header are set.
                excelEp.SaveAs(memoryStream);
                memoryStream.WriteTo(response.OutputStream);
                response.Flush();
                // Ends the request; the using block still disposes the stream as the exception
                // this raises unwinds.
                response.End();
            }
        }
        catch (ThreadAbortException)
        {
            // Response end generates this exception - don't log it!
        }
        catch(Exception exc)
        {
            // Headers set before the failure may already be on the response.
            logger.Error(exc, "Error while exporting data to Excel sheet for report {0}", reportTitle);
        }
    }
}

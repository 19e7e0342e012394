/*
 * Exports selected database tables, read through SqlClient, to files in an ExportedFiles folder
 * beside the executable. Clicking Export copies the checkbox states into fields, clears the shared
 * DataTables, asks for confirmation and starts a BackgroundWorker. Its DoWork runs each selected
 * export in a fixed order: customers, gift cards, credit notes, products, then product stock. Each
 * export method first calls its fetch method, which fills one shared DataTable, then writes that
 * table to an .xls workbook with NPOI, or to a CSV file for stock. Progress reaches the bar
 * through ReportProgress, UI changes made from the worker go through Invoke, and a final message
 * names the exports that succeeded and those that failed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.SS.UserModel;

namespace ExportUtility
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Receives the row count of the product table each time FetchProductsData runs, on either
        /// the variant or the plain path.
        /// </summary>
        private int totalProductsCount = 0;
        /// <summary>
        /// Last percentage reported by the worker; DoWork sets it to 10, 20, 40, 50, 80 and 100 in
        /// turn, each just before it reports.
        /// </summary>
        private int percentTasksCompleted = 0;
        /// <summary>
        /// The export flags are copied from the checkboxes on the UI thread in btnExport_Click,
        /// before the worker starts, so the worker reads these fields and never touches the
        /// CheckBox controls from its own thread.
        /// </summary>
        private bool isExportCustomers = false;
        private bool isExportGiftCards = false;
        private bool isExportCreditNotes = false;
        private bool isExportProducts = false;
        private bool isExportProductStock = false;
        /// <summary>
        /// Chooses between the two product queries in FetchProductsData and decides whether
        /// ExportProductsExcel writes columns 15 to 21; both read the same value, set once per
        /// click.
        /// </summary>
        private bool isExportVariants = false;
        /// <summary>
        /// One table per export, filled by the matching Fetch method and read by the matching
        /// Export method on the worker thread. ClearDatatables empties them at each click, because
        /// SqlDataAdapter.Fill appends rows to whatever a table already holds.
        /// </summary>
        private DataTable dtCustomers = new DataTable();
        private DataTable dtGiftCards = new DataTable();
        private DataTable dtCreditNotes = new DataTable();
        private DataTable dtProducts = new DataTable();
        private DataTable dtProductStock = new DataTable();
        public Form1()
        {
            // Builds the controls and attaches their event handlers, including Load, so the folder
            // setup in Form1_Load runs when the form is first shown.
            InitializeComponent();
        }

        /// <summary>
        /// Runs once when the form loads; a failure here is logged and the form still opens, so
        /// later exports can then fail at their own steps.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                // Init comes first so that ApplicationVariables, used later for the connection
                // string and message box titles, is ready before any export runs.
                ApplicationVariables.Init();
                // Creates the export and log folders up front; Directory.CreateDirectory does
                // nothing when a folder already exists, so repeated starts are harmless.
                CreateExportFolder();
            }
            catch (Exception ex)
            {
                AppLog.Error("frmManageLicenses", "frmManageLicenses_Load", ex.ToString(), "");
            }
        }

        /// <summary>
        /// Runs on the worker thread. Each selected export adds its display name to either the
        /// success list or the error list, and progress is reported before each step. Example:
        /// Customers succeeds, Gift Cards fails and Products succeeds, giving success "Customers,
        /// Products" and error "Gift Cards". The export methods catch their own errors and return
        /// false, so the catch block here handles faults in the steps around them, such as the
        /// Invoke calls.
        /// </summary>
        private void Worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            bool isExported;
            string strSuccessExport = string.Empty;
            string strErrorExport = string.Empty;
            try
            {
                // Controls belong to the UI thread, so visibility is changed through Invoke, which
                // blocks the worker until the UI thread has run the lambda.
                this.Invoke(new Action(() =>
                {
                    progressBar1.Visible = true;
                }));
                strSuccessExport = string.Empty;
                strErrorExport = string.Empty;
                // Each percentage is reported before its step starts, so the bar shows 10 before
                // customers, 20 before gift cards, 40 before credit notes, 50 before products and
                // 80 before stock, whether or not that step is selected.
                percentTasksCompleted = 10;
                ((System.ComponentModel.BackgroundWorker)sender).ReportProgress(percentTasksCompleted);
                // The short pauses give the UI thread time to repaint the bar between steps,
                // including steps that are skipped because they are not selected.
                System.Threading.Thread.Sleep(200);
                if (isExportCustomers)
                {
                    // Returns true also when the query gives no rows; in that case no file is
                    // written, yet Customers still lands in the success list.
                    isExported = ExportCustomersExcel();                    
                    if (isExported)
                        strSuccessExport = "Customers";
                    else
                        strErrorExport = "Customers";
                }
                percentTasksCompleted = 20;
                ((System.ComponentModel.BackgroundWorker)sender).ReportProgress(percentTasksCompleted);
                System.Threading.Thread.Sleep(200);
                if (isExportGiftCards)
                {
                    isExported = ExportGiftCardsExcel();                    
                    if (isExported)
                    {
                        // A name joins the list with a leading ", " only when the list already has
                        // an entry; Customers alone sets the list without a separator.
                        if (!string.IsNullOrWhiteSpace(strSuccessExport))
                            strSuccessExport += ", Gift Cards";
                        else
                            strSuccessExport = "Gift Cards";
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(strErrorExport))
                            strErrorExport += ", Gift Cards";
                        else
                            strErrorExport = "Gift Cards";
                    }
                }
                percentTasksCompleted = 40;
                ((System.ComponentModel.BackgroundWorker)sender).ReportProgress(percentTasksCompleted);
                System.Threading.Thread.Sleep(200);
                if (isExportCreditNotes)
                {
                    isExported = ExportCreditNotesExcel();                    
                    if (isExported)
                    {
                        if (!string.IsNullOrWhiteSpace(strSuccessExport))
                            strSuccessExport += ", Credit Notes";
                        else
                            strSuccessExport = "Credit Notes";
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(strErrorExport))
                            strErrorExport += ", Credit Notes";
                        else
                            strErrorExport = "Credit Notes";
                    }
                }
                percentTasksCompleted = 50;
                ((System.ComponentModel.BackgroundWorker)sender).ReportProgress(percentTasksCompleted);
                System.Threading.Thread.Sleep(200);
                // Reads isExportVariants inside the fetch and the workbook writer, so the variant
                // choice made at click time applies to this step.
                if (isExportProducts)
                {
                    isExported = ExportProductsExcel();                    
                    if (isExported)
                    {
                        if (!string.IsNullOrWhiteSpace(strSuccessExport))
                            strSuccessExport += ", Products";
                        else
                            strSuccessExport = "Products";
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(strErrorExport))
                            strErrorExport += ", Products";
                        else
                            strErrorExport = "Products";
                    }
                }
                percentTasksCompleted = 80;
                ((System.ComponentModel.BackgroundWorker)sender).ReportProgress(percentTasksCompleted);
                System.Threading.Thread.Sleep(200);
                // Stock is written as CSV, not .xls, and its file name carries only the day,
                // unlike the other exports.
                if (isExportProductStock)
                {
                    isExported = ExportProductStock();
                    if (isExported)
                    {
                        if (!string.IsNullOrWhiteSpace(strSuccessExport))
                            strSuccessExport += ", Products Stock";
                        else
                            strSuccessExport = "Products Stock";
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(strErrorExport))
                            strErrorExport += ", Products Stock";
                        else
                            strErrorExport = "Products Stock";
                    }
                }
                // Reports 100 after all steps so the bar fills before the summary appears;
                // RunWorkerCompleted later sets it back to 0.
                percentTasksCompleted = 100;
                ((System.ComponentModel.BackgroundWorker)sender).ReportProgress(percentTasksCompleted);
                // The longer pause keeps the full bar on screen briefly before it is hidden and
                // the message box appears.
                System.Threading.Thread.Sleep(500);
                // The summary runs on the UI thread because it hides the bar, shows a message box
                // and changes checkboxes.
                this.Invoke(new Action(() =>
                {
                    progressBar1.Visible = false;
                    // With at least one success an information box shows the success list and,
                    // after a blank line, any errors. With no success the error box shows only the
                    // error list. Each selected export adds to one of the two lists, so after a
                    // click with any selection at least one list has text.
                    if (!string.IsNullOrWhiteSpace(strSuccessExport))
                        MessageBox.Show((!string.IsNullOrWhiteSpace(strSuccessExport) ? $"Successfully exported: {strSuccessExport}{Environment.NewLine}{Environment.NewLine}" : "") + (!string.IsNullOrWhiteSpace(strErrorExport) ? $"Error in export: {strErrorExport}" : ""), ApplicationVariables.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    else
                        MessageBox.Show(!string.IsNullOrWhiteSpace(strErrorExport) ? $"Error in export: {strErrorExport}" : "", ApplicationVariables.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Clears every checkbox on the form, Select all and with variants included, so
                    // the next run starts from an empty selection.
                    UncheckAll(this);
                }));
            }
            catch (Exception ex)
            {
                // This path shows a generic error and skips the summary and the unchecking;
                // RunWorkerCompleted still runs after it.
                AppLog.Error("Form1", "ExportData", ex.ToString());
                this.Invoke(new Action(() =>
                {
                    MessageBox.Show("Error occurred while exporting data.", ApplicationVariables.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, here the UI thread, so the
        /// bar can be set directly; the values passed are the percentages 10 to 100 set in DoWork.
        /// </summary>
        private void Worker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            progressBar1.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// The bar is reset and Export enabled again after every run, whether DoWork finished
        /// normally or through its catch block.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            progressBar1.Value = 0;
            // RunWorkerCompleted is raised on the UI thread, so the button can be re-enabled here
            // directly.
            btnExport.Enabled = true;
        }

        /// <summary>
        /// Called at the start of every Export click, before the flags are read again from the
        /// checkboxes.
        /// </summary>
        private void ClearDatatables()
        {
            // DataTable.Clear removes rows but keeps the columns from an earlier Fill; the next
            // Fill matches result columns to them by name and adds any new ones at the end, so the
            // fifteen plain product columns keep indexes 0 to 14 and the seven variant columns
            // land at 15 to 21 in either order of runs.
            dtCustomers.Clear();
            dtGiftCards.Clear();
            dtCreditNotes.Clear();
            dtProducts.Clear();
            dtProductStock.Clear();
            // The flags are reset here and set again from the checkboxes right after;
            // isExportVariants is not reset here but is likewise overwritten before the worker
            // starts.
            isExportCustomers = false;
            isExportGiftCards = false;
            isExportCreditNotes = false;
            isExportProducts = false;
            isExportProductStock = false;
        }

        /// <summary>
        /// Runs on the UI thread. It prepares the shared state for the worker and starts it;
        /// everything that fetches data or writes files happens in Worker_DoWork.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                // Shown before confirmation; each branch that does not start the worker hides it
                // again.
                progressBar1.Visible = true;
                // Must run before the worker starts, because the fetch methods fill the same
                // DataTable fields the previous run used.
                ClearDatatables();
                // Snapshot of the selection taken now; changes to the checkboxes while the worker
                // runs do not affect this run.
                isExportCustomers = cbCustomers.Checked;
                isExportGiftCards = cbGiftCards.Checked;
                isExportCreditNotes = cbCreditNotes.Checked;
                isExportProducts = cbProducts.Checked;
                isExportProductStock = cbProductStock.Checked;
                // Only affects the products export; with Products unchecked,
                // cbProducts_CheckedChanged has already cleared this box.
                isExportVariants = chkVariants.Checked;
                // The worker starts only when at least one table is selected and the user answers
                // Yes. No and Cancel, like an empty selection, only hide the bar again.
                if (isExportCustomers || isExportGiftCards || isExportCreditNotes || isExportProducts || isExportProductStock)
                {
                    // Yes starts the worker; No and Cancel take the same path.
                    DialogResult dialogResult = MessageBox.Show("Do you want to export selected table(s)?", "Export Table(s) Confirmation", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (dialogResult == DialogResult.Yes)
                    {
                        // A new worker is made on each confirmed click and is not reused; its
                        // handlers are attached before RunWorkerAsync so none of its events are
                        // missed.
                        var worker = new System.ComponentModel.BackgroundWorker();
                        worker.DoWork += Worker_DoWork;
                        worker.ProgressChanged += Worker_ProgressChanged;
                        // ReportProgress raises InvalidOperationException unless
                        // WorkerReportsProgress is true, so this must be set before DoWork reports
                        // its first percentage.
                        worker.WorkerReportsProgress = true;
                        worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
                        // Export stays disabled until the run completes, so a second click cannot
                        // clear the tables and flags that the running worker uses.
                        btnExport.Enabled = false;
                        // Run a background job.
                        worker.RunWorkerAsync();
                    }
                    else
                        progressBar1.Visible = false;
                }
                else
                {
                    progressBar1.Visible = false;
                    MessageBox.Show("Please select at least one table to export.", ApplicationVariables.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);                    
                }
            }
            catch (Exception ex)
            {
                // Catches failures on the UI thread before the worker starts, for example from the
                // confirmation dialog or from starting the worker; the button stays enabled in
                // this path only if the failure came before it was disabled.
                AppLog.Error("Form1", "btnExport_Click", ex.ToString());
                progressBar1.Visible = false;
                MessageBox.Show("Error occurred while exporting data.", ApplicationVariables.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Walks the control tree depth first: any control that is not a CheckBox has its children
        /// visited, and each CheckBox found is cleared. Called with the form, it reaches the
        /// checkboxes inside panel1.
        /// </summary>
        private void UncheckAll(Control ctrl)
        {
            CheckBox chk = ctrl as CheckBox;
            if (chk == null)
            {
                foreach (Control child in ctrl.Controls)
                {
                    UncheckAll(child);
                }
            }
            else
            {
                // Setting Checked raises CheckedChanged, so clearing Products also clears with
                // variants, and clearing Select all calls UncheckAll again, which then finds every
                // box already cleared.
                chk.Checked = false;
            }
        }

        /// <summary>
        /// Same depth-first walk as UncheckAll, but sets each CheckBox found, including with
        /// variants and Select all itself.
        /// </summary>
        private void CheckAll(Control ctrl)
        {
            CheckBox chk = ctrl as CheckBox;
            if (chk == null)
            {
                foreach (Control child in ctrl.Controls)
                {
                    CheckAll(child);
                }
            }
            else
            {
                // Setting a box that is already checked raises no CheckedChanged, so Select all
                // does not call CheckAll again on itself.
                chk.Checked = true;
            }
        }

        /// <summary>
        /// Fills dtCustomers and returns true on success; any database error is logged and turned
        /// into false, which ExportCustomersExcel reports as a failed export.
        /// </summary>
        private bool FetchCustomersData()
        {
            try
            {
                // LEFT JOINs keep customers with no group, whose CustomerGroup comes back as
                // DBNull; a customer in two groups appears in two rows. Location is always an
                // empty string and Country a fixed literal.
                string strQ = @"SELECT k.Navn AS 'Name', k.Adresse AS 'Address', '' AS 'Location', 'Norway' AS 'Country', k.PostNr AS 'Zip', k.TlfNr 'PhoneNumber', k.EPost AS'EmailAddress', k2.Navn AS 'CustomerGroup' FROM dbo.Kunder k
LEFT JOIN dbo.TilhørerGruppe tg ON k.KundeNr = tg.KundeNr
LEFT JOIN dbo.Kundegrupper k2 ON tg.KundeGruppeNr = k2.Nr;";
                // The using block closes the connection also when Open or Fill throws, before the
                // catch below logs the error.
                using (SqlConnection connObj = new SqlConnection(ApplicationVariables.ConnectionString))
                {
                    SqlCommand myCommand = new SqlCommand(strQ, connObj);
                    connObj.Open();
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(myCommand);
                    // Fill appends to the shared table, which is why ClearDatatables must run
                    // before each export.
                    dataAdapter.Fill(dtCustomers);
                    connObj.Close();
                    dataAdapter.Dispose();
                }
                return true;
            }
            catch (Exception ex)
            {
                AppLog.Error("Form1", "FetchCustomerData", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes the customers table to a one-sheet .xls file: a styled header row at row 0, then
        /// one text row per DataTable row. It returns false when the fetch fails or when building
        /// or writing the file throws, and true otherwise.
        /// </summary>
        private bool ExportCustomersExcel()
        {
            try
            {
                // A failed fetch stops here without creating a file, and the caller lists
                // Customers under errors.
                if (!FetchCustomersData())
                    return false;
                // With zero rows the workbook and file are skipped entirely, and the method still
                // returns true below.
                if (dtCustomers != null && dtCustomers.Rows.Count > 0)
                {
                    #region Excel Binding
                    // HSSFWorkbook writes the older binary .xls format, which holds at most 65,536
                    // rows per sheet, header included; a larger table makes CreateRow throw, and
                    // the catch turns that into false.
                    HSSFWorkbook workbook = new HSSFWorkbook();
                    DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                    dsi.Company = "ZENTANORWebApplication";
                    workbook.DocumentSummaryInformation = dsi;
                    SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                    si.Subject = "ZENTANORWebApplication";
                    workbook.SummaryInformation = si;
                    // One bold, white, 12-point font is shared by the cell styles; in .xls files
                    // fonts and styles are workbook-wide records, so they are created once and
                    // reused rather than per cell.
                    IFont headerFont = workbook.CreateFont();
                    headerFont.Boldweight = (short)FontBoldWeight.Bold;
                    headerFont.FontHeightInPoints = 12;
                    headerFont.Color = IndexedColors.White.Index;
                    headerFont.FontName = "Times New Roman";
                    // The header style pairs the white font with a solid plum fill; FillPattern
                    // must be SolidForeground for FillForegroundColor to show.
                    ICellStyle headerCellStyle = workbook.CreateCellStyle();
                    headerCellStyle.SetFont(headerFont);
                    headerCellStyle.FillForegroundColor = IndexedColors.Plum.Index;
                    headerCellStyle.FillPattern = FillPattern.SolidForeground;
                    ICellStyle cellStyle = workbook.CreateCellStyle();
                    cellStyle.SetFont(headerFont);
                    cellStyle.FillForegroundColor = IndexedColors.LightBlue.Index;
                    cellStyle.FillPattern = FillPattern.SolidForeground;
                    ISheet sheet1 = workbook.CreateSheet("Sheet1");
                    int rowInx = 0;
                    // Row 0 holds the headings; the data rows start at 1, so row index and
                    // DataTable index differ by one.
                    IRow sheetRow = sheet1.CreateRow(rowInx);
                    sheetRow.CreateCell(0).SetCellValue("Name");
                    sheetRow.CreateCell(1).SetCellValue("Address");
                    sheetRow.CreateCell(2).SetCellValue("Location");
                    sheetRow.CreateCell(3).SetCellValue("Country");
                    sheetRow.CreateCell(4).SetCellValue("Zip");
                    sheetRow.CreateCell(5).SetCellValue("PhoneNumber");
                    sheetRow.CreateCell(6).SetCellValue("EmailAddress");
                    sheetRow.CreateCell(7).SetCellValue("CustomerGroup");
                    // Styles cells 0 to 7, the eight headings just created; Cells is indexed by
                    // creation order, which here matches the column number.
                    for (var i = 0; i <= 7; i++)
                    {
                        sheetRow.Cells[i].CellStyle = headerCellStyle;
                    }
                    // Widths are in 1/256ths of a character, so 6000 is about 23 characters and
                    // 3600 about 14.
                    sheet1.SetColumnWidth(0, 6000);
                    sheet1.SetColumnWidth(1, 6000);
                    sheet1.SetColumnWidth(2, 6000);
                    sheet1.SetColumnWidth(3, 3600);
                    sheet1.SetColumnWidth(4, 3600);
                    sheet1.SetColumnWidth(5, 6000);
                    sheet1.SetColumnWidth(6, 6000);
                    sheet1.SetColumnWidth(7, 6000);
                    rowInx = 1;
                    // Columns are copied by position 0 to 7, so they follow the SELECT order of
                    // the query, not the column names.
                    for (int i = 0; i < dtCustomers.Rows.Count; i++)
                    {
                        sheetRow = sheet1.CreateRow(rowInx);
                        // Every value goes in as text through ToString: DBNull becomes an empty
                        // string, and numbers and dates become strings in the current culture
                        // rather than numeric cells.
                        sheetRow.CreateCell(0).SetCellValue(dtCustomers.Rows[i][0].ToString());
                        sheetRow.CreateCell(1).SetCellValue(dtCustomers.Rows[i][1].ToString());
                        sheetRow.CreateCell(2).SetCellValue(dtCustomers.Rows[i][2].ToString());
                        sheetRow.CreateCell(3).SetCellValue(dtCustomers.Rows[i][3].ToString());
                        sheetRow.CreateCell(4).SetCellValue(dtCustomers.Rows[i][4].ToString());
                        sheetRow.CreateCell(5).SetCellValue(dtCustomers.Rows[i][5].ToString());
                        sheetRow.CreateCell(6).SetCellValue(dtCustomers.Rows[i][6].ToString());
                        sheetRow.CreateCell(7).SetCellValue(dtCustomers.Rows[i][7].ToString());
                        rowInx++;
                    }
                    #endregion
                    // The timestamp goes down to the second, so each run normally makes a new file
                    // in the ExportedFiles folder under the application's base directory.
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportedFiles\\Customers_Data_" + DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + ".xls");
                    // FileMode.CreateNew throws if the file exists, for instance two customer
                    // exports in the same second; the catch then logs it and returns false.
                    using (var fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write))
                    {
                        workbook.Write(fs);
                    }
                }
                // Reached both after writing a file and when the table was empty, so true does not
                // always mean a file exists.
                return true;
            }
            catch (Exception ex)
            {
                AppLog.Error("Form1", "ExportCustomersExcel", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Fills dtGiftCards with one row per card number, logging and returning false on any
        /// database error.
        /// </summary>
        private bool FetchGiftCardsData()
        {
            try
            {
                // Only detail rows with Type 101 and a non-null number count. Rows are grouped by
                // number: the earliest linked date is the issue date, and the amounts are summed,
                // made positive and rounded to two decimals. Example: amounts -500 and 200 sum to
                // -300, shown as 300.00. Expire Date and Actual Amount are empty string literals.
                string strQ = @"
    SELECT id.Nummer AS 'Giftcard Number', MIN(i.RegDato) AS 'Issue Date', '' AS 'Expire Date', '' AS 'Actual Amount', CAST(ABS(SUM(id.Beløp)) as decimal(12,2)) AS 'Remaining Amount' FROM dbo.InnbetalingDetaljer id
	LEFT JOIN dbo.Innbetalinger i ON id.FakturaNr = i.FakturaNr
  WHERE id.Nummer IS NOT NULL AND 
  id.Type = 101 GROUP BY id.Nummer ORDER BY id.Nummer DESC;";
                using (SqlConnection connObj = new SqlConnection(ApplicationVariables.ConnectionString))
                {
                    SqlCommand myCommand = new SqlCommand(strQ, connObj);
                    connObj.Open();
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(myCommand);
                    // Fill appends to the shared table, which ClearDatatables emptied at the
                    // click.
                    dataAdapter.Fill(dtGiftCards);
                    connObj.Close();
                    dataAdapter.Dispose();
                }
                return true;
            }
            catch (Exception ex)
            {
                AppLog.Error("Form1", "FetchGiftCardsData", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Same workbook layout as the customers export with five columns; returns false on a
        /// failed fetch or any file error, and true with no file when the query gives no rows.
        /// </summary>
        private bool ExportGiftCardsExcel()
        {
            try
            {
                if (!FetchGiftCardsData())
                    return false;
                if (dtGiftCards != null && dtGiftCards.Rows.Count > 0)
                {
                    #region Excel Binding
                    HSSFWorkbook workbook = new HSSFWorkbook();
                    DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                    dsi.Company = "ZENTANORWebApplication";
                    workbook.DocumentSummaryInformation = dsi;
                    SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                    si.Subject = "ZENTANORWebApplication";
                    workbook.SummaryInformation = si;
                    IFont headerFont = workbook.CreateFont();
                    headerFont.Boldweight = (short)FontBoldWeight.Bold;
                    headerFont.FontHeightInPoints = 12;
                    headerFont.Color = IndexedColors.White.Index;
                    headerFont.FontName = "Times New Roman";
                    ICellStyle headerCellStyle = workbook.CreateCellStyle();
                    headerCellStyle.SetFont(headerFont);
                    headerCellStyle.FillForegroundColor = IndexedColors.Plum.Index;
                    headerCellStyle.FillPattern = FillPattern.SolidForeground;
                    ICellStyle cellStyle = workbook.CreateCellStyle();
                    cellStyle.SetFont(headerFont);
                    cellStyle.FillForegroundColor = IndexedColors.LightBlue.Index;
                    cellStyle.FillPattern = FillPattern.SolidForeground;
                    ISheet sheet1 = workbook.CreateSheet("Sheet1");
                    int rowInx = 0;
                    IRow sheetRow = sheet1.CreateRow(rowInx);
                    // Headings are written to cells 0 to 4 and data is copied by position, so
                    // these texts need not match the query's aliases.
                    sheetRow.CreateCell(0).SetCellValue("Giftcard Number");
                    sheetRow.CreateCell(1).SetCellValue("Issue Date");
                    sheetRow.CreateCell(2).SetCellValue("Expire Date");
                    sheetRow.CreateCell(3).SetCellValue("Actual Amount");
                    sheetRow.CreateCell(4).SetCellValue("Remaining Amount");
                    for (var i = 0; i <= 4; i++)
                    {
                        sheetRow.Cells[i].CellStyle = headerCellStyle;
                    }
                    sheet1.SetColumnWidth(0, 6000);
                    sheet1.SetColumnWidth(1, 6000);
                    sheet1.SetColumnWidth(2, 6000);
                    sheet1.SetColumnWidth(3, 6000);
                    sheet1.SetColumnWidth(4, 6000);
                    rowInx = 1;
                    // Row i of the DataTable goes to sheet row i + 1, below the heading row.
                    for (int i = 0; i < dtGiftCards.Rows.Count; i++)
                    {
                        sheetRow = sheet1.CreateRow(rowInx);
                        sheetRow.CreateCell(0).SetCellValue(dtGiftCards.Rows[i][0].ToString());
                        sheetRow.CreateCell(1).SetCellValue(dtGiftCards.Rows[i][1].ToString());
                        sheetRow.CreateCell(2).SetCellValue(dtGiftCards.Rows[i][2].ToString());
                        sheetRow.CreateCell(3).SetCellValue(dtGiftCards.Rows[i][3].ToString());
                        sheetRow.CreateCell(4).SetCellValue(dtGiftCards.Rows[i][4].ToString());
                        rowInx++;
                    }
                    #endregion
                    // File names use the same second-level timestamp as the other workbooks, so a
                    // gift card and a customer file from one run differ only in their prefix.
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportedFiles\\GiftCards_Data_" + DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + ".xls");
                    using (var fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write))
                    {
                        workbook.Write(fs);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                AppLog.Error("Form1", "ExportGiftCardsExcel", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Same query shape as the gift cards fetch but for detail rows of Type 102; results go to
        /// dtCreditNotes.
        /// </summary>
        private bool FetchCreditNotesData()
        {
            try
            {
                // Grouped by number in descending order; Remaining Amount is ABS of the summed
                // amounts cast to decimal(12,2), so a net credit and a net debit of the same size
                // look alike.
                string strQ = @"      SELECT id.Nummer AS 'Creditnote Number',  MIN(i.RegDato) AS 'Issue Date', '' AS 'Expire Date', '' AS 'Actual Amount', CAST(ABS(SUM(id.Beløp)) as decimal(12,2)) AS 'Remaining Amount' FROM dbo.InnbetalingDetaljer id
	LEFT JOIN dbo.Innbetalinger i ON id.FakturaNr = i.FakturaNr
  WHERE id.Nummer IS NOT NULL AND 
  id.Type = 102 GROUP BY id.Nummer ORDER BY id.Nummer DESC;";
                using (SqlConnection connObj = new SqlConnection(ApplicationVariables.ConnectionString))
                {
                    SqlCommand myCommand = new SqlCommand(strQ, connObj);
                    connObj.Open();
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(myCommand);
                    dataAdapter.Fill(dtCreditNotes);
                    connObj.Close();
                    dataAdapter.Dispose();
                }
                return true;
            }
            catch (Exception ex)
            {
                AppLog.Error("Form1", "FetchCreditNotesData", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes dtCreditNotes to an .xls file with the same five-column layout and success rules
        /// as the gift cards export.
        /// </summary>
        private bool ExportCreditNotesExcel()
        {
            try
            {
                if (!FetchCreditNotesData())
                    return false;
                if (dtCreditNotes != null && dtCreditNotes.Rows.Count > 0)
                {
                    #region Excel Binding
                    HSSFWorkbook workbook = new HSSFWorkbook();
                    DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                    dsi.Company = "ZENTANORWebApplication";
                    workbook.DocumentSummaryInformation = dsi;
                    SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                    si.Subject = "ZENTANORWebApplication";
                    workbook.SummaryInformation = si;
                    IFont headerFont = workbook.CreateFont();
                    headerFont.Boldweight = (short)FontBoldWeight.Bold;
                    headerFont.FontHeightInPoints = 12;
                    headerFont.Color = IndexedColors.White.Index;
                    headerFont.FontName = "Times New Roman";
                    ICellStyle headerCellStyle = workbook.CreateCellStyle();
                    headerCellStyle.SetFont(headerFont);
                    headerCellStyle.FillForegroundColor = IndexedColors.Plum.Index;
                    headerCellStyle.FillPattern = FillPattern.SolidForeground;
                    ICellStyle cellStyle = workbook.CreateCellStyle();
                    cellStyle.SetFont(headerFont);
                    cellStyle.FillForegroundColor = IndexedColors.LightBlue.Index;
                    cellStyle.FillPattern = FillPattern.SolidForeground;
                    ISheet sheet1 = workbook.CreateSheet("Sheet1");
                    int rowInx = 0;
                    IRow sheetRow = sheet1.CreateRow(rowInx);
                    // The heading spelling differs from the query alias, which is harmless because
                    // values are copied by column position.
                    sheetRow.CreateCell(0).SetCellValue("CreditNote Number");
                    sheetRow.CreateCell(1).SetCellValue("Issue Date");
                    sheetRow.CreateCell(2).SetCellValue("Expire Date");
                    sheetRow.CreateCell(3).SetCellValue("Actual Amount");
                    sheetRow.CreateCell(4).SetCellValue("Remaining Amount");
                    for (var i = 0; i <= 4; i++)
                    {
                        sheetRow.Cells[i].CellStyle = headerCellStyle;
                    }
                    sheet1.SetColumnWidth(0, 6000);
                    sheet1.SetColumnWidth(1, 6000);
                    sheet1.SetColumnWidth(2, 6000);
                    sheet1.SetColumnWidth(3, 6000);
                    sheet1.SetColumnWidth(4, 6000);
                    rowInx = 1;
                    for (int i = 0; i < dtCreditNotes.Rows.Count; i++)
                    {
                        sheetRow = sheet1.CreateRow(rowInx);
                        sheetRow.CreateCell(0).SetCellValue(dtCreditNotes.Rows[i][0].ToString());
                        sheetRow.CreateCell(1).SetCellValue(dtCreditNotes.Rows[i][1].ToString());
                        sheetRow.CreateCell(2).SetCellValue(dtCreditNotes.Rows[i][2].ToString());
                        sheetRow.CreateCell(3).SetCellValue(dtCreditNotes.Rows[i][3].ToString());
                        sheetRow.CreateCell(4).SetCellValue(dtCreditNotes.Rows[i][4].ToString());
                        rowInx++;
                    }
                    #endregion
                    // Like the other workbooks, CreateNew makes a same-second name clash throw,
                    // which the catch turns into false.
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportedFiles\\CreditNotes_Data_" + DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + ".xls");
                    using (var fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write))
                    {
                        workbook.Write(fs);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                AppLog.Error("Form1", "ExportCreditNotesExcel", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Builds one of two product queries depending on isExportVariants and fills dtProducts.
        /// The plain query gives fifteen columns; the variant query adds seven more at the end, and
        /// ExportProductsExcel relies on that order.
        /// </summary>
        private bool FetchProductsData()
        {
            try
            {
                string strQ = string.Empty;
                string strFunction = string.Empty;
                string strSP = string.Empty;
                string strVarCount = string.Empty;
                // Run before the main query on the same connection; its result is stored in
                // totalProductsCount.
                strVarCount = @"
SELECT COUNT(1) FROM varer;
";
                if (isExportVariants)
                {
                    // Table-valued function that splits a string on one separator character.
                    // Example: "x,y" gives pos 2, name "x" and remainder "y"; no separator is
                    // left, so "y" is inserted last, returning rows "x" and "y". A string without
                    // the separator returns itself as a single row. CREATE FUNCTION must be the
                    // only statement in its batch, so it is sent as its own command.
                    strFunction = @"
CREATE FUNCTION [dbo].[splitstring] (@stringToSplit VARCHAR(MAX), @seprator CHAR(1) )
RETURNS
 @returnList TABLE ([Name] [nvarchar] (500))
AS
BEGIN

 DECLARE @name NVARCHAR(255)
 DECLARE @pos INT

 WHILE CHARINDEX(@seprator, @stringToSplit) > 0
 BEGIN
  SELECT @pos  = CHARINDEX(@seprator, @stringToSplit)  
  SELECT @name = SUBSTRING(@stringToSplit, 1, @pos-1)

  INSERT INTO @returnList 
  SELECT @name

  SELECT @stringToSplit = SUBSTRING(@stringToSplit, @pos+1, LEN(@stringToSplit)-@pos)
 END

 INSERT INTO @returnList
 SELECT @stringToSplit

 RETURN
END
";
                    // For each product with a vvVareID, every '-' in VareID becomes a break, and
                    // each piece gets '#VareID#vvVareID' appended. Example: VareID "A-B", vvVareID
                    // "P" gives "A#A-B#P,B#A-B#P", split into two rows. ParseName on the reversed
                    // text with '#' as '.' yields "A", "A-B" and "P"; INSERT...SELECT fills
                    // @T_variable by position, so these land in vValue, ProductCodeValue and
                    // ParentProductCodeValue. Pieces are then matched to variant type names and
                    // numbered per product by template number; OUTER APPLY takes numbers 1 to 3
                    // only, so a product gets at most three name/value pairs.
                    strQ = @"
DECLARE @SplitedTable TABLE (vName VARCHAR(MAX))
DECLARE @T_variable TABLE(vValue VARCHAR(200), ProductCodeValue VARCHAR(200), ParentProductCodeValue VARCHAR(200))
Declare @retVariantDetails TABLE(VariantName varchar(200) NULL, VariantValue varchar(200) NULL, ProductCodeValue varchar(200), ParentProductCodeValue varchar(200), RowNumber int NULL)

DECLARE @vareIDs VARCHAR(MAX) = NULL
SELECT @vareIDs = COALESCE(@vareIDs + ',', '') + (REPLACE(RTRIM(LTRIM(VareID)), '-', '#' + VareID +  '#' + vvVareID + ',') + '#' + VareID +  '#' + vvVareID) FROM dbo.Varer WHERE vvVareID IS NOT NULL

INSERT INTO @SplitedTable
SELECT Name AS vName FROM [dbo].[splitstring](@vareIDs, ',')

INSERT INTO @T_variable
SELECT Reverse(ParseName(REPLACE(Reverse(RTRIM(LTRIM(vName))), '#', '.'), 1)) As [ProductCodeValue], 
  Reverse(ParseName(REPLACE(Reverse(RTRIM(LTRIM(vName))), '#', '.'), 2)) As [vValue],
  Reverse(ParseName(REPLACE(Reverse(RTRIM(LTRIM(vName))), '#', '.'), 3)) As [ParentProductCodeValue]
FROM  (Select vName from @SplitedTable) As [TTT] 

INSERT @retVariantDetails
SELECT * FROM (
	SELECT vh.Navn AS 'VariantName', 
	vt.Navn AS 'VariantValue',
	tv.ProductCodeValue AS 'ProductCodeValue',
	vvt.VareID AS 'ParentProductCodeValue', 
	ROW_NUMBER() OVER (PARTITION BY tv.ProductCodeValue ORDER BY vvt.vvMalNr) AS rownumber
	FROM @T_variable tv
	LEFT JOIN dbo.vvType vt ON tv.vValue = vt.Navn
	LEFT JOIN dbo.vvMal vm ON vt.vvHovedtypeNr = vm.vvHovedtypeNr
	LEFT JOIN dbo.vvVareType vvt ON vm.vvMalNr = vvt.vvMalNr
	LEFT JOIN dbo.vvHovedtype vh ON vt.vvHovedtypeNr = vh.vvHovedtypeNr
	WHERE vvt.VareID = tv.ParentProductCodeValue
	GROUP BY vh.Navn, vt.Navn, tv.ProductCodeValue, vvt.VareID, vvt.vvMalNr
) AS foo 

SELECT DISTINCT v.VareID AS 'varenummer', v.Beskrivelse AS 'navn',
(SELECT MAX(vv.VirtVareID) FROM dbo.VirtVarer vv WHERE vv.VareID = v.VareID AND vv.VareID != vv.VirtVareID) AS 'strekkode',
 v3.Navn AS 'underkategori',  v2.Navn AS 'hovedkategori',
v.Tekst AS 'beskrivelse', m.Navn AS 'produsent', 
STUFF((SELECT DISTINCT '|' + l.Navn FROM dbo.Vareleverandører v4 
JOIN dbo.Leverandører l ON v4.LevNr = l.LevNr
WHERE v4.Varekode = v.VareID FOR XML PATH('')),1,1,'' )  AS 'leverandør' ,
 (CASE WHEN v.MVAKode = 0 THEN  CAST((SELECT bi.MVA FROM dbo.BedriftsInformasjon bi)*100 - 100 AS int)
      WHEN v.MVAKode = 1 THEN  0
      WHEN v.MVAKode = 2 THEN  CAST((SELECT bi.MVALav FROM dbo.BedriftsInformasjon bi)*100 - 100 AS int)
	  WHEN v.MVAKode = 3 THEN  CAST((SELECT bi.MVAEkstra FROM dbo.BedriftsInformasjon bi)*100 - 100 AS int)
 END)  as 'mvasats',
CAST(ROUND(v.KostPris,2) as decimal(12,2)) AS  'kostpris', CAST(ROUND(v.VeilPris,2)as decimal(12,2)) AS 'priseksmva', v.LagerStyrt AS 'lagerstyring',
v.Vekt AS 'vekt-egen', v.Kjønn AS 'kjønn', ~v.Utgått  AS 'status',
v.vvVareID AS 'variant-hoved', 
u1.VariantName AS 'variant-1-navn', 
u1.VariantValue AS 'variant-1-beskrivelse', 
u2.VariantName AS 'variant-2-navn', 
u2.VariantValue AS 'variant-2-beskrivelse',
u3.VariantName AS 'variant-3-navn', 
u3.VariantValue AS 'variant-3-beskrivelse'
FROM dbo.Varer v
JOIN dbo.Varekategorier v2 ON v.VareKategoriNr = v2.VareKategoriNr
LEFT JOIN dbo.Merker m ON v.MerkeID = m.ID
JOIN  dbo.Varegrupper v3 ON v.VareGruppeNr = v3.VareGruppeNr AND v.VareKategoriNr = v3.VareKategoriNr
OUTER APPLY (SELECT * FROM @retVariantDetails WHERE ProductCodeValue = v.VareID AND ParentProductCodeValue = v.vvVareID AND RowNumber = 1) AS u1
OUTER APPLY (SELECT * FROM @retVariantDetails WHERE ProductCodeValue = v.VareID AND ParentProductCodeValue = v.vvVareID AND RowNumber = 2) AS u2
OUTER APPLY (SELECT * FROM @retVariantDetails WHERE ProductCodeValue = v.VareID AND ParentProductCodeValue = v.vvVareID AND RowNumber = 3) AS u3
";
                    // Drops the split function only when it exists, so running it before creation
                    // and again after the query both work, whatever a previous run left behind.
                    strSP = @"
--Function with Parameter
IF EXISTS (
    SELECT * FROM sysobjects WHERE id = object_id(N'splitstring') 
    AND xtype IN (N'FN', N'IF', N'TF')
)
    DROP FUNCTION splitstring
";
                }
                else
                {
                    // Shared column logic of both queries: strekkode is the largest VirtVareID
                    // differing from the product's own id; STUFF with FOR XML PATH joins distinct
                    // names with '|' and drops the first one, so X and Y give "X|Y". mvasats turns
                    // a factor into a percent, 1.25 giving 25; code 1 gives 0 and other codes
                    // NULL. status is the bitwise inverse of the bit column. The inner JOINs leave
                    // out products lacking a matching category or group.
                    strQ = @"SELECT DISTINCT v.VareID AS 'varenummer', v.Beskrivelse AS 'navn', 
(SELECT MAX(vv.VirtVareID) FROM dbo.VirtVarer vv WHERE vv.VareID = v.VareID AND vv.VareID != vv.VirtVareID) AS 'strekkode',
 v3.Navn AS 'underkategori',  v2.Navn AS 'hovedkategori',
v.Tekst AS 'beskrivelse', m.Navn AS 'produsent', 
STUFF((SELECT DISTINCT '|' + l.Navn FROM dbo.Vareleverandører v4 
JOIN dbo.Leverandører l ON v4.LevNr = l.LevNr
WHERE v4.Varekode = v.VareID FOR XML PATH('')),1,1,'' )  AS 'leverandør' ,
 (CASE WHEN v.MVAKode = 0 THEN  CAST((SELECT bi.MVA FROM dbo.BedriftsInformasjon bi)*100 - 100 AS int)
      WHEN v.MVAKode = 1 THEN  0
      WHEN v.MVAKode = 2 THEN  CAST((SELECT bi.MVALav FROM dbo.BedriftsInformasjon bi)*100 - 100 AS int)
	  WHEN v.MVAKode = 3 THEN  CAST((SELECT bi.MVAEkstra FROM dbo.BedriftsInformasjon bi)*100 - 100 AS int)
 END)  as 'mvasats',
CAST(ROUND(v.KostPris,2) as decimal(12,2)) AS  'kostpris', CAST(ROUND(v.VeilPris,2)as decimal(12,2)) AS 'priseksmva', v.LagerStyrt AS 'lagerstyring',
v.Vekt AS 'vekt-egen', v.Kjønn AS 'kjønn', ~v.Utgått AS 'status'
FROM dbo.Varer v --Products
JOIN dbo.Varekategorier v2 ON v.VareKategoriNr = v2.VareKategoriNr --Categories
LEFT JOIN dbo.Merker m ON v.MerkeID = m.ID --Brands
JOIN  dbo.Varegrupper v3 ON v.VareGruppeNr = v3.VareGruppeNr AND v.VareKategoriNr = v3.VareKategoriNr;";
                }
                // Variant path order on one connection: count, drop any leftover function, create
                // it, run the query that calls it, drop it again. The query cannot run before the
                // create, and the create would fail if the function still existed.
                if (isExportVariants)
                {
                    using (SqlConnection connObjSP = new SqlConnection(ApplicationVariables.ConnectionString))
                    {
                        SqlCommand connObjSPCmd = new SqlCommand(strVarCount, connObjSP);
                        connObjSP.Open();
                        // COUNT returns int in SQL Server, so the boxed scalar unboxes directly to
                        // int.
                        totalProductsCount = (int)connObjSPCmd.ExecuteScalar();
                        // One command object is reused; only CommandText changes between the
                        // batches sent on this open connection.
                        connObjSPCmd.CommandText = strSP;
                        connObjSPCmd.ExecuteNonQuery();
                        // The function must exist in the database when the query batch is
                        // compiled, so this runs before the query is set as the command text.
                        connObjSPCmd.CommandText = strFunction;
                        connObjSPCmd.ExecuteNonQuery();
                        connObjSPCmd.CommandText = strQ;
                        // The adapter runs the command with its current text, the variant query,
                        // so CommandText must be set before Fill.
                        var dataAdapter = new SqlDataAdapter(connObjSPCmd);
                        dataAdapter.Fill(dtProducts);
                        // If Fill throws, this drop is skipped and the function stays in the
                        // database; the drop at the start of the next variant run removes it
                        // before recreating it.
                        connObjSPCmd.CommandText = strSP;
                        connObjSPCmd.ExecuteNonQuery();
                        connObjSP.Close();
                        dataAdapter.Dispose();
                    }
                }
                else
                {
                    // The plain path needs no helper function: count, then the fifteen-column
                    // query, on one connection.
                    using (SqlConnection connObj = new SqlConnection(ApplicationVariables.ConnectionString))
                    {
                        SqlCommand myCommand = new SqlCommand(strVarCount, connObj);
                        connObj.Open();
                        totalProductsCount = (int)myCommand.ExecuteScalar();
                        myCommand.CommandText = strQ;
                        var dataAdapter = new SqlDataAdapter(myCommand);
                        dataAdapter.Fill(dtProducts);
                        connObj.Close();
                        dataAdapter.Dispose();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                AppLog.Error("Form1", "FetchProductsData", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes dtProducts to an .xls workbook with fifteen columns, or twenty-two when variants
        /// are exported. Failure and empty-table rules match the other workbook exports.
        /// </summary>
        private bool ExportProductsExcel()
        {
            try
            {
                if (!FetchProductsData())
                    return false;
                // An empty product result skips the file, and the method still returns true.
                if (dtProducts != null && dtProducts.Rows.Count > 0)
                {
                    #region Excel Binding
                    HSSFWorkbook workbook = new HSSFWorkbook();
                    DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                    dsi.Company = "ZENTANORWebApplication";
                    workbook.DocumentSummaryInformation = dsi;
                    SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                    si.Subject = "ZENTANORWebApplication";
                    workbook.SummaryInformation = si;
                    IFont headerFont = workbook.CreateFont();
                    headerFont.Boldweight = (short)FontBoldWeight.Bold;
                    headerFont.FontHeightInPoints = 12;
                    headerFont.Color = IndexedColors.White.Index;
                    headerFont.FontName = "Times New Roman";
                    ICellStyle headerCellStyle = workbook.CreateCellStyle();
                    headerCellStyle.SetFont(headerFont);
                    headerCellStyle.FillForegroundColor = IndexedColors.Plum.Index;
                    headerCellStyle.FillPattern = FillPattern.SolidForeground;
                    ICellStyle cellStyle = workbook.CreateCellStyle();
                    cellStyle.SetFont(headerFont);
                    cellStyle.FillForegroundColor = IndexedColors.LightBlue.Index;
                    cellStyle.FillPattern = FillPattern.SolidForeground;
                    ISheet sheet1 = workbook.CreateSheet("Sheet1");
                    int rowInx = 0;
                    IRow sheetRow = sheet1.CreateRow(rowInx);
                    // Lower-case headings match the column aliases of the product queries, so the
                    // sheet's headings equal the database result names.
                    sheetRow.CreateCell(0).SetCellValue("varenummer");
                    sheetRow.CreateCell(1).SetCellValue("navn");
                    sheetRow.CreateCell(2).SetCellValue("strekkode");
                    sheetRow.CreateCell(3).SetCellValue("underkategori");
                    sheetRow.CreateCell(4).SetCellValue("hovedkategori");
                    sheetRow.CreateCell(5).SetCellValue("beskrivelse");
                    sheetRow.CreateCell(6).SetCellValue("produsent");
                    sheetRow.CreateCell(7).SetCellValue("leverandør");
                    sheetRow.CreateCell(8).SetCellValue("mvasats");
                    sheetRow.CreateCell(9).SetCellValue("kostpris");
                    sheetRow.CreateCell(10).SetCellValue("priseksmva");
                    sheetRow.CreateCell(11).SetCellValue("lagerstyring");
                    sheetRow.CreateCell(12).SetCellValue("vekt-egen");
                    sheetRow.CreateCell(13).SetCellValue("kjønn");
                    sheetRow.CreateCell(14).SetCellValue("status");

                    // isExportVariants was set when Export was clicked, as FetchProductsData read
                    // it, so the header count matches the number of fetched columns.
                    if (isExportVariants)
                    {
                        sheetRow.CreateCell(15).SetCellValue("variant-hoved");
                        sheetRow.CreateCell(16).SetCellValue("variant-1-navn");
                        sheetRow.CreateCell(17).SetCellValue("variant-1-beskrivelse");
                        sheetRow.CreateCell(18).SetCellValue("variant-2-navn");
                        sheetRow.CreateCell(19).SetCellValue("variant-2-beskrivelse");
                        sheetRow.CreateCell(20).SetCellValue("variant-3-navn");
                        sheetRow.CreateCell(21).SetCellValue("variant-3-beskrivelse");
                    }
                    // Last header cell index: 14 styles 15 cells, 21 styles 22; it must match the
                    // number of headings created above, or Cells[i] would run past the end.
                    var index = isExportVariants ? 21 : 14;
                    for (var i = 0; i <= index; i++)
                    {
                        sheetRow.Cells[i].CellStyle = headerCellStyle;
                    }
                    // Columns 0 to 5 get about 23 characters, 6 and 7 about 19, and 8 to 14 about
                    // 12.
                    sheet1.SetColumnWidth(0, 6000);
                    sheet1.SetColumnWidth(1, 6000);
                    sheet1.SetColumnWidth(2, 6000);
                    sheet1.SetColumnWidth(3, 6000);
                    sheet1.SetColumnWidth(4, 6000);
                    sheet1.SetColumnWidth(5, 6000);

                    sheet1.SetColumnWidth(6, 4800);
                    sheet1.SetColumnWidth(7, 4800);
                    sheet1.SetColumnWidth(8, 3000);
                    sheet1.SetColumnWidth(9, 3000);
                    sheet1.SetColumnWidth(10, 3000);
                    sheet1.SetColumnWidth(11, 3000);
                    sheet1.SetColumnWidth(12, 3000);
                    sheet1.SetColumnWidth(13, 3000);
                    sheet1.SetColumnWidth(14, 3000);
                    if (isExportVariants)
                    {
                        sheet1.SetColumnWidth(15, 3600);
                        sheet1.SetColumnWidth(16, 3600);
                        sheet1.SetColumnWidth(17, 4800);
                        sheet1.SetColumnWidth(18, 3600);
                        sheet1.SetColumnWidth(19, 4800);
                        sheet1.SetColumnWidth(20, 3600);
                        sheet1.SetColumnWidth(21, 4800);
                    }
                    rowInx = 1;
                    // Values are copied by position, so cells 15 to 21 take the seven variant
                    // columns that the variant query places after status.
                    for (int i = 0; i < dtProducts.Rows.Count; i++)
                    {
                        sheetRow = sheet1.CreateRow(rowInx);
                        sheetRow.CreateCell(0).SetCellValue(dtProducts.Rows[i][0].ToString());
                        sheetRow.CreateCell(1).SetCellValue(dtProducts.Rows[i][1].ToString());
                        sheetRow.CreateCell(2).SetCellValue(dtProducts.Rows[i][2].ToString());
                        sheetRow.CreateCell(3).SetCellValue(dtProducts.Rows[i][3].ToString());
                        sheetRow.CreateCell(4).SetCellValue(dtProducts.Rows[i][4].ToString());
                        sheetRow.CreateCell(5).SetCellValue(dtProducts.Rows[i][5].ToString());
                        sheetRow.CreateCell(6).SetCellValue(dtProducts.Rows[i][6].ToString());
                        sheetRow.CreateCell(7).SetCellValue(dtProducts.Rows[i][7].ToString());
                        sheetRow.CreateCell(8).SetCellValue(dtProducts.Rows[i][8].ToString());
                        sheetRow.CreateCell(9).SetCellValue(dtProducts.Rows[i][9].ToString());
                        sheetRow.CreateCell(10).SetCellValue(dtProducts.Rows[i][10].ToString());
                        sheetRow.CreateCell(11).SetCellValue(dtProducts.Rows[i][11].ToString());
                        sheetRow.CreateCell(12).SetCellValue(dtProducts.Rows[i][12].ToString());
                        sheetRow.CreateCell(13).SetCellValue(dtProducts.Rows[i][13].ToString());
                        sheetRow.CreateCell(14).SetCellValue(dtProducts.Rows[i][14].ToString());
                        if (isExportVariants)
                        {
                            sheetRow.CreateCell(15).SetCellValue(dtProducts.Rows[i][15].ToString());
                            sheetRow.CreateCell(16).SetCellValue(dtProducts.Rows[i][16].ToString());
                            sheetRow.CreateCell(17).SetCellValue(dtProducts.Rows[i][17].ToString());
                            sheetRow.CreateCell(18).SetCellValue(dtProducts.Rows[i][18].ToString());
                            sheetRow.CreateCell(19).SetCellValue(dtProducts.Rows[i][19].ToString());
                            sheetRow.CreateCell(20).SetCellValue(dtProducts.Rows[i][20].ToString());
                            sheetRow.CreateCell(21).SetCellValue(dtProducts.Rows[i][21].ToString());
                        }
                        rowInx++;
                    }
                    #endregion
                    // Same second-level timestamp naming as the other workbooks, with a Products
                    // prefix.
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportedFiles\\Products_Data_" + DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + ".xls");
                    using (var fs = new FileStream(path, FileMode.CreateNew, FileAccess.Write))
                    {
                        workbook.Write(fs);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                AppLog.Error("Form1", "ExportProductsExcel", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Fills dtProductStock with two columns, product code and quantity, from one query,
        /// logging and returning false on error.
        /// </summary>
        private bool FetchProductStockData()
        {
            try
            {
                string strQ = @"SELECT ls.Varekode, ls.AntPåLager FROM dbo.LagerStatus ls;";
                using (SqlConnection connObj = new SqlConnection(ApplicationVariables.ConnectionString))
                {
                    SqlCommand myCommand = new SqlCommand(strQ, connObj);
                    connObj.Open();
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(myCommand);
                    dataAdapter.Fill(dtProductStock);
                    connObj.Close();
                    dataAdapter.Dispose();
                }
                return true;
            }
            catch (Exception ex)
            {
                AppLog.Error("Form1", "FetchProductStockData", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes stock as plain comma-separated text; returns false when the fetch fails or
        /// writing throws, and true otherwise, also when no rows came back and no file was written.
        /// </summary>
        private bool ExportProductStock()
        {
            try
            {
                if (!FetchProductStockData())
                    return false;
                if (dtProductStock != null && dtProductStock.Rows.Count > 0)
                {
                    // The name holds only the day, so every stock export on one day targets the
                    // same file.
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportedFiles\\ProductStock_Data_" + DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".csv");
                    // Each row becomes its values joined by commas in column order, with no header
                    // row and no quoting; DBNull joins as an empty field.
                    var lines = dtProductStock.AsEnumerable().Select(row => string.Join(",", row.ItemArray)); // create delimited rows
                    // WriteAllLines creates the file or overwrites an existing one, so a later
                    // export on the same day replaces the earlier file.
                    File.WriteAllLines(path, lines);

                }
                return true;
            }
            catch (Exception ex)
            {
                AppLog.Error("Form1", "ExportProductStock", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Checking Select all checks every box on the form; unchecking it clears every box,
        /// including any picked by hand before.
        /// </summary>
        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            if (chkSelectAll.Checked)
            {                
                // Also checks with variants, so Select all exports products with variant columns.
                CheckAll(this);
            }
            else
            {                
                // Clearing Products here also clears with variants through
                // cbProducts_CheckedChanged.
                UncheckAll(this);
            }
        }

        /// <summary>
        /// Creates the export folder and the AppLog folder under the application's base directory;
        /// both calls succeed when the folders already exist.
        /// </summary>
        private void CreateExportFolder()
        {
            // Same base path that the export methods combine with ExportedFiles, so files land
            // where Open Export Folder looks.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportedFiles");
            // Try to create the directory.
            Directory.CreateDirectory(path);

            // Created beside the export folder; presumably read by AppLog, whose code is not
            // shown, so nothing here writes to it.
            string strAppLogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppLog");
            // Try to create the directory.
            Directory.CreateDirectory(strAppLogPath);
        }

        /// <summary>
        /// Opens the export folder through the shell, creating it first so the call has a folder to
        /// open even if it was deleted.
        /// </summary>
        private void btnOpenExport_Click(object sender, EventArgs e)
        {
            // Must match the folder name used in the export paths and in CreateExportFolder.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportedFiles");
            // Try to create the directory.
            Directory.CreateDirectory(path);
            // Passing a folder path to Process.Start opens it in the system file browser when
            // shell execution is used.
            Process.Start(path);
        }

        /// <summary>
        /// Keeps with variants unchecked whenever Products is unchecked; checking Products leaves
        /// with variants unchanged.
        /// </summary>
        private void cbProducts_CheckedChanged(object sender, EventArgs e)
        {
            // Setting Checked to false on an already unchecked box raises no event, so this is
            // harmless when with variants was not set.
            if (!cbProducts.Checked)
                chkVariants.Checked = false;
        }

        /// <summary>
        /// Closes the form and then ends the application's message loop, so the process exits even
        /// if other forms are open.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
            Application.Exit();
        }
    }
}

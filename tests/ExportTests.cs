/*
 * Drives Form1's checkbox wiring and its export methods end to end against the database named by
 * ApplicationVariables.ConnectionString. Each test gets a fresh, shown Form1 and empty
 * ExportedFiles and AppLog folders, seeds tables over SqlClient, calls a private export method by
 * reflection, then reads the .xls sheet, .csv file or log text back. Parallel runs are switched
 * off for the assembly because every test shares those folders, the same tables and the static
 * ApplicationVariables.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ExportUtility.Tests
{
    /// <summary>
    /// Each test shows Form1 (so Load runs ApplicationVariables.Init and CreateExportFolder),
    /// seeds the stand-in's database through SqlClient, ticks boxes and calls the export method
    /// that the BackgroundWorker calls, then reads the written file back.
    /// </summary>
    public class ExportTests : IDisposable
    {
        private static readonly string ExportFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExportedFiles");
        private static readonly string LogFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppLog");
        private readonly Form1 form = new Form1();

        public ExportTests()
        {
            // Show must come before the cleanup: Load creates both folders, and Directory.GetFiles
            // throws on a missing one. Emptying them lets the file-count and log assertions see
            // only this test's output.
            form.Show();
            foreach (var file in Directory.GetFiles(ExportFolder).Concat(Directory.GetFiles(LogFolder)))
                File.Delete(file);
        }

        public void Dispose()
        {
            form.Dispose();
            // Re-reads App.config so a test that overwrote ConnectionString through reflection
            // leaves the configured value for the next test.
            ApplicationVariables.Init();
        }

        /// <summary>
        /// Calls a parameterless private instance method by name and unboxes its bool result. A
        /// misspelt name gives a null MethodInfo and a NullReferenceException, not an assertion
        /// failure.
        /// </summary>
        private bool Export(string method) =>
            (bool)typeof(Form1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);

        /// <summary>
        /// Returns the form's own private CheckBox field, so setting Checked raises CheckedChanged
        /// and runs the same handlers a click would.
        /// </summary>
        private CheckBox Box(string name) =>
            (CheckBox)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        private static void Sql(string sql)
        {
            // Each call opens its own connection and sends the whole multi-statement text as one
            // batch.
            using (var connection = new SqlConnection(ApplicationVariables.ConnectionString))
            {
                connection.Open();
                new SqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        private static string[][] ReadSheet(string prefix)
        {
            // Assert.Single fails on zero or on several matching files, so a duplicate export also
            // fails the test.
            var file = Assert.Single(Directory.GetFiles(ExportFolder, prefix + "*.xls"));
            using (var stream = File.OpenRead(file))
            {
                ISheet sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                // LastRowNum is zero-based, hence the +1; every cell is read as text, so the
                // expected arrays compare the strings the exporter wrote.
                return Enumerable.Range(0, sheet.LastRowNum + 1)
                    .Select(r => sheet.GetRow(r).Cells.Select(c => c.StringCellValue).ToArray()).ToArray();
            }
        }

        /// <summary>
        /// Joins every log file's text so a search finds an entry whatever day's file holds it.
        /// </summary>
        private static string LogText() => string.Concat(Directory.GetFiles(LogFolder).Select(File.ReadAllText));

        [Fact]
        public void SelectAllTicksEveryBoxAndUntickingClearsThem()
        {
            // chkSelectAll is in its own list, so the assertions also check that it keeps the
            // state just set.
            var boxes = new[] { "cbCustomers", "cbGiftCards", "cbCreditNotes", "cbProducts", "chkVariants", "cbProductStock", "chkSelectAll" }.Select(Box).ToArray();
            Box("chkSelectAll").Checked = true;
            Assert.All(boxes, b => Assert.True(b.Checked, b.Name));
            Box("chkSelectAll").Checked = false;
            Assert.All(boxes, b => Assert.False(b.Checked, b.Name));
        }

        [Fact]
        public void UntickingProductsClearsWithVariants()
        {
            Box("cbProducts").Checked = true;
            Box("chkVariants").Checked = true;
            Box("cbProducts").Checked = false;
            Assert.False(Box("chkVariants").Checked);
        }

        [Fact]
        public void CustomersGiveOneRowPerGroup()
        {
            Sql(@"DELETE FROM dbo.TilhørerGruppe; DELETE FROM dbo.Kundegrupper; DELETE FROM dbo.Kunder;
INSERT INTO dbo.Kunder (KundeNr, Navn, Adresse, PostNr, TlfNr, EPost) VALUES (1, 'Ola Nordmann', 'Storgata 1', '0150', '22334455', 'ola@example.no'), (2, 'Kari Ødegård', 'Fjellveien 2', '5003', '55667788', 'kari@example.no');
INSERT INTO dbo.Kundegrupper (Nr, Navn) VALUES (1, 'VIP'), (2, 'Ansatte');
INSERT INTO dbo.TilhørerGruppe (KundeNr, KundeGruppeNr) VALUES (1, 1), (1, 2);");

            Assert.True(Export("ExportCustomersExcel"));

            var rows = ReadSheet("Customers_Data_");
            Assert.Equal(new[] { "Name", "Address", "Location", "Country", "Zip", "PhoneNumber", "EmailAddress", "CustomerGroup" }, rows[0]);
            // Sorted by name, then group, because the query fixes no row order. Ola belongs to two
            // groups and gives two rows; Kari has none and gives one row with an empty group, so
            // three rows in all.
            var body = rows.Skip(1).OrderBy(r => r[0]).ThenBy(r => r[7]).ToArray();
            Assert.Equal(new[] { "Kari Ødegård", "Fjellveien 2", "", "Norway", "5003", "55667788", "kari@example.no", "" }, body[0]);
            Assert.Equal(new[] { "Ola Nordmann", "Storgata 1", "", "Norway", "0150", "22334455", "ola@example.no", "Ansatte" }, body[1]);
            Assert.Equal("VIP", body[2][7]);
            Assert.Equal(3, body.Length);
        }

        [Fact]
        public void GiftCardsAndCreditNotesSumTheirOwnType()
        {
            // Expected dates use the current culture's ToString, matching the text the sheet holds
            // on this machine.
            var firstPayment = new DateTime(2024, 1, 5, 10, 30, 0).ToString();
            var secondPayment = new DateTime(2024, 2, 1, 9, 0, 0).ToString();
            // Worked sums: card 5001 of type 101 has 49.50 and -200.00, net -150.50, shown as
            // 150.50; 5002 shows 100.00. The type 102 row appears only among credit notes, and the
            // row with a NULL number adds no line.
            Sql(@"DELETE FROM dbo.InnbetalingDetaljer; DELETE FROM dbo.Innbetalinger;
INSERT INTO dbo.Innbetalinger (FakturaNr, RegDato) VALUES (10, '2024-01-05 10:30:00'), (11, '2024-02-01 09:00:00');
INSERT INTO dbo.InnbetalingDetaljer (FakturaNr, Nummer, Type, Beløp) VALUES
  (11, 5001, 101, 49.50), (10, 5001, 101, -200.00), (11, 5002, 101, -100.00), (11, 7001, 102, -75.25), (10, NULL, 101, -9.00);");

            Assert.True(Export("ExportGiftCardsExcel"));
            Assert.True(Export("ExportCreditNotesExcel"));

            var giftCards = ReadSheet("GiftCards_Data_");
            Assert.Equal(new[] { "Giftcard Number", "Issue Date", "Expire Date", "Actual Amount", "Remaining Amount" }, giftCards[0]);
            Assert.Equal(new[] { "5002", secondPayment, "", "", Math.Abs(-100.00m).ToString() }, giftCards[1]);
            Assert.Equal(new[] { "5001", firstPayment, "", "", Math.Abs(49.50m - 200.00m).ToString() }, giftCards[2]);
            Assert.Equal(3, giftCards.Length);
            var creditNotes = ReadSheet("CreditNotes_Data_");
            Assert.Equal("CreditNote Number", creditNotes[0][0]);
            Assert.Equal(new[] { "7001", secondPayment, "", "", Math.Abs(-75.25m).ToString() }, creditNotes[1]);
            Assert.Equal(2, creditNotes.Length);
        }

        [Fact]
        public void ProductsJoinSuppliersVatAndStatus()
        {
            SeedProducts();
            Box("cbProducts").Checked = true;

            Assert.True(Export("ExportProductsExcel"));

            var rows = ReadSheet("Products_Data_");
            Assert.Equal(15, rows[0].Length);
            Assert.Equal("status", rows[0][14]);
            var jacket = rows.Single(r => r[0] == "J-1");
            // VAT column: MVAKode 0 takes MVA 1.25, so 1.25*100-100 = 25; J-2 with code 2 gets 15
            // from MVALav. Prices show rounded to two places (123.4567 to 123.46, 499.999 to
            // 500.00). Suppliers are joined with '|' in name order. Only the VirtVarer id that
            // differs from VareID is shown. Utgått '0' gives status True.
            Assert.Equal(new[] { "J-1", "Jakke", "7031234567890", "Jakker", "Klær", "Varm jakke", "Bergans", "Fjellutstyr AS|Tekstil AS",
                ((int)(1.25m * 100 - 100)).ToString(), 123.46m.ToString(), 500.00m.ToString(), true.ToString(), 1.250m.ToString(), "Unisex", true.ToString() }, jacket);
            var vest = rows.Single(r => r[0] == "J-2");
            // J-2 has no brand, supplier or second id, so those cells are empty, and Utgått '1'
            // gives status False.
            Assert.Equal(new[] { "", "", "", ((int)(1.15m * 100 - 100)).ToString(), false.ToString() }, new[] { vest[2], vest[6], vest[7], vest[8], vest[14] });
            Assert.Equal(3, rows.Length);
        }

        [Fact]
        public void ProductsWithVariantsFailAndAreLoggedWhereTheServerRejectsTheBatch()
        {
            SeedProducts();
            // btnExport_Click takes "with variants" into this flag for the worker.
            typeof(Form1).GetField("isExportVariants", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, true);

            // The variants batch is refused by the server, so the method returns false, writes no
            // file and logs an entry that names FetchProductsData.
            Assert.False(Export("ExportProductsExcel"));

            Assert.Empty(Directory.GetFiles(ExportFolder));
            Assert.Contains("FetchProductsData", LogText());
        }

        [Fact]
        public void ProductStockWritesOneLinePerRow()
        {
            Sql(@"DELETE FROM dbo.LagerStatus; INSERT INTO dbo.LagerStatus (Varekode, AntPåLager) VALUES ('J-1', 5), ('J-2', 0);");

            Assert.True(Export("ExportProductStock"));

            // The name carries today's date in invariant yyyyMMdd form. Lines are sorted because
            // row order isn't fixed, and the file has no header line.
            var file = Path.Combine(ExportFolder, "ProductStock_Data_" + DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".csv");
            Assert.Equal(new[] { "J-1,5", "J-2,0" }, File.ReadAllLines(file).OrderBy(l => l));
        }

        [Fact]
        public void AnEmptyTableWritesNoFileAndStillSucceeds()
        {
            Sql("DELETE FROM dbo.LagerStatus;");

            // An empty table still counts as success but writes no file.
            Assert.True(Export("ExportProductStock"));

            Assert.Empty(Directory.GetFiles(ExportFolder));
        }

        [Fact]
        public void AnUnreachableDatabaseFailsTheExportAndIsLogged()
        {
            // Port 1 on the loopback address with a two-second timeout makes the connect fail
            // quickly; Dispose's Init call restores the configured string.
            typeof(ApplicationVariables).GetProperty("ConnectionString").SetValue(null, "Data Source=127.0.0.1,1;Connect Timeout=2;User ID=export;Password=export");

            Assert.False(Export("ExportCustomersExcel"));

            Assert.Empty(Directory.GetFiles(ExportFolder));
            Assert.Contains("FetchCustomerData", LogText());
        }

        /// <summary>
        /// Deletes every product-related table before inserting, so each call starts from the same
        /// two products in one category and group; J-2 has no brand and no supplier.
        /// </summary>
        private static void SeedProducts() => Sql(@"DELETE FROM dbo.Varer; DELETE FROM dbo.Varekategorier; DELETE FROM dbo.Varegrupper; DELETE FROM dbo.Merker;
DELETE FROM dbo.VirtVarer; DELETE FROM dbo.Leverandører; DELETE FROM dbo.Vareleverandører; DELETE FROM dbo.BedriftsInformasjon;
INSERT INTO dbo.Varekategorier (VareKategoriNr, Navn) VALUES (1, 'Klær');
INSERT INTO dbo.Varegrupper (VareGruppeNr, VareKategoriNr, Navn) VALUES (1, 1, 'Jakker');
INSERT INTO dbo.Merker (ID, Navn) VALUES (1, 'Bergans');
INSERT INTO dbo.Varer (VareID, Beskrivelse, Tekst, VareKategoriNr, VareGruppeNr, MerkeID, MVAKode, KostPris, VeilPris, LagerStyrt, Vekt, Kjønn, Utgått) VALUES
  ('J-1', 'Jakke', 'Varm jakke', 1, 1, 1, 0, 123.4567, 499.999, '1', 1.250, 'Unisex', '0'),
  ('J-2', 'Vest', '', 1, 1, NULL, 2, 50, 99.5, '0', 0.5, 'Dame', '1');
INSERT INTO dbo.VirtVarer (VirtVareID, VareID) VALUES ('7031234567890', 'J-1'), ('J-1', 'J-1');
INSERT INTO dbo.Leverandører (LevNr, Navn) VALUES (1, 'Tekstil AS'), (2, 'Fjellutstyr AS');
INSERT INTO dbo.Vareleverandører (Varekode, LevNr) VALUES ('J-1', 1), ('J-1', 2);
INSERT INTO dbo.BedriftsInformasjon (MVA, MVALav, MVAEkstra) VALUES (1.25, 1.15, 1.12);");
    }
}

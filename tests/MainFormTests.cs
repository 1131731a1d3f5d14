/*
 * Drives the main form through its controls as a user would. Each test gets a fresh form that is
 * shown and set to the item table. It finds controls by name anywhere in the form tree and clicks
 * buttons. It then checks the grid, the field editors, the status bar, the recorded dialog
 * captions and the database. The item table is expected to start with two rows, ids 1 and 2. The
 * constructor also builds a one-row pict table with a blob column.
 */
using MasterMaintenance.Controls;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MasterMaintenance.Tests
{
    public class MainFormTests : DbTest, IDisposable
    {
        readonly MainForm form = new MainForm();

        public MainFormTests()
        {
            // Dropping first lets the create succeed whatever an earlier run left behind. The
            // table exists before the form is shown, and the blob test later picks it from the
            // table chooser.
            db.Execute("DROP TABLE IF EXISTS pict");
            db.Execute("CREATE TABLE pict (id int(11) PRIMARY KEY, img blob, code varchar(3))");
            db.Execute("INSERT INTO pict VALUES (1, 'abc', 'x')");
            form.Show();
            ComboBox cmbTable = Find<ComboBox>("cmbTable");
            // Every test starts on the item table.
            cmbTable.SelectedIndex = cmbTable.FindStringExact("item");
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so each form is disposed after its own test.
        /// </summary>
        public void Dispose()
        {
            form.Dispose();
        }

        T Find<T>(string name) where T : Control
        {
            // Searches nested containers too and takes the first match. A missing name throws
            // IndexOutOfRangeException, and a control of another type throws InvalidCastException.
            return (T)form.Controls.Find(name, true)[0];
        }

        void Click(string name)
        {
            Find<Button>(name).PerformClick();
        }

        [Fact]
        public void StartFillsTheChooserAndTheGridAndTheFilterNarrowsIt()
        {
            Assert.Equal(2, Find<DataGridView>("grid").Rows.Count);
            Assert.Equal("2件", ((StatusStrip)Find<Control>("statusStrip")).Items["lblCount"].Text);
            Find<TextBox>("txtFilter").Text = "code = 'B2'";
            Click("btnFilter");
            Assert.Equal("B2", Find<DataGridView>("grid").Rows[0].Cells[1].Value);
            Assert.Equal(1, Find<DataGridView>("grid").Rows.Count);
        }

        [Fact]
        public void SelectedRowFillsTheFieldsAndTheButtonsWriteThem()
        {
            DataGridView grid = Find<DataGridView>("grid");
            grid.CurrentCell = grid.Rows[1].Cells[0];
            MasterText[] fields = Find<FlowLayoutPanel>("fieldPanel").Controls.OfType<MasterText>().ToArray();
            // Index 2 is the price field, which this comparison leaves out. The rest are id, code,
            // flag, kind and born of row id 2, in column order.
            Assert.Equal(new object[] { "2", "B2", false, "b", null }, fields.Where((f, i) => i != 2).Select(f => f.GetData()));
            fields[1].Controls[0].Text = "B9";
            Click("btnUpdate");
            // Only the code changed, so the price of 200 survives the update.
            Assert.Equal(1, db.SetFilter("item", "id = 2 and code = 'B9' and price = 200"));
            fields[1].Controls[0].Text = "C3";
            Click("btnInsert");
            Assert.Equal(3, grid.Rows.Count);
            grid.CurrentCell = grid.Rows[0].Cells[0];
            Click("btnDelete");
            // Exactly one dialog is recorded across the update, insert and delete.
            Assert.Equal(new[] { "削除" }, Dialogs.Captions);
            // Row id 1 is gone, and the inserted row took id 3.
            Assert.Equal(new object[] { 2, 3 }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
        }

        [Fact]
        public void EveryFieldReadsItsOwnCellWhenTheTableHasABlob()
        {
            ComboBox cmbTable = Find<ComboBox>("cmbTable");
            cmbTable.SelectedIndex = cmbTable.FindStringExact("pict");
            DataGridView grid = Find<DataGridView>("grid");
            grid.CurrentCell = grid.Rows[0].Cells[0];
            MasterText[] fields = Find<FlowLayoutPanel>("fieldPanel").Controls.OfType<MasterText>().ToArray();
            Assert.Equal(new object[] { "1", new byte[] { 97, 98, 99 }, "x" }, fields.Select(f => f.GetData()));
        }

        [Fact]
        public void ExportWritesTheCsvAndImportReadsItBack()
        {
            // the server writes the file, so it goes where the server may write
            Dialogs.FileName = Path.Combine(Path.GetTempPath(), "mm_item.csv");
            File.Delete(Dialogs.FileName);
            Click("btnExport");
            Assert.Equal("エクスポート", Dialogs.Captions.Last());
            // Nulls are written as \N and decimals with two places, with CRLF after each row.
            Assert.Equal("1,A1,100.50,1,a,2000-01-02\r\n2,B2,200.00,0,b,\\N\r\n", File.ReadAllText(Dialogs.FileName));
            db.Execute("DELETE FROM item WHERE id = 2");
            Click("btnImport");
            Assert.Equal(2, Find<DataGridView>("grid").Rows.Count);
            // The import restores the deleted row, including its null born column.
            Assert.Equal(1, db.SetFilter("item", "id = 2 and born is null"));
        }
    }
}

/*
 * Checks the MySQL data layer directly against the test database. It covers opening connections,
 * listing tables, and reading a table's columns into a Master with their kinds and editor
 * controls. It also covers counting rows through a filter, writing rows inside explicit
 * transactions, filling a combo box from a query and loading a CSV file. Row writes take their
 * values from each field's control, so Fill sets those before Tran_Insert or Tran_Update runs.
 * Each write sits between BeginTransaction and Commit or Rollback. Row checks count matches with
 * SetFilter, and failures show up in the recorded dialog captions or the manager's error message.
 */
using MasterMaintenance.DB;
using MasterMaintenance.Properties;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MasterMaintenance.Tests
{
    public class MySQLTests : DbTest
    {
        /// <summary>
        /// Puts one value into each field's MasterText, as a selected grid row does.
        /// </summary>
        static void Fill(Master master, params object[] values)
        {
            // Values go to fields by position, and passing more values than there are fields
            // throws.
            for (int i = 0; i < values.Length; i++)
            {
                master.fileds[i].Ctrl.SetData(values[i]);
            }
        }

        [Fact]
        public void TestOpenAndOpenConnect()
        {
            Assert.Equal(ConnectionState.Open, new MySQL().TestOpen(Settings.Default.ConnectionString));
            // An unreachable port yields Closed rather than an exception.
            Assert.Equal(ConnectionState.Closed, new MySQL().TestOpen("server=127.0.0.1;port=1;user id=x;password=y"));
            Assert.Equal(ConnectionState.Open, new MySQL().Open());
        }

        [Fact]
        public void GetTableListsTablesWithTheirComment()
        {
            DataSet ds = new DataSet();
            db.GetTable(ref ds);
            Assert.Equal("商品", ds.Tables[0].Select("Name = 'item'")[0]["Comment"]);
        }

        [Fact]
        public void MasterReadsEveryColumnInOrderWithItsKind()
        {
            Master master = new Master("item", "商品");
            Assert.Equal(new[] { "id", "code", "price", "flag", "kind", "born" }, master.fileds.Select(f => f.Name));
            Assert.Equal(new[] { CoulmnType.Int32, CoulmnType.Text, CoulmnType.Decimal, CoulmnType.Bit, CoulmnType.Enum, CoulmnType.DateTime }, master.fileds.Select(f => f.ctype).ToArray());
            // price is a decimal column, yet it is edited with the integer text box.
            Assert.Equal(new[] { CtrlNo.TextboxInt, CtrlNo.TextboxString, CtrlNo.TextboxInt, CtrlNo.CheckBox, CtrlNo.ComboBox, CtrlNo.Timepicker }, master.fileds.Select(f => f.CtrlNo).ToArray());
            // id is both primary key and identity; code is neither.
            Assert.Equal(new[] { true, false }, new[] { master.fileds[0].pkflag && master.fileds[0].ident, master.fileds[1].pkflag || master.fileds[1].ident });
            Assert.Equal(new[] { true, false }, new[] { master.fileds[1].input, master.fileds[2].input });
        }

        [Fact]
        public void MasterReadsTheColumnsAfterALongtextAndAPlainDouble()
        {
            db.Execute("DROP TABLE IF EXISTS wide");
            db.Execute("CREATE TABLE wide (id int(11) PRIMARY KEY, note longtext, rate double, code varchar(5))");
            Master master = new Master("wide", "");
            // The Master has already read the columns, so the table is dropped before the assert
            // and is gone even if the assert fails.
            db.Execute("DROP TABLE wide");
            Assert.Equal(new[] { CoulmnType.Int32, CoulmnType.Text, CoulmnType.Double, CoulmnType.Text }, master.fileds.Select(f => f.ctype).ToArray());
        }

        [Fact]
        public void SetFilterCountsAndRefusesABadFilter()
        {
            // An empty filter counts every row.
            Assert.Equal(2, db.SetFilter("item", ""));
            Assert.Equal(1, db.SetFilter("item", "code = 'A1'"));
            Assert.Empty(Dialogs.Captions);
            // An unknown column returns -1 and shows two dialogs in the asserted order, while the
            // valid filters above show none.
            Assert.Equal(-1, db.SetFilter("item", "nosuch = 1"));
            Assert.Equal(new[] { "クエリー", "フィルター設定" }, Dialogs.Captions);
        }

        [Fact]
        public void InsertUpdateAndDeleteARowThroughTheFields()
        {
            Master master = new Master("item", "");
            // DBNull for id leaves the key to the identity column, which gives 3 after the two
            // starting rows.
            Fill(master, DBNull.Value, "C3", "3.25", true, "b", new DateTime(2001, 2, 3));
            string keys = "";
            db.BeginTransaction();
            Assert.True(db.Tran_Insert("item", master.fileds, ref keys));
            db.Commit();
            Assert.Equal(3, db.InsertNo);
            Assert.Equal(1, db.SetFilter("item", "id = 3 and code = 'C3' and price = 3.25 and flag = 1 and kind = 'b' and born = '2001-02-03'"));

            // The empty price string, false and the two DBNull values are stored as null, 0, null
            // and null, as the filter below checks.
            Fill(master, 3, "C4", "", false, DBNull.Value, DBNull.Value);
            db.BeginTransaction();
            Assert.True(db.Tran_Update("item", master.fileds));
            db.Commit();
            Assert.Equal(1, db.SetFilter("item", "id = 3 and code = 'C4' and price is null and flag = 0 and kind is null and born is null"));

            // Only the first cell carries a value, the id 3, and that is enough for Tran_Delete to
            // remove that row.
            DataGridView grid = new DataGridView();
            grid.ColumnCount = master.fileds.Count;
            grid.Rows.Add(new object[] { 3 });
            db.BeginTransaction();
            Assert.True(db.Tran_Delete(grid.Rows[0], "item", master));
            db.Commit();
            Assert.Equal(0, db.SetFilter("item", "id = 3"));
            Assert.Equal(2, db.SetFilter("item", ""));
            // None of the three writes shows a dialog.
            Assert.Empty(Dialogs.Captions);
        }

        [Fact]
        public void RollbackUndoesAnInsert()
        {
            Master master = new Master("item", "");
            Fill(master, DBNull.Value, "C5", "1", false, "a", DBNull.Value);
            string keys = "";
            db.BeginTransaction();
            Assert.True(db.Tran_Insert("item", master.fileds, ref keys));
            // Rolling back leaves only the two starting rows.
            db.Rollback();
            Assert.Equal(2, db.SetFilter("item", ""));
        }

        [Fact]
        public void SqlToComboBoxPutsABlankFirstAndRefusesABadQuery()
        {
            ComboBox combo = new ComboBox();
            // A ComboBox that sits on no form has no BindingContext, and SelectedValue from a
            // bound DataSource needs one.
            combo.BindingContext = new BindingContext();
            Assert.True(db.SqlToComboBox("SELECT id, code FROM item ORDER BY id", combo));
            // The two item rows plus the leading blank item.
            Assert.Equal(3, combo.Items.Count);
            combo.SelectedIndex = 2;
            // Index 2 is the second row: its id becomes the value and its code the text.
            Assert.Equal(new object[] { 2, "B2" }, new object[] { combo.SelectedValue, combo.Text });
            Assert.False(db.SqlToComboBox("SELECT nosuch FROM item", combo));
        }

        [Fact]
        public void InCsvFileLoadsTheFileAfterDeletingTheRows()
        {
            string file = Path.Combine(Path.GetTempPath(), "mm_in.csv");
            File.WriteAllText(file, "5,E5,1.00,0,a,2002-03-04\r\n6,F6,\\N,\\N,\\N,\\N\r\n");
            // With the delete flag true, the two starting rows are replaced by the two file rows,
            // so the count stays 2. The call returns 1 here on success and 0 on failure below.
            Assert.Equal(1, db.InCsvFile("item", file, true, manager.DataFileType.Csv, new ToolStripProgressBar()));
            Assert.Equal(2, db.SetFilter("item", ""));
            Assert.Equal(1, db.SetFilter("item", "id = 5 and code = 'E5' and born = '2002-03-04'"));
        }

        [Fact]
        public void AFailedImportKeepsTheRowsItWasToDelete()
        {
            // A missing file returns 0 and sets ErrorMsg, and the rows it was meant to delete are
            // still there.
            Assert.Equal(0, db.InCsvFile("item", "/nonexistent/mm.csv", true, manager.DataFileType.Csv, new ToolStripProgressBar()));
            Assert.NotEqual("", manager.Instance.ErrorMsg);
            Assert.Equal(2, db.SetFilter("item", ""));
        }
    }
}

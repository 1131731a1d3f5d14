/*
 * Drives the maintenance screen. Loading the form installs a MySQL manager in the shared
 * singleton, checks the connection and lists the tables. Picking a table builds a Master, whose
 * fields become grid columns and editor controls in the same order, and enables the buttons.
 * Selecting a grid row copies its cells into those editors by position. Insert, update and delete
 * each run inside a transaction and then reload the grid through ShowRows. The master and count
 * fields carry the chosen table and the last filter count between handlers.
 */
using MasterMaintenance.DB;
using MasterMaintenance.Properties;
using System;
using System.Data;
using System.Windows.Forms;

namespace MasterMaintenance
{
    /// <summary>
    /// メイン画面
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Stays null until a table is chosen; the button panel starts disabled and is enabled only
        /// after this is set, so the button handlers can use it.
        /// </summary>
        private Master master = null;
        private int count = 0;

        public MainForm()
        {
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Must come first, because Master and MasterText reach the database only through this
            // singleton.
            manager.Instance.DBManager = new MySQL();
            if (manager.Instance.DBManager.TestOpen(Settings.Default.ConnectionString) != ConnectionState.Open)
            {
                MessageBox.Show("データベースに接続できません。", "接続", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
                return;
            }
            manager.Instance.DBManager.Open();
            DataSet ds = new DataSet();
            manager.Instance.DBManager.GetTable(ref ds);
            cmbTable.DisplayMember = "Name";
            // Binds the first table of GetTable's result and shows its Name column; each row must
            // also have a Comment column, which is read when a table is selected.
            cmbTable.DataSource = ds.Tables[0];
        }

        private void cmbTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataRowView table = cmbTable.SelectedItem as DataRowView;
            if (table == null)
            {
                return;
            }
            master = new Master(table["Name"].ToString(), table["Comment"].ToString());
            fieldPanel.Controls.Clear();
            // グリッドの列は項目と同じ順に作る(セルは列番号で項目に対応する)
            grid.DataSource = null;
            grid.Columns.Clear();
            foreach (FiledData fdata in master.fileds)
            {
                DataGridViewColumn column = new DataGridViewTextBoxColumn();
                // Binding by field name, with AutoGenerateColumns off, means the grid shows only
                // these columns, in field order.
                column.Name = column.HeaderText = column.DataPropertyName = fdata.Name;
                grid.Columns.Add(column);
                Label label = new Label();
                label.Text = fdata.Name;
                label.AutoSize = true;
                fieldPanel.Controls.Add(label);
                fieldPanel.Controls.Add(fdata.Ctrl);
            }
            buttonPanel.Enabled = true;
            txtFilter.Text = "";
            ShowRows();
        }

        /// <summary>
        /// フィルターの件数を表示して、グリッドを読み直す
        /// </summary>
        private void ShowRows()
        {
            // SetFilter's count is shown before the rows are loaded; a negative result means
            // failure and leaves the count, the label and the grid as they were.
            int entities = manager.Instance.DBManager.SetFilter(master.TableName, txtFilter.Text);
            if (entities < 0)
            {
                return;
            }
            count = entities;
            lblCount.Text = string.Format("{0}件", count);
            string sql = string.Format("SELECT * FROM `{0}`", master.TableName);
            if (txtFilter.Text.Length > 0)
            {
                // The filter text is appended as a SQL condition; for example, price > 150 gives
                // SELECT * FROM `item` WHERE price > 150.
                sql += " WHERE " + txtFilter.Text;
            }
            DataSet ds = new DataSet();
            if (manager.Instance.DBManager.SqlOut(sql, ref ds))
            {
                grid.DataSource = ds.Tables[0];
            }
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            ShowRows();
        }

        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            if (grid.CurrentRow == null)
            {
                return;
            }
            for (int i = 0; i < master.fileds.Count; i++)
            {
                // Cell i is copied to field i, which holds only because the columns were built in
                // the same loop over the fields.
                master.fileds[i].Ctrl.SetData(grid.CurrentRow.Cells[i].Value);
            }
        }

        /// <summary>
        /// トランザクション内で実行し、成功ならコミット、失敗ならロールバック
        /// </summary>
        private void RunTran(Func<bool> job)
        {
            manager.Instance.DBManager.BeginTransaction();
            if (job())
            {
                manager.Instance.DBManager.Commit();
            }
            else
            {
                manager.Instance.DBManager.Rollback();
            }
            // The grid and the count are reloaded after both commit and rollback.
            ShowRows();
        }

        private void btnInsert_Click(object sender, EventArgs e)
        {
            string keys = "";
            RunTran(() => manager.Instance.DBManager.Tran_Insert(master.TableName, master.fileds, ref keys));
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            RunTran(() => manager.Instance.DBManager.Tran_Update(master.TableName, master.fileds));
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (grid.CurrentRow == null || MessageBox.Show("選択した行を削除しますか？", "削除", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            RunTran(() => manager.Instance.DBManager.Tran_Delete(grid.CurrentRow, master.TableName, master));
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            manager.Instance.DBManager.OutCsvFile(master, txtFilter.Text, progressBar.ProgressBar, count, false);
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Csvファイル(*.csv)|*.csv|すべてのファイル(*.*)|*.*";
            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            bool delflag = MessageBox.Show("取込の前にテーブルの行を削除しますか？", "CSV取込", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            // Only a return value of 1 counts as success; any other result shows the ErrorMsg left
            // by the import.
            if (manager.Instance.DBManager.InCsvFile(master.TableName, dlg.FileName, delflag, manager.DataFileType.Csv, progressBar) == 1)
            {
                ShowRows();
            }
            else
            {
                MessageBox.Show(manager.Instance.ErrorMsg, "CSV取込", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}

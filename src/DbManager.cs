/*
 * Declares as abstract members the database operations that the form and the field controls call
 * through manager.Instance.DBManager; a concrete subclass such as MySQL supplies them. The only
 * shared implementation is the row-counting SqlOut overload, which is built on the abstract
 * DataSet version.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace MasterMaintenance.DB
{
    /// <summary>
    /// データベース種別Enum
    /// </summary>
    public enum DataBaseType
    {
        None = 0,
        MySql
    };

    /// <summary>
    /// データベース操作の基底クラス
    /// </summary>
    public abstract class DbManager
    {
        public DataBaseType DBType = DataBaseType.None;
        public bool TranMode = false;
        public int InsertNo = 0;
        protected string output = "";

        public abstract ConnectionState Open();
        /// <summary>
        /// MainForm calls this with the configured connection string before Open and treats any
        /// state other than Open as a failed connection.
        /// </summary>
        public abstract ConnectionState TestOpen(string stConnectionString);
        public abstract bool SqlOut(string sSql, ref DataSet ds);
        public abstract void BeginTransaction();
        public abstract void Commit();
        public abstract void Rollback();
        public abstract bool Tran_Insert(string TableName, Fileds fileds, ref string keys);
        public abstract bool Tran_Update(string TableName, Fileds fileds);
        public abstract bool Tran_Delete(DataGridViewRow crow, string TableName, Master master);
        public abstract bool Execute(string sSql);
        public abstract bool Tran_Execute(string sql);
        public abstract bool SqlToComboBox(ref string sSql, ComboBox comboBox);
        public abstract bool SqlToComboBox(string sSql, ComboBox comboBox);
        public abstract void GetTable(ref DataSet ds);
        public abstract int SetFilter(string TableName, string filter);
        public abstract void OutCsvFile(Master master, string filter, ProgressBar progressBar, int max, bool header);
        public abstract void GetTableData(string table, ref DataSet ds);
        public abstract int InCsvFile(string TableName, string FileName, Boolean delflag, manager.DataFileType filetype, ToolStripProgressBar progressBar);

        /// <summary>
        /// クエリーを実行して行数を返す。失敗時は-1
        /// </summary>
        public int SqlOut(string sSql)
        {
            DataSet ds = new DataSet();
            if (SqlOut(sSql, ref ds) == false)
            {
                return (-1);
            }
            return ds.Tables[0].Rows.Count;
        }
    }
}

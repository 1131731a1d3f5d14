/*
 * Implements the MySQL side of DbManager around one MySqlConnection held in dbcon, which Open
 * creates and the query methods share. Insert, update and delete statements are built as SQL text
 * from a Fileds collection or a grid row, with values escaped by MySqlHelper.EscapeString; in
 * inserts and updates, only Xml and Binary values are sent as ?Name parameters. A transaction is a
 * START TRANSACTION command kept in mysqlTran until Commit or Rollback clears it. Table metadata
 * comes from SHOW TABLE STATUS and DESC, and SetType turns DESC type strings into size, precision
 * and flag columns. CSV export and import run on the server through SELECT ... INTO OUTFILE and
 * LOAD DATA INFILE, the import on a BackgroundWorker while the UI thread pumps messages. Most
 * failures are stored in manager.Instance.ErrorMsg and logged, and many are also shown in a
 * message box.
 */
using MasterMaintenance;
using MasterMaintenance.Controls;
using MasterMaintenance.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using MySql.Data;

namespace MasterMaintenance.DB
{
    /// <summary>
    /// MySQL flavour of DbManager; DBType, TranMode, InsertNo and SqlOut(string) come from the base
    /// class.
    /// </summary>
    class MySQL : DbManager
    {

        /// <summary>
        /// Shared connection used by every query method here; Open and TestOpen both replace it,
        /// closing any previous one first.
        /// </summary>
        private MySqlConnection dbcon = null;
        /// <summary>
        /// Non-null only between BeginTransaction and Commit or Rollback; the same command object
        /// is reused to send COMMIT, ROLLBACK and, during import, the LOAD DATA statement, so they
        /// all run on dbcon inside the open transaction.
        /// </summary>
        MySqlCommand mysqlTran;

        /// <summary>
        /// Opens a fresh connection from the saved application setting and returns its state, so
        /// callers check for Open rather than catching exceptions.
        /// </summary>
        public override ConnectionState Open()
        {
            try
            {
                DBType = DataBaseType.MySql;
                // Any earlier connection is closed before the field is overwritten so it is not
                // left open.
                if (dbcon != null)
                {
                    dbcon.Close();
                }
                try
                {
                    // A MySqlException here is only logged; the method then falls through and
                    // returns the new connection's state, which is not Open, instead of
                    // ConnectionState.Closed.
                    dbcon = new MySqlConnection(Settings.Default.ConnectionString);
                    dbcon.Open();
                }
                catch (MySqlException mye)
                {
                    MessageLog.Instance.LogOut("MySQL.Open()", mye.Message);
                }
            }
            catch (Exception e)
            {
                // Other exceptions land here, store the message for the UI and report Closed.
                manager.Instance.ErrorMsg = e.Message;
                MessageLog.Instance.LogOut("SqlServer.Open()", e.Message);
                return ConnectionState.Closed;
            }
            return dbcon.State;
        }
        /// <summary>
        /// Checks a connection string by opening and closing it. Afterwards dbcon points at this
        /// closed test connection, so Open must run again before any query method is used.
        /// </summary>
        public override ConnectionState TestOpen(string stConnectionString)
        {
            ConnectionState cs;
            try
            {
                if (dbcon != null)
                {
                    dbcon.Close();
                }
                dbcon = new MySqlConnection(stConnectionString);
                dbcon.Open();
                cs = dbcon.State;
                // The state is read before closing, so a working string reports Open even though
                // the connection ends closed.
                dbcon.Close();
            }
            catch (Exception)
            {
                return ConnectionState.Closed;
            }
            return cs;

        }
        /// <summary>
        /// Runs a query and replaces the caller's DataSet with a new one filled by
        /// MySqlHelper.ExecuteDataset; on failure the message is shown, logged and stored, ds is
        /// left as it was, and false is returned.
        /// </summary>
        public override bool SqlOut(string sSql, ref DataSet ds)
        {
            try
            {
                ds = MySqlHelper.ExecuteDataset(dbcon, sSql);
                return true;
            }
            catch (Exception e)
            {
                manager.Instance.ErrorMsg = e.Message;
                MessageBox.Show(e.Message, "クエリー", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                MessageLog.Instance.LogOut("GetTable()", e.Message);
            }
            return false;
        }

        /// <summary>
        /// Starts a session transaction on dbcon; every later command on the same connection
        /// belongs to it until Commit or Rollback. TranMode tells the base class a transaction is
        /// open.
        /// </summary>
        public  override void BeginTransaction()
        {
            mysqlTran = new MySqlCommand("START TRANSACTION", dbcon);
            mysqlTran.ExecuteNonQuery();
            TranMode = true;
        }

        /// <summary>
        /// Does nothing when no transaction was begun, so calling it twice is harmless.
        /// </summary>
        public override void Commit()
        {
            if (mysqlTran != null)
            {
                mysqlTran.CommandText = "COMMIT";
                mysqlTran.ExecuteNonQuery();
                // Clearing the command marks the transaction closed; the catch in InCsvFile and
                // the null checks here rely on this.
                mysqlTran = null;
                TranMode = false;
            }
        }

        public override void Rollback()
        {
            if (mysqlTran != null)
            {
                mysqlTran.CommandText = "ROLLBACK";
                mysqlTran.ExecuteNonQuery();
                mysqlTran = null;
                TranMode = false;
            }
        }
        /// <summary>
        /// Builds and runs an INSERT from the field list, then stores LAST_INSERT_ID() in InsertNo
        /// and returns, through keys, a WHERE fragment of the non-identity key fields. Any
        /// exception is shown and stored, and false is returned.
        /// </summary>
        public override bool Tran_Insert(string TableName,Fileds fileds, ref string keys)
        {
            List<string> condition = new List<string>();
            object dobj = null;
            try
            {
                StringBuilder sb = new StringBuilder();
                List<string> sets = new List<string>();
                foreach (FiledData d in fileds)
                {
                    // Identity, None and Timestamp columns are left to the server, so they get no
                    // column name; the value loop below skips the same columns so names and values
                    // stay in step.
                    if (!d.ident && d.ctype != CoulmnType.None && d.ctype != CoulmnType.Timestamp)
                    {
                        sets.Add("`" + d.Name +"`");
                    }
                }
                // For fields id (identity), name (Text) and flag (Bit) this gives "Insert into `t`
                // (`name`,`flag`) ".
                string qry = string.Format("Insert into `{0}` ({1}) ", TableName, string.Join(",", sets.ToArray()));
                sb.Append(qry);
                string vals = "";
                sets.Clear();
                foreach (FiledData fdata in fileds)
                {
                    if (!fdata.ident)
                    {
                        switch (fdata.ctype)
                        {
                            // A Bit value is written unquoted as 1 only when its text is "True";
                            // every other value gives 0. A null writes 0 when the field's input
                            // flag is set, else null.
                            case (CoulmnType.Bit):
                                if (fdata.GetData() == null)
                                {
                                    vals = (fdata.input) ? "0" : "null";
                                }
                                else
                                {
                                    string dbVal = fdata.GetData().ToString();
                                    vals = string.Format("{0} ", (dbVal.Equals("True")) ? 1 : 0);
                                }
                                break;
                            case (CoulmnType.Text):
                            case (CoulmnType.nText):
                            case (CoulmnType.DateTime):
                            case (CoulmnType.SmallDateTime):
                            case (CoulmnType.Set):
                            case (CoulmnType.Enum):
                                // Text, date, Set and Enum values are quoted and escaped; null
                                // becomes SQL null.
                                if (fdata.GetData() == null)
                                {
                                    vals = "null ";
                                }
                                else
                                {
                                    vals = string.Format("'{0}' ", MySqlHelper.EscapeString(fdata.GetData().ToString()));
                                }
                                break;
                            // Xml and Binary values are not put in the text; a ?Name placeholder
                            // is written and the value is bound in the parameter loop below. An
                            // empty Xml string counts as null.
                            case (CoulmnType.Xml):
                                dobj = fdata.GetData();
                                if (dobj != null && ((string)dobj).Length > 0)
                                {
                                    vals = string.Format("?{0} ", fdata.Name);
                                }
                                else
                                {
                                    vals = "null";
                                }
                                break;
                            case (CoulmnType.Binary):
                                dobj = fdata.GetData();
                                if (dobj != null)
                                {
                                    vals = string.Format("?{0} ", fdata.Name);
                                }
                                else
                                {
                                    vals = "null";
                                }
                                break;
                            case (CoulmnType.None):
                            case (CoulmnType.Timestamp):
                                vals = "";
                                break;
                            // Numbers and other types are trimmed and quoted; an empty string is
                            // written as '0', so a blank numeric box stores zero rather than null.
                            default:
                                dobj = fdata.GetData();
                                if (dobj != null)
                                {
                                    string fd = fdata.GetData().ToString().Trim();
                                    vals = string.Format("'{0}' ", fd.Equals("") ? "0" : MySqlHelper.EscapeString(fd));
                                }
                                else
                                {
                                    vals = "null";
                                }
                                break;
                        }
                        // None and Timestamp yield an empty string and are left out, matching the
                        // column list.
                        if (vals.Length > 0)
                        {
                            sets.Add(vals);
                        }
                        // Key fields give "Name = value" pairs, e.g. "code = 'A1' ", which are
                        // joined with " and " into keys so the caller can find the new row again.
                        if (fdata.pkflag)
                        {
                            condition.Add(fdata.Name + " = " + vals);
                        }
                    }
                }
                // Continuing the example, name "x" and flag True give "VALUES ('x' ,1 )  ".
                vals = string.Join(",", sets.ToArray());
                string qry2 = string.Format("VALUES ({0})  ", vals);
                sb.Append(qry2);
                string strSql = sb.ToString();

                MySqlCommand cmd = new MySqlCommand("", dbcon);
                cmd.Parameters.Clear();
                // Binds a parameter for each ?Name placeholder written above, using the same null
                // and empty-Xml tests so every placeholder has a value.
                foreach (FiledData fdata in fileds)
                {
                    switch (fdata.ctype)
                    {
                        case (CoulmnType.Xml):
                        case (CoulmnType.Binary):
                            dobj = fdata.GetData();
                            if (dobj != null)
                            {
                                if (fdata.ctype == CoulmnType.Xml && ((string)dobj).Length == 0)
                                    break;

                                cmd.Parameters.AddWithValue("?" + fdata.Name, fdata.GetData());
                            }
                            break;
                        case (CoulmnType.None):
                        case (CoulmnType.Timestamp):
                            break;
                    }
                }
                keys = string.Join(" and ", condition.ToArray());

                cmd.CommandText = strSql;
                cmd.ExecuteNonQuery();

                // LAST_INSERT_ID() is per connection, so it must run on dbcon right after the
                // insert; for a table without auto_increment it does not describe this row.
                MySqlCommand mycmd = new MySqlCommand("SELECT LAST_INSERT_ID()", dbcon);
                InsertNo = Convert.ToInt32(mycmd.ExecuteScalar());
                return true;
            }
            catch (System.Exception e)
            {
                manager.Instance.ErrorMsg = e.Message;
                MessageBox.Show(e.Message, "SQL", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
        }
        /// <summary>
        /// Builds and runs an UPDATE: key fields make the WHERE clause joined by " and ", every
        /// other field one "`Name` = value" item in the SET list joined by commas. Values are
        /// escaped text except Xml and Binary, which go as parameters.
        /// </summary>
        public override bool Tran_Update(string TableName, Fileds fileds)
        {
            string condition = "";
            object dobj;
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("UPDATE `" + TableName + "` SET ");
                string kyes = "";
                List<string> sets = new List<string>();
                foreach (FiledData fdata in fileds)
                {
                    // Writes each field's name, control number and value to the console while the
                    // statement is built.
                    System.Console.WriteLine("{0}:{1}:{2}", fdata.Name, fdata.CtrlNo, fdata.GetData());
                    // Key values are always quoted and escaped, whatever their column type; for
                    // key id=5 and code=A the WHERE part is "`id` = '5' and `code` = 'A' ".
                    if (fdata.pkflag)
                    {
                        switch (fdata.ctype)
                        {
                            case (CoulmnType.None):
                                // A None-typed key column adds nothing to the WHERE clause.
                                condition = "";
                                break;
                            default:
                                condition = string.Format("`{0}` = '{1}' ", fdata.Name, MySqlHelper.EscapeString(Convert.ToString(fdata.GetData())));
                                break;
                        }
                        // " and " is added only between two non-empty conditions, so a None key
                        // adds no stray connector.
                        if (kyes.Length > 0 && condition.Length > 0)
                        {
                            kyes += " and ";
                        }
                        kyes += condition;
                    }
                    else
                    {
                        // Non-key fields become SET items; None and Timestamp give an empty string
                        // and are skipped.
                        switch (fdata.ctype)
                        {
                            case (CoulmnType.Bit):
                                // Bit values become unquoted 1 or 0, as in Tran_Insert.
                                string dbVal = fdata.GetData().ToString();
                                condition = string.Format("`{0}` = {1} ", fdata.Name, (dbVal.Equals("True"))? 1 : 0);
                                break;
                            case (CoulmnType.Text):
                            case (CoulmnType.nText):
                            case (CoulmnType.DateTime):
                            case (CoulmnType.SmallDateTime):
                                if (fdata.GetData() == null)
                                {
                                    condition = string.Format("`{0}` = NULL ", fdata.Name);
                                }
                                else
                                {
                                    condition = fdata.GetData().ToString();
                                    condition = string.Format("`{0}` = '{1}' ", fdata.Name, MySqlHelper.EscapeString(condition));
                                }
                                break;
                            case (CoulmnType.Xml):
                                dobj = fdata.GetData();
                                if (dobj != null && ((string)dobj).Length > 0)
                                {
                                    condition = string.Format("`{0}` = ?{1} ", fdata.Name, fdata.Name);
                                }
                                else
                                {
                                    condition = string.Format("`{0}` = NULL ", fdata.Name);
                                }
                                break;
                            case (CoulmnType.Binary):
                                dobj = fdata.GetData();
                                if (dobj != null)
                                {
                                    condition = string.Format("`{0}` = ?{1} ", fdata.Name, fdata.Name);
                                }
                                else
                                {
                                    condition = string.Format("`{0}` = NULL ", fdata.Name);
                                }
                                break;
                            case (CoulmnType.None):
                                condition = "";
                                break;
                            case (CoulmnType.Timestamp):
                                condition = "";
                                break;
                            case (CoulmnType.Set):
                                if (fdata.GetData() == null)
                                {
                                    condition = string.Format("`{0}` = NULL ", fdata.Name);
                                }
                                else
                                {
                                    condition = fdata.GetData().ToString();
                                    condition = string.Format("`{0}` = '{1}' ", fdata.Name, MySqlHelper.EscapeString(condition));
                                }
                                break;
                            // An Enum value may arrive as a string or as a DataRowView.
                            case (CoulmnType.Enum):
                                dobj = fdata.GetData();
                                if (dobj == null)
                                {
                                    condition = string.Format("`{0}` = NULL ", fdata.Name);
                                }
                                else
                                {
                                    // When it is not a string it is cast to DataRowView and the
                                    // row's first column is used, the value column of a bound
                                    // combo box list.
                                    if (!dobj.GetType().Name.Equals("String"))
                                    {
                                        dobj = ((DataRowView)dobj).Row.ItemArray[0];
                                    }
                                    string f = dobj.ToString();
                                    if (f.Length == 0)
                                    {
                                        condition = string.Format("`{0}` = NULL ", fdata.Name);
                                    }
                                    else
                                    {
                                        condition = string.Format("`{0}` = '{1}' ", fdata.Name, MySqlHelper.EscapeString(f));
                                    }
                                }
                                break;
                            // Unlike Tran_Insert, an empty string here sets the column to NULL,
                            // not '0'.
                            default:
                                dobj = fdata.GetData();
                                if (dobj == null)
                                {
                                    condition = string.Format("`{0}` = NULL ", fdata.Name);
                                }
                                else
                                {
                                    string fd = dobj.ToString();
                                    if (fd.Length == 0)
                                    {
                                        condition = string.Format("`{0}` = NULL ", fdata.Name);
                                    }
                                    else
                                    {
                                        condition = string.Format("`{0}` = '{1}' ", fdata.Name, MySqlHelper.EscapeString(fd));
                                    }
                                }
                                break;
                        }
                        if (condition.Length > 0)
                        {
                            sets.Add(condition);
                        }
                    }
                }
                // For SET items `name` = 'x' and `flag` = 1 the text so far is "UPDATE `t` SET
                // `name` = 'x' ,`flag` = 1 ".
                sb.Append(string.Join(",", sets.ToArray()));

                sb.Append(" WHERE ");
                sb.Append(kyes);

                MySqlCommand cmd = new MySqlCommand(sb.ToString(), dbcon);
                cmd.Parameters.Clear();
                // Binds the ?Name parameters for Xml and Binary values under the same tests used
                // when the placeholders were written.
                foreach (FiledData fdata in fileds)
                {
                    switch (fdata.ctype)
                    {
                        case (CoulmnType.Xml):
                        case (CoulmnType.Binary):
                            dobj = fdata.GetData();
                            if (dobj != null)
                            {
                                if (fdata.ctype == CoulmnType.Xml && ((string)dobj).Length == 0)
                                    break;
                                cmd.Parameters.AddWithValue("?" + fdata.Name, fdata.GetData());
                            }
                            break;
                        case (CoulmnType.None):
                        case (CoulmnType.Timestamp):
                            break;
                    }
                }
                cmd.ExecuteNonQuery();
                // The finished statement is written to the console only after it succeeds.
                System.Console.WriteLine(sb);
                return true;
            }
            catch (System.Exception e)
            {
                manager.Instance.ErrorMsg = e.Message;
                MessageBox.Show(e.Message, "SQL", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return false;
        }

        /// <summary>
        /// Deletes the row shown in a grid row, matching it on the key columns of master.fileds.
        /// The field list and the grid cells are walked with one index, so the grid's column order
        /// must follow the field order.
        /// </summary>
        public override bool Tran_Delete(DataGridViewRow crow, string TableName, Master master)
        {
            int no = 0;
            string str = "";
            List<string> conditions = new List<string>();
            foreach (FiledData fdata in master.fileds)
            {
                str = "";
                // Non-key fields only move the index forward; they add no condition.
                if (!fdata.pkflag)
                {
                    no++;
                    continue;
                }
                // The condition's form follows the field's control type; a key cell holding DBNull
                // adds no condition.
                switch (fdata.CtrlNo)
                {
                    case (CtrlNo.CheckBox):
                        // A CheckBox cell compares as unquoted 1 when its text is "True", else 0.
                        if (crow.Cells[no].Value == DBNull.Value)
                            break;
                        int bitVal = (crow.Cells[no].Value.ToString().Equals("True")) ? 1 : 0;
                        str = string.Format("`{0}` = {1} ", fdata.Name,bitVal);
                        break;
                    case (CtrlNo.Textbox):
                    case (CtrlNo.TextboxString):
                        if (crow.Cells[no].Value == DBNull.Value)
                            break;
                        str = string.Format("`{0}` = '{1}' ", fdata.Name, MySqlHelper.EscapeString(Convert.ToString(crow.Cells[no].Value)));
                        break;
                    // A date cell's text has its slashes turned into hyphens before it is quoted
                    // and compared.
                    case (CtrlNo.Timepicker):
                        if (crow.Cells[no].Value == DBNull.Value)
                            break;
                        string date = crow.Cells[no].Value.ToString();
                        date = Regex.Replace(date, "/", "-");
                        str = string.Format("`{0}`='{1}' ", fdata.Name, MySqlHelper.EscapeString(date));
                        break;
                    // NotCtrl and PictureBox keys add no condition.
                    case (CtrlNo.NotCtrl):
                        break;
                    case (CtrlNo.PictureBox):
                        break;
                    default:
                        if (crow.Cells[no].Value != DBNull.Value)
                        {
                            str = string.Format("`{0}` = '{1}'", fdata.Name, MySqlHelper.EscapeString(Convert.ToString(crow.Cells[no].Value)));
                        }
                        break;
                }
                if (str.Length > 0)
                {
                    conditions.Add(str);
                }
                no++;
            }
            // With key cells id=7 and code=A this gives "Delete From `t` Where `id` = '7'  and
            // `code` = '7'"-style text joined by " and "; it runs through Tran_Execute, so a
            // failure is shown, logged and returned as false.
            str = string.Format("Delete From `{0}` Where ", TableName);
            str += string.Join(" and ", conditions.ToArray());
            return Tran_Execute(str);
        }
        /// <summary>
        /// Runs a statement the same way as Tran_Execute.
        /// </summary>
        public override bool Execute(string sSql)
        {
            return Tran_Execute(sSql);
        }

        /// <summary>
        /// Runs a non-query on dbcon, which inside a transaction makes it part of that transaction.
        /// A failure is stored, shown and logged with the SQL text, and false is returned.
        /// </summary>
        public override bool Tran_Execute(string sql)
        {
            try
            {
                MySqlCommand cmd = new MySqlCommand(sql, dbcon);
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (System.Exception e)
            {
                manager.Instance.ErrorMsg = e.Message;
                MessageBox.Show(e.Message, "SQL", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                MessageLog.Instance.LogOut("Tran_Execute() sql:", sql, ":", e.Message);
            }
            return false;
        }

        public override bool SqlToComboBox(ref string sSql, ComboBox comboBox)
        {
            // DbManager's SqlOut(string) overload is used as a pre-check; a negative
            // result means the query is refused before any binding. The query is then run a second
            // time to fill the DataSet.
            int num = SqlOut(sSql);
            if (num < 0)
            {
                sSql = string.Empty;
                return false;
            }
            // The query result is bound with its first column as value and its second as display
            // text; fewer than two columns throws, and the catch returns false.
            DataSet ds = new DataSet();
            try
            {
                // This goes through the DbManager held by manager.Instance, which shows its own
                // message box if the query fails.
                manager.Instance.DBManager.SqlOut(sSql, ref ds);
                comboBox.DataBindings.Clear();
                comboBox.DataSource = ds.Tables[0];
                comboBox.ValueMember = Convert.ToString(ds.Tables[0].Columns[0]);
                comboBox.DisplayMember = Convert.ToString(ds.Tables[0].Columns[1]);
            }
            catch (System.Exception e)
            {
                manager.Instance.ErrorMsg = e.Message;
                MessageLog.Instance.LogOut("SqlServer.SqlToComboBox()", e.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same as the ref overload, but a null query returns false at once, the caller's string is
        /// never cleared, and a blank first entry is added.
        /// </summary>
        public override bool SqlToComboBox(string sSql, ComboBox comboBox)
        {
            if (sSql == null)
            {
                return false;
            }
            int num = SqlOut(sSql);
            if (num < 0)
            {
                return false;
            }
            DataSet ds = new DataSet();
            try
            {
                manager.Instance.DBManager.SqlOut(sSql, ref ds);
                comboBox.DataBindings.Clear();
                // A row with value -1 and empty text is put first, so the combo box offers a
                // "nothing chosen" entry. The first column must accept -1; if it cannot, the catch
                // returns false.
                DataRow r = ds.Tables[0].NewRow();
                r[0] = -1;
                r[1] = "";
                ds.Tables[0].Rows.InsertAt(r, 0);
                comboBox.DataSource = ds.Tables[0];
                comboBox.ValueMember = Convert.ToString(ds.Tables[0].Columns[0]);
                comboBox.DisplayMember = Convert.ToString(ds.Tables[0].Columns[1]);
            }
            catch (System.Exception e)
            {
                manager.Instance.ErrorMsg = e.Message;
                MessageLog.Instance.LogOut("SqlToComboBox()", e.Message, sSql);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Fills ds with SHOW TABLE STATUS, one row per table in the connection's current database.
        /// On failure the error is stored and logged and ds keeps its old value.
        /// </summary>
        public override void GetTable(ref DataSet ds)
        {
            try
            {
                ds = MySqlHelper.ExecuteDataset(dbcon, "SHOW TABLE STATUS");
            }
            catch (Exception e)
            {
                manager.Instance.ErrorMsg = e.Message;
                MessageLog.Instance.LogOut("GetTable()", e.Message);
            }
        }

        /// <summary>
        /// Counts rows of TableName, optionally limited by filter, which is pasted in as raw WHERE
        /// text. Returns the count, or -1 on any failure.
        /// </summary>
        public override int SetFilter(string TableName, string filter)
        {
            try
            {
                string qry;
                // An empty filter counts the whole table; a null filter throws and reaches the
                // catch, which returns -1.
                if (filter.Length > 0)
                {
                    qry = string.Format("Select count(*) from {0} where {1}", TableName, filter);
                }
                else
                {
                    qry = string.Format("Select count(*) from {0} ", TableName);
                }
                DataSet ds = new DataSet();
                // This class's SqlOut has already shown its own message before this second box
                // about the filter.
                if(this.SqlOut(qry,ref ds) == false)
                {
                    MessageBox.Show(manager.Instance.ErrorMsg, "フィルター設定", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return (-1);
                }
                // The count is the single value in the first row and column, e.g. 120 for a table
                // of 120 rows.
                return Convert.ToInt32(ds.Tables[0].Rows[0][0]);
            }
            catch (System.Exception ex)
            {
                MessageLog.Instance.LogOut("MySQL.SetFilter()", ex.Message);
                return (-1);
            }
        }

        /// <summary>
        /// Asks for an output path and exports the whole table with SELECT ... INTO OUTFILE; of the
        /// arguments, only master is read here.
        /// </summary>
        public override void OutCsvFile(Master master, string filter, ProgressBar progressBar, int max, bool header)
        {
            //出力ファイル名の指定
            SaveFileDialog outdlg = new SaveFileDialog();
            string filename = Path.GetTempFileName();
            File.Delete(filename);
            outdlg.RestoreDirectory = true;
            outdlg.OverwritePrompt = true;
            //ファイルの種類の設定
            outdlg.Filter = "Tabファイル(*.tab)|*.tab|Csvファイル(*.csv)|*.csv";
            outdlg.FilterIndex = 2;
            // The suggested name is the entity name when set, else the table name; FilterIndex 2
            // preselects the Csv entry.
            outdlg.FileName = (master.EntityName.Length > 0) ? master.EntityName : master.TableName;
            DialogResult result = outdlg.ShowDialog();
            if (result == DialogResult.OK) //ダイアログボックスの結果
            {
                string sSql;
                try
                {
                    // MySQL accepts forward slashes in Windows paths, so backslashes are turned
                    // into them before escaping.
                    string outfilename = outdlg.FileName.Replace("\\", "/");
                    // INTO OUTFILE is written by the MySQL server on its own file system, so the
                    // chosen path only reaches this machine when the server runs here; fields are
                    // separated by commas and lines end with CR LF.
                    sSql = String.Format("SELECT * FROM {0} INTO OUTFILE '{1}' FIELDS TERMINATED BY \",\" LINES TERMINATED BY \"\r\n\"", master.TableName, MySqlHelper.EscapeString(outfilename));
                    // INTO OUTFILE fails when the file already exists, so the file is deleted
                    // first; the dialog's overwrite prompt has already asked the user.
                    File.Delete(outfilename);
                    MySqlCommand cmd = new MySqlCommand(sSql, dbcon);
                    cmd.ExecuteNonQuery();
                    sSql = string.Format("[{0}]を、出力しました。", outfilename);
                    MessageBox.Show(sSql, "エクスポート", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                }
                catch (System.Exception e)
                {
                    MessageLog.Instance.LogOut("OutCsvFile()", e.Message);
                    MessageBox.Show(e.Message, "エクスポート", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }

        }
        /// <summary>
        /// Turns DESC output for one table into a TableData table in ds, one row per column, which
        /// replaces all existing tables in ds. ds must be non-null. Errors are stored and logged,
        /// leaving ds with the tables built so far.
        /// </summary>
        public override void GetTableData(string table, ref DataSet ds)
        {
            DataSet ds2 = new DataSet();
            try
            {
                // DESC gives, in order, Field, Type, Null, Key, Default and Extra, which the loop
                // reads by position.
                ds2 = MySqlHelper.ExecuteDataset(dbcon,"Desc `"+table+"` ");
                DataTable dt = new DataTable("TableData");
                ds.Tables.Clear();
                ds.Tables.Add(dt);
                dt.Columns.Add("NAME", typeof(string));
                dt.Columns.Add("TYPE", typeof(string));
                dt.Columns.Add("INPUT", typeof(Int16));
                dt.Columns.Add("FIELD_SIZE", typeof(System.Int64));
                dt.Columns.Add("PKFLAG", typeof(Int16));
                dt.Columns.Add("xprec", typeof(Int16));
                dt.Columns.Add("xscale", typeof(Int16));
                dt.Columns.Add("COLUMN_DEFAULT", typeof(string));
                dt.Columns.Add("IS_IDENTITY", typeof(Int16));
                dt.Columns.Add("PARAM", typeof(string));
                dt.Columns.Add("UNSIGNED", typeof(Int16));
                dt.Columns.Add("ZEROFILL", typeof(Int16));
                foreach (DataRow descRow in ds2.Tables[0].Rows)
                {
                    DataRow row = dt.NewRow();
                    row["NAME"] = descRow.ItemArray[0];
                    string type = descRow.ItemArray[1].ToString();
                    row["UNSIGNED"] = 0;
                    row["ZEROFILL"] = 0;
                    // SetType fills TYPE, FIELD_SIZE, xprec, xscale, PARAM and possibly UNSIGNED
                    // and ZEROFILL from the type text.
                    SetType(type, ref row);
                    // INPUT is 1 for NOT NULL columns and 0 when the column allows NULL; the
                    // string values are converted to the Int16 columns by the DataRow.
                    row["INPUT"] = descRow.ItemArray[2].Equals("YES")?"0":"1";
                    // Only the PRI key marker counts; UNI and MUL give 0.
                    row["PKFLAG"] = descRow.ItemArray[3].Equals("PRI") ? "1" : "0";
                    row["COLUMN_DEFAULT"] = descRow.ItemArray[4];
                    // IS_IDENTITY is 1 only when Extra is exactly "auto_increment".
                    row["IS_IDENTITY"] = descRow.ItemArray[5].Equals("auto_increment") ? "1" : "0";

                    dt.Rows.Add(row);
                }
            }
            catch (System.Exception e)
            {
                manager.Instance.ErrorMsg = e.Message;
                MessageLog.Instance.LogOut("SqlServer.GetTableData()", e.Message);
            }
        }
        /// <summary>
        /// Splits a DESC type string into words and sets size, precision and flags on the row. A
        /// type not listed leaves TYPE unset.
        /// </summary>
        void SetType(string type,ref DataRow data_row)
        {
            // Parens and commas become spaces, so "int(11) unsigned zerofill" gives the words int,
            // 11, an empty word, unsigned and zerofill, which is why unsigned is read at index 3
            // and zerofill at index 4.
            string replace = Regex.Replace(type, "[(,)]", " ");
            string[] datas = replace.Split(' ');
            data_row["xprec"] = "0";
            data_row["xscale"] = "0";
            data_row["FIELD_SIZE"] = "0";
            // Matching ignores case, but the original spelling is stored in TYPE.
            switch (datas[0].ToUpper())
            {
                case ("BIT"):
                case ("CHAR"):
                case ("VARCHAR"):
                case ("TINYTEXT"):
                    data_row["TYPE"] = datas[0];
                    data_row["FIELD_SIZE"] = "255";
                    break;
                case ("TEXT"):
                    data_row["TYPE"] = datas[0];
                    data_row["FIELD_SIZE"] = "65535";
                    break;
                case ("LONGTEXT"):
                    data_row["TYPE"] = datas[0];
                    // 4294967295 equals 2^32-1, which the Int64 FIELD_SIZE column holds.
                    data_row["FIELD_SIZE"] = "4294967295";
                    break;
                case ("INT"):
                case ("INTEGER"):
                case ("TINYINT"):
                case ("SMALLINT"):
                case ("MEDIUMINT"):
                case ("BIGINT"):
                    data_row["TYPE"] = datas[0];
                    // "int(11)" gives the display width 11. A plain "int" has none.
                    if (type.Contains("("))
                    {
                        data_row["xprec"] = datas[1];
                    }
                    // The index checks skip the flags when the type has no such words.
                    if (datas.Length > 3)
                    {
                        data_row["UNSIGNED"] = datas[3].Equals("unsigned")?"1":"0";
                    }
                    if (datas.Length > 4)
                    {
                        data_row["ZEROFILL"] = datas[4].Equals("zerofill") ? "1" : "0";
                    }
                    break;
                case ("REAL"):
                case ("DOUBLE"):
                case ("FLOAT"):
                    data_row["TYPE"] = datas[0];
                    // "double(10,2)" gives 10 and 2. A plain "float" or "double" gives neither.
                    if (type.Contains("("))
                    {
                        data_row["xprec"] = datas[1];
                        data_row["xscale"] = datas[2];
                    }
                    break;
                // "decimal(10,2)" gives the words decimal, 10 and 2, so xprec becomes 10 and
                // xscale 2.
                case ("DECIMAL"):
                case ("NUMERIC"):
                    data_row["TYPE"] = datas[0];
                    data_row["xprec"] = datas[1];
                    data_row["xscale"] = datas[2];
                    break;
                case ("ENUM"):
                case ("SET"):
                    data_row["TYPE"] = datas[0];
                    data_row["FIELD_SIZE"] = "0";
                    // Here only parens are replaced, keeping the commas, so "enum('a','b')" gives
                    // "'a','b'" as the second word and it is stored as PARAM.
                    replace = Regex.Replace(type, "[()]", " ");
                    string[] datas2 = replace.Split(' ');
                    data_row["PARAM"] = datas2[1];
                    break;
                case ("BLOB"):
                    data_row["TYPE"] = datas[0];
                    data_row["FIELD_SIZE"] = "65535";
                    break;
                case ("TINYBLOB"):
                    data_row["TYPE"] = datas[0];
                    data_row["FIELD_SIZE"] = "255";
                    break;
                case ("MEDIUMTEXT"):
                case ("MEDIUMBLOB"):
                    data_row["TYPE"] = datas[0];
                    data_row["FIELD_SIZE"] = "16777215";
                    break;
                case ("LONGBLOB"):
                    data_row["TYPE"] = datas[0];
                    data_row["FIELD_SIZE"] = "4294967295";
                    break;
                case ("DATE"):
                    data_row["TYPE"] = datas[0];
                    data_row["FIELD_SIZE"] = "10";
                    break;
                case ("TIME"):
                    data_row["TYPE"] = datas[0];
                    data_row["FIELD_SIZE"] = "8";
                    break;
                case ("TIMESTAMP"):
                case ("DATETIME"):
                    data_row["TYPE"] = datas[0];
                    data_row["FIELD_SIZE"] = "18";
                    break;
                case ("YEAR"):
                    data_row["TYPE"] = datas[0];
                    data_row["FIELD_SIZE"] = "4";
                    break;
                // "varbinary(16)" stores 16 as FIELD_SIZE.
                case ("BINARY"):
                case ("VARBINARY"):
                    data_row["TYPE"] = datas[0];
                    data_row["FIELD_SIZE"] = datas[1];
                    break;
            }
        }

        /// <summary>
        /// Loads a comma-separated file into TableName inside a transaction, optionally deleting
        /// all existing rows first, and returns 1 on success, 0 on failure; the progress bar only
        /// shows that work is going on.
        /// </summary>
        public override int InCsvFile(string TableName, string FileName, Boolean delflag, manager.DataFileType filetype,ToolStripProgressBar progressBar)
        {
            string qry;
            string qry2="";
            Result = false;
            try
            {
                manager.Instance.ErrorMsg = output = "";
                WorkerFlag = true;
                FileName = FileName.Replace("\\", "/");
                // LOAD DATA INFILE reads the file on the MySQL server's file system, so the path
                // must be one the server can open.
                qry = string.Format("LOAD DATA INFILE '{0}' INTO TABLE {1} FIELDS TERMINATED BY \",\" LINES TERMINATED BY \"\r\n\"", MySqlHelper.EscapeString(FileName),TableName);

                // The load runs on a worker thread so the UI can keep pumping messages; the
                // completed handler clears WorkerFlag to end the wait loop below.
                BackgroundWorker bgWorker = new BackgroundWorker();
                bgWorker.WorkerReportsProgress = true;
                bgWorker.DoWork += new DoWorkEventHandler(bgWorker_InCsvFile);
                bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);

                // The transaction must begin before the delete and before the worker starts,
                // because the worker runs its load through mysqlTran.
                BeginTransaction();
                // The delete runs in the same transaction, so a failed load rolls it back and the
                // old rows remain.
                if (delflag)
                {
                    qry2 = string.Format("delete from {0}", TableName);
                    Tran_Execute(qry2);
                }
                bgWorker.RunWorkerAsync(qry);
                WorkerFlag = true;

                // Waits for the worker on the UI thread: every 500 ms the bar moves one step,
                // going back to 0 when it reaches 100, and DoEvents lets the completed event,
                // raised on this thread, be handled.
                while (true == WorkerFlag)
                {
                    //メッセージループ
                    if (++progressBar.Value >= 100)
                    {
                        progressBar.Value = 0;
                    }
                    Thread.Sleep(500);
                    Application.DoEvents();
                }
                // A failure in the worker sets Result to false and the method returns 0; the
                // delete and any partial load are then rolled back.
                if (Result)
                {
                    Commit();
                }
                else
                {
                    Rollback();
                }
                progressBar.Value = 100;
            }
            catch (System.Exception e)
            {
                // If an exception happens while the transaction is open, it is rolled back here;
                // the worker's error message is kept if one was already stored.
                if (mysqlTran != null)
                {
                    Rollback();
                }
                if (manager.Instance.ErrorMsg.Length == 0)
                {
                    manager.Instance.ErrorMsg = e.Message;
                }
                Result = false;
            }

            return Result ? 1 : 0;
        }
        /// <summary>
        /// Set before the worker starts and cleared only by bgWorker_RunWorkerCompleted; InCsvFile
        /// loops while it is true.
        /// </summary>
        Boolean WorkerFlag = false;
        /// <summary>
        /// Written by the worker thread and read by InCsvFile after WorkerFlag clears, to choose
        /// between Commit and Rollback.
        /// </summary>
        bool Result;

        /* ************************************************************************ */
        /* C#での別スレッドでの実行：バックグランドワーカー 描画スレッドへの成果報告    */
        /* ************************************************************************ */
        private void bgWorker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            //処理の完了をフォームに表明する
            WorkerFlag = false;
            // The worker never sets e.Result, so the stored error from bgWorker_InCsvFile is
            // normally left as it is.
            if (e.Result != null)
            {
                manager.Instance.ErrorMsg = e.Result.ToString();
            }
        }

        /// <summary>
        /// Runs on the worker thread; sends the LOAD DATA statement through the transaction command
        /// so it joins the open transaction, and records success or the error message.
        /// </summary>
        private void bgWorker_InCsvFile(object sender, DoWorkEventArgs e)
        {
            try
            {
                string qry = (string)e.Argument;
                // Reusing mysqlTran's command means this needs BeginTransaction to have run, as
                // InCsvFile makes sure it does.
                mysqlTran.CommandText = qry;
                mysqlTran.ExecuteNonQuery();
                Result = true;
            }
            catch (System.Exception ex)
            {
                Result = false;
                manager.Instance.ErrorMsg = ex.Message;
            }
        }
    }
}

/*
 * Builds the description of one table: each row that GetTableData returns becomes a FiledData,
 * kept in result order, and MainForm uses that same order for the grid columns. Each FiledData
 * maps the column's type name first to a CoulmnType and then to a CtrlNo, and finally creates its
 * MasterText editor. That editor reads CtrlNo and input, so both must be set before it is made.
 */
using MasterMaintenance.Controls;
using System;
using System.Collections.Generic;
using System.Data;

namespace MasterMaintenance
{
    /// <summary>
    /// 1テーブル分のマスター情報
    /// </summary>
    public class Master
    {
        public string TableName;
        /// <summary>
        /// テーブルのコメント(無い時は"")
        /// </summary>
        public string EntityName;
        /// <summary>
        /// テーブルの列順の項目
        /// </summary>
        public Fileds fileds = new Fileds();

        public Master(string tableName, string entityName)
        {
            TableName = tableName;
            EntityName = (entityName == null) ? "" : entityName;
            DataSet ds = new DataSet();
            manager.Instance.DBManager.GetTableData(tableName, ref ds);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                fileds.Add(new FiledData(row));
            }
        }
    }

    /// <summary>
    /// 項目リスト
    /// </summary>
    public class Fileds : List<FiledData>
    {
    }

    /// <summary>
    /// 1項目の情報と入力コントロール
    /// </summary>
    public class FiledData
    {
        public string Name;
        public CoulmnType ctype = CoulmnType.None;
        public CtrlNo CtrlNo = CtrlNo.NotCtrl;
        public bool pkflag;
        public bool ident;
        /// <summary>
        /// 必須入力(NOT NULL)
        /// </summary>
        public bool input;
        /// <summary>
        /// The editor created in the constructor; MainForm adds it to the field panel and fills it
        /// when a row is selected.
        /// </summary>
        public MasterText Ctrl;

        public FiledData(DataRow row)
        {
            Name = row["NAME"].ToString();
            // A flag is true only for the value 1; Convert.ToInt32 throws on DBNull, so these
            // metadata columns must not be null.
            pkflag = Convert.ToInt32(row["PKFLAG"]) == 1;
            ident = Convert.ToInt32(row["IS_IDENTITY"]) == 1;
            input = Convert.ToInt32(row["INPUT"]) == 1;
            // Lowercasing lets INT or Int match the cases below.
            SetType(row["TYPE"].ToString().ToLower(), Convert.ToInt32(row["xprec"]));
            // Must come last, because the MasterText constructor reads the CtrlNo and input values
            // set above.
            Ctrl = new MasterText(this, row["PARAM"].ToString());
        }

        /// <summary>
        /// 入力コントロールの値
        /// </summary>
        public object GetData()
        {
            // Passes through to the editor, so the value's type follows CtrlNo: a bool, the
            // selected value, a date string or null, bytes, or text.
            return Ctrl.GetData();
        }

        /// <summary>
        /// GetTableDataの型名から列項目とコントロールを決める
        /// </summary>
        void SetType(string type, int xprec)
        {
            // A type name that is not listed leaves ctype at None, which becomes a read-only text
            // box below.
            switch (type)
            {
                case ("bit"):
                    ctype = CoulmnType.Bit;
                    break;
                case ("tinyint"):
                    // tinyint(1)はboolとして読まれる
                    ctype = (xprec == 1) ? CoulmnType.Bit : CoulmnType.Byte;
                    break;
                case ("smallint"):
                    ctype = CoulmnType.Int16;
                    break;
                case ("mediumint"):
                    ctype = CoulmnType.Int24;
                    break;
                case ("int"):
                case ("integer"):
                    ctype = CoulmnType.Int32;
                    break;
                case ("bigint"):
                    ctype = CoulmnType.Int64;
                    break;
                case ("float"):
                    ctype = CoulmnType.Float;
                    break;
                case ("double"):
                case ("real"):
                    ctype = CoulmnType.Double;
                    break;
                case ("decimal"):
                case ("numeric"):
                    ctype = CoulmnType.Decimal;
                    break;
                case ("char"):
                    ctype = CoulmnType.Char;
                    break;
                case ("varchar"):
                case ("tinytext"):
                case ("text"):
                case ("mediumtext"):
                case ("longtext"):
                // time and year are kept as plain text, not as dates.
                case ("time"):
                case ("year"):
                    ctype = CoulmnType.Text;
                    break;
                case ("date"):
                case ("datetime"):
                    ctype = CoulmnType.DateTime;
                    break;
                case ("timestamp"):
                    ctype = CoulmnType.Timestamp;
                    break;
                case ("tinyblob"):
                case ("blob"):
                case ("mediumblob"):
                case ("longblob"):
                case ("binary"):
                case ("varbinary"):
                    ctype = CoulmnType.Binary;
                    break;
                case ("enum"):
                    ctype = CoulmnType.Enum;
                    break;
                case ("set"):
                    ctype = CoulmnType.Set;
                    break;
            }
            // The numeric types, Byte through Decimal, have no case of their own and fall to the
            // default numeric text box; Timestamp, like None, gets no editable control.
            switch (ctype)
            {
                case (CoulmnType.Bit):
                    CtrlNo = CtrlNo.CheckBox;
                    break;
                case (CoulmnType.Char):
                case (CoulmnType.Text):
                    CtrlNo = CtrlNo.TextboxString;
                    break;
                case (CoulmnType.DateTime):
                    CtrlNo = CtrlNo.Timepicker;
                    break;
                case (CoulmnType.Binary):
                    CtrlNo = CtrlNo.PictureBox;
                    break;
                case (CoulmnType.Enum):
                case (CoulmnType.Set):
                    // Both enum and set use a drop-down whose values come from PARAM.
                    CtrlNo = CtrlNo.ComboBox;
                    break;
                case (CoulmnType.None):
                case (CoulmnType.Timestamp):
                    CtrlNo = CtrlNo.NotCtrl;
                    break;
                default:
                    CtrlNo = CtrlNo.TextboxInt;
                    break;
            }
        }
    }
}

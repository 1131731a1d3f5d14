/*
 * Wraps the editor for one table column: the column's CtrlNo, fixed in the constructor, picks the
 * inner WinForms control, and GetData and SetData switch on the same value, so each cast back to
 * that control holds. For enum and set columns, the comma-separated PARAM values become a UNION
 * ALL query that is handed, with the drop-down, to the shared DbManager. Picture columns keep the
 * raw bytes last given to SetData, so GetData returns exactly those bytes and not a re-encoded
 * image.
 */
using MasterMaintenance.DB;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MasterMaintenance.Controls
{
    /// <summary>
    /// 1項目の入力コントロール。項目のCtrlNoで中のコントロールが決まる
    /// </summary>
    public class MasterText : UserControl
    {
        private readonly CtrlNo ctrlNo;
        /// <summary>
        /// Created once to match ctrlNo and docked to fill this control; every later cast in
        /// GetData and SetData relies on that pairing.
        /// </summary>
        private readonly Control inner;
        /// <summary>
        /// 読み込んだバイナリ(PictureBox用)
        /// </summary>
        private byte[] binary = null;

        public MasterText(FiledData fdata, string param)
        {
            ctrlNo = fdata.CtrlNo;
            Size = new Size(200, 24);
            switch (ctrlNo)
            {
                case (CtrlNo.CheckBox):
                    inner = new CheckBox();
                    break;
                case (CtrlNo.ComboBox):
                    inner = new ComboBox();
                    ((ComboBox)inner).DropDownStyle = ComboBoxStyle.DropDownList;
                    break;
                case (CtrlNo.Timepicker):
                    DateTimePicker picker = new DateTimePicker();
                    picker.Format = DateTimePickerFormat.Custom;
                    picker.CustomFormat = "yyyy/MM/dd HH:mm:ss";
                    // Only a column that is not required gets a check box, so its date can be left
                    // unset; while that box is cleared, GetData returns null.
                    picker.ShowCheckBox = !fdata.input;
                    inner = picker;
                    break;
                case (CtrlNo.PictureBox):
                    inner = new PictureBox();
                    ((PictureBox)inner).SizeMode = PictureBoxSizeMode.Zoom;
                    Size = new Size(200, 80);
                    break;
                default:
                    inner = new TextBox();
                    ((TextBox)inner).ReadOnly = (ctrlNo == CtrlNo.NotCtrl);
                    break;
            }
            inner.Dock = DockStyle.Fill;
            Controls.Add(inner);
            if (ctrlNo == CtrlNo.ComboBox)
            {
                // PARAMは定義の値リスト('a','b')なので、各値を値と表示にする
                string[] values = param.Split(',');
                for (int i = 0; i < values.Length; i++)
                {
                    // For PARAM 'a','b' this gives SELECT 'a' AS value, 'a' AS text and SELECT 'b'
                    // AS value, 'b' AS text, which are then joined with UNION ALL.
                    values[i] = string.Format("SELECT {0} AS value, {0} AS text", values[i]);
                }
                string sql = string.Join(" UNION ALL ", values);
                manager.Instance.DBManager.SqlToComboBox(ref sql, (ComboBox)inner);
            }
        }

        /// <summary>
        /// コントロールの値を返す
        /// </summary>
        public object GetData()
        {
            switch (ctrlNo)
            {
                case (CtrlNo.CheckBox):
                    return ((CheckBox)inner).Checked;
                case (CtrlNo.ComboBox):
                    return ((ComboBox)inner).SelectedValue;
                case (CtrlNo.Timepicker):
                    DateTimePicker picker = (DateTimePicker)inner;
                    // Returns null only when the check box is shown and cleared; otherwise it
                    // returns a string in yyyy-MM-dd HH:mm:ss form, not the slash format the
                    // picker displays.
                    if (picker.ShowCheckBox && !picker.Checked)
                    {
                        return null;
                    }
                    return picker.Value.ToString("yyyy-MM-dd HH:mm:ss");
                case (CtrlNo.PictureBox):
                    return binary;
                default:
                    return inner.Text;
            }
        }

        /// <summary>
        /// グリッドのセルの値を設定する(DBNullは空にする)
        /// </summary>
        public void SetData(object value)
        {
            bool empty = (value == null || value == DBNull.Value);
            switch (ctrlNo)
            {
                case (CtrlNo.CheckBox):
                    ((CheckBox)inner).Checked = !empty && Convert.ToBoolean(value);
                    break;
                case (CtrlNo.ComboBox):
                    if (empty)
                    {
                        // 一度目は先頭の行に戻されることがあるので二度設定する
                        ((ComboBox)inner).SelectedIndex = -1;
                        ((ComboBox)inner).SelectedIndex = -1;
                    }
                    else
                    {
                        ((ComboBox)inner).SelectedValue = value.ToString();
                    }
                    break;
                case (CtrlNo.Timepicker):
                    DateTimePicker picker = (DateTimePicker)inner;
                    if (!empty)
                    {
                        // Value is a non-nullable DateTime, so on an empty value the previous date
                        // stays and only Checked is cleared.
                        picker.Value = Convert.ToDateTime(value);
                    }
                    picker.Checked = !empty;
                    break;
                case (CtrlNo.PictureBox):
                    binary = empty ? null : (byte[])value;
                    ((PictureBox)inner).Image = null;
                    // Image.FromStream throws ArgumentException for bytes that are not an image;
                    // the box then stays blank because the image was cleared first, while binary
                    // still holds the bytes for GetData.
                    try
                    {
                        if (binary != null)
                        {
                            ((PictureBox)inner).Image = Image.FromStream(new MemoryStream(binary));
                        }
                    }
                    catch (ArgumentException)
                    {
                        // 画像でないバイナリは表示しない
                    }
                    break;
                default:
                    // Other values are shown through Convert.ToString, so 200 becomes "200"; an
                    // empty value gives an empty box.
                    inner.Text = empty ? "" : Convert.ToString(value);
                    break;
            }
        }
    }
}

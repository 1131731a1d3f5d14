using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace MasterMaintenance.DB
{
    #region インターフェイス
    /// <summary>
    /// IDataPageRetrieverインターフェイス
    /// </summary>
    public interface IDataPageRetriever
    {
        // Contains the logic to retrieve a page.
        // Expects the lower page boundary and the number of rows per page.
        // Returns a DataTable that contains the page.
        System.Data.DataTable SupplyPageOfData(int lowerPageBoundary, int rowsPerPage);
    }
    #endregion
}

namespace MasterMaintenance
{
    #region EnumItem
    /// <summary>
    /// 列項目Enum
    /// </summary>
    public enum CoulmnType
    {
        /// <summary>
        /// Members after None take implicit values counting up from 1, so Bit is 1 and Enum is 22.
        /// Inserting or reordering a member shifts every later value, which changes any number
        /// already saved or compared.
        /// </summary>
        None = 0,
        Bit,
        Byte,
        Int16,
        Int24,
        Int32,
        Int64,
        Float,
        Double,
        Text,
        nText,
        Xml,
        Char,
        Money,
        SmallMoney,
        Decimal,
        Real,
        DateTime,
        SmallDateTime,
        Binary,
        Timestamp,
        Set,
        Enum
    };

    /// <summary>
    /// コントロールNOEnum
    /// </summary>
    public enum CtrlNo
    {
        /// <summary>
        /// Values are implicit, as above: Textbox is 1 and dummy is 9. Add new members only at the
        /// end.
        /// </summary>
        NotCtrl = 0,
        Textbox,
        TextboxInt,
        TextboxString,
        CheckBox,
        ComboBox,
        ListBox,
        Timepicker,
        PictureBox,
        dummy
    };

    /// <summary>
    /// 入力チェック種類Enum
    /// </summary>
    public enum InputCheckedKind : uint
    {
        /// <summary>
        /// Values are explicit and unsigned. Each must stay unique, and a new kind takes the next
        /// free number, 16.
        /// </summary>
        None = 0,
        FullSize = 1,
        Integer = 2,
        FullSizeKatakana = 3,
        HalfSizeKatakana = 4,
        Hiragana = 5,
        ZipCode = 6,
        Decimal = 7,
        Tel = 8,
        Currency = 9,
        PadLeft = 10,
        MMDD = 11,
        PassWord = 12,
        String = 13,
        Limitation = 14,
        Double = 15
    };

    /// <summary>
    /// 入力チェックタイミングEnum
    /// </summary>
    public enum InputCheckedTiming : uint
    {
        None = 0,
        Validating = 1,
        Application = 2
    };
    #endregion
}

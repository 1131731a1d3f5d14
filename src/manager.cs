/*
 * One shared instance holds the database manager that every class reaches through Instance,
 * installed by MainForm_Load, and the error message that MainForm shows after a failed CSV import.
 */
using MasterMaintenance.DB;

namespace MasterMaintenance
{
    /// <summary>
    /// アプリケーション全体で共有する管理クラス
    /// </summary>
    public class manager
    {
        /// <summary>
        /// 取込ファイル種類Enum
        /// </summary>
        public enum DataFileType
        {
            Csv
        };

        private static readonly manager instance = new manager();

        public static manager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 直前のエラーメッセージ(nullにしない)
        /// </summary>
        public string ErrorMsg = "";

        /// <summary>
        /// 使用中のデータベース
        /// </summary>
        public DbManager DBManager;
    }
}

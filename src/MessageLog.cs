/*
 * Appends timestamped lines to MasterMaintenance.log in the application's base directory through
 * one shared instance; the lock serialises concurrent writers, and the message parts are joined
 * with single spaces.
 */
using System;
using System.IO;

namespace MasterMaintenance
{
    /// <summary>
    /// ログ出力クラス
    /// </summary>
    public class MessageLog
    {
        private static readonly MessageLog instance = new MessageLog();
        private readonly string logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MasterMaintenance.log");

        public static MessageLog Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 時刻を付けて1行追記する
        /// </summary>
        public void LogOut(params string[] msgs)
        {
            lock (this)
            {
                File.AppendAllText(logFile, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss ") + string.Join(" ", msgs) + Environment.NewLine);
            }
        }
    }
}

using MasterMaintenance.DB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MasterMaintenance.Tests
{
    /// <summary>
    /// Answers every modal dialog that the code under test opens, so that none waits for a click:
    /// a file dialog gets FileName and is accepted, a message box is accepted (OK or Yes).
    /// Each answered dialog's caption is recorded.
    /// </summary>
    static class Dialogs
    {
        public static string FileName = "";
        public static readonly List<string> Captions = new List<string>();

        static Dialogs()
        {
            Thread watcher = new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(100);
                    try
                    {
                        foreach (Form f in new ArrayList(Application.OpenForms))
                        {
                            f.BeginInvoke(new Action(() => Answer(f)));
                        }
                    }
                    catch (Exception)
                    {
                        // a form came or went meanwhile: look again
                    }
                }
            });
            watcher.IsBackground = true;
            watcher.Start();
        }

        static void Answer(Form f)
        {
            if (!f.Modal || !f.Visible || f.DialogResult != DialogResult.None)
            {
                return;
            }
            Captions.Add(f.Text);
            foreach (Control c in f.Controls)
            {
                if (c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
                {
                    c.Text = FileName;
                }
            }
            ((Button)f.AcceptButton).PerformClick();
        }
    }

    /// <summary>
    /// Each test starts on a new connection, the way the program opens it, and a fresh table item.
    /// </summary>
    public abstract class DbTest
    {
        protected readonly DbManager db;

        protected DbTest()
        {
            Dialogs.Captions.Clear();
            manager.Instance.ErrorMsg = "";
            manager.Instance.DBManager = db = new MySQL();
            db.Open();
            db.Execute("DROP TABLE IF EXISTS item");
            db.Execute("CREATE TABLE item (id int(11) NOT NULL AUTO_INCREMENT PRIMARY KEY, code varchar(10) NOT NULL, price decimal(10,2), flag tinyint(1), kind enum('a','b'), born date) COMMENT='商品'");
            db.Execute("INSERT INTO item (code, price, flag, kind, born) VALUES ('A1', 100.50, 1, 'a', '2000-01-02'), ('B2', 200, 0, 'b', NULL)");
        }
    }
}

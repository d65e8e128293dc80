/*
 * Drives the bill export window as a user would, over rows first written through
 * DynamicItems.SqliteDbService under a wallet key unique to each test instance. Open builds and
 * shows the form, and Get reads its private fields by reflection. Click calls a private mouse
 * handler directly while a WinForms timer answers the modal message box or save dialog it opens.
 * Search results are compared as ordinal-sorted txid lists, so the checks hold whatever order the
 * grid uses. The tests cover search filters, date rules, amount conversion per coin group, the xls
 * export and closing once the parent process ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using NPOI.HSSF.UserModel;
using Xunit;
using Zallevan.BaseControls.Controls;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Globals;
using Bef = Zallevan.BillExportForm.BillExportForm;

namespace Zallevan.Tests
{
    /// <summary>B1-B4: the bill export window as Program.Main builds it, over rows stored by SqliteDbService.</summary>
    public class BillExportFormTests
    {
        /// <summary>
        /// Private instance members of the form, its dialogs and FileDialog, all reached by
        /// reflection.
        /// </summary>
        const BindingFlags NP = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Yesterday at 12:00, the default stamp for stored rows. It falls on the date the pickers
        /// start with, as B1 checks, so a plain Search finds these rows.
        /// </summary>
        static readonly DateTime Noon = DateTime.Today.AddDays(-1).AddHours(12);
        /// <summary>
        /// Rows from earlier tests stay in the database. A fresh wallet key for each instance keeps
        /// them out of the results, since the search filters on wallet (see "otherWallet" in B2).
        /// </summary>
        readonly string wallet = "W" + Guid.NewGuid().ToString("N");

        public BillExportFormTests()
        {
            TestEnv.Init();
            // what the client saved from the supported coins: a main coin's precision
            DynamicItems.ContractDataDictionary["60@60"] = new ContractData { apiCoinType = "60@60", decimals = "18" };
        }

        // One row of this test's wallet, stamped yesterday noon unless ts is given.
        void Store(string tx, int status = 1, int type = 1, int bt = 0, string plan = "", string coin = "60@60",
            string amount = "1500000000000000000", string fee = "21000000000000", long ts = 0, string w = null)
        {
            // The out flag from the insert is not checked.
            bool n;
            DynamicItems.SqliteDbService.InsertDataToTransactionRecord(new List<GeneralTransaction> { new GeneralTransaction {
                // The address is "to-" plus the txid, which lets the to-address search find a row
                // by a known value ("to-w0").
                guid = Guid.NewGuid().ToString("N"), walletPubKey = w ?? wallet, apiCoinType = coin, txId = tx, address = "to-" + tx,
                amount = amount, fee = fee, status = status, type = type, businessType = bt, planId = plan, tradeId = "T" + tx,
                createTimestamp = (ts == 0 ? Methods.GetTimeStamp(Noon) : ts).ToString() } }, out n);
        }

        Bef Open(string coin = "60@60", int group = 10001, int decimals = 18, int parent = -1)
        {
            // The arguments run coin, name, decimals, group, wallet and parent process id. A
            // parent of -1 is the default and B4 passes a real pid.
            var f = new Bef(coin, "ETH", decimals, group, wallet, parent);
            f.Show();
            return f;
        }

        static T Get<T>(Bef f, string field) { return (T)typeof(Bef).GetField(field, NP).GetValue(f); }
        static List<ExportTransactionData> Shown(Bef f) { return Get<List<ExportTransactionData>>(f, "exportTransactionDatas"); }
        /// <summary>
        /// Ordinal sort, so for example rows out and in always give "in,out" whatever order the
        /// grid holds them in.
        /// </summary>
        static string Txids(Bef f) { return string.Join(",", Shown(f).Select(r => r.txid).OrderBy(t => t, StringComparer.Ordinal)); }

        // Left-clicks through a private handler, answering the dialogs it opens (save dialog: savePath; message box: OK).
        // Returns the message box text, or null when none showed.
        static string Click(Bef f, string handler, string savePath = null)
        {
            string said = null;
            // The handler blocks inside ShowDialog, whose modal loop still runs this UI-thread
            // timer. So each 50 ms tick can find the open dialog and answer it.
            var t = new System.Windows.Forms.Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                // ToList takes a snapshot first, because closing a form changes
                // Application.OpenForms during the loop.
                foreach (var d in Application.OpenForms.Cast<Form>().Where(x => x.Modal).ToList())
                    if (d.GetType().Name == "MessageBoxForm") { said = (string)d.GetType().GetField("msgbox_text", NP).GetValue(d); d.Close(); }
                    else
                    {
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", NP).GetValue(DynamicItems.PubSaveFileDialog)).Text = savePath;
                        ((Button)typeof(FileDialog).GetField("openSaveButton", NP).GetValue(DynamicItems.PubSaveFileDialog)).PerformClick();
                    }
            };
            t.Start();
            // The handler is called with a left single click, the arguments a real mouse click
            // would give. The finally block disposes the timer so it stops answering dialogs once
            // the handler returns.
            try { typeof(Bef).GetMethod(handler, NP).Invoke(f, new object[] { f, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) }); }
            finally { t.Dispose(); }
            return said;
        }

        static string Search(Bef f) { return Click(f, "btnSearch_MouseClick"); }

        [Fact]
        public void B1_OpensWithLocalizedTitleListsColumnsAndYesterday()
        {
            using (var f = Open())
            {
                // the title from the shipped LanguageInfo.json
                Assert.Contains(Get<BaseFormHeader>(f, "baseFormHeader1").HeaderTitle, new[] { "账单导出", "Bill export" });
                // Item counts of the status, type and business type choices, in that order.
                Assert.Equal(new[] { 4, 3, 9 }, new[] { "comboBoxStatus", "comboBoxType", "comboBoxBusinessType" }.Select(n => Get<RandComboBoxEdit>(f, n).RandItems.Count));
                Assert.Equal("coinName,planId,txid,tradeId,address,amount,fee,createTime,type,noteStr,memo,status",
                    string.Join(",", Get<GridView>(f, "gridView1").VisibleColumns.Select(c => c.FieldName)));
                Assert.All(new[] { "randDateEdit1", "randDateEdit2" }, n => Assert.Equal(Noon.Date, Get<RandDateEdit>(f, n).DateTime.Date));
            }
            // Program.Main ends at once with no argument or fewer than seven values.
            var main = typeof(Bef).Assembly.GetType("Zallevan.BillExportForm.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            // The second argument set is one string of six comma-separated values, fewer than
            // seven. Running Main on a task with a five-second wait turns a window that stays open
            // into a failed assertion instead of a hung test.
            foreach (var args in new[] { new string[0], new[] { "60@60,ETH,18,10001," + wallet + ",BillExport" } })
                Assert.True(Task.Run(() => main.Invoke(null, new object[] { args })).Wait(5000));
        }

        [Fact]
        public void B2_SearchShowsThisWalletsCoinInTheRangeConvertedAndCounted()
        {
            // Only "in" and "out" match this wallet, coin 60@60 and yesterday. "old" is two days
            // back, "otherCoin" is on 60@61, and "otherWallet" has another key.
            Store("in");
            Store("out", status: 2, type: 2, amount: "250000000000000000");
            Store("old", ts: Methods.GetTimeStamp(Noon.AddDays(-2)));
            Store("otherCoin", coin: "60@61");
            Store("otherWallet", w: "W" + Guid.NewGuid().ToString("N"));
            using (var f = Open())
            {
                Assert.Null(Search(f));
                Assert.Equal("in,out", Txids(f));
                Assert.Equal("2", Get<Label>(f, "lblCount").Text);
                var r = Shown(f).Single(x => x.txid == "out");
                // The amount 250000000000000000 / 10^18 = 0.25 is shown as "-0.25000000", signed
                // because type 2 is an outgoing transfer. The fee 21000000000000 / 10^18 gives
                // "0.00002100", and status 2 shows as a failed transaction.
                Assert.Equal(new[] { "ETH", "-0.25000000", "0.00002100", Noon.ToString("yyyy-MM-dd HH:mm"), Methods.GetLanguage("TransOut"), Methods.GetLanguage("TransactionFailed") },
                    new[] { r.coinName, r.amount, r.fee, r.createTime, r.type, r.status });
                // Moving the start date two days back brings "old" into the range, with nothing
                // else changed.
                Get<RandDateEdit>(f, "randDateEdit1").DateTime = Noon.AddDays(-2);
                Search(f);
                Assert.Equal("in,old,out", Txids(f));
            }
        }

        [Fact]
        public void SearchChoices_EachStatusTypeBusinessTypeAndToAddress()
        {
            // Positional arguments are txid, status, type, business type and plan.
            Store("s1"); Store("s9", 9, 2, 1); Store("w0", 0, 2, 2, "DF1"); Store("w8", 8, 1, 7, "AU1"); Store("r11", 11, 2, 3);
            Store("f2", 2, 2, 8, "X"); Store("f10", 10, 2, 5); Store("f12", 12, 1, 6); Store("f13", 13, 2, 10); Store("c4", 1, 2, 4);
            Store("x14", 14); Store("p9", 1, 1, 9, "P"); // never shown: status 14, business type 9 with a plan
            // Each case is a combo name, the index chosen, and the sorted txids expected with only
            // that choice set.
            var cases = new[] {
                ("comboBoxStatus", 1, "c4,r11,s1,s9"),
                ("comboBoxStatus", 2, "w0,w8"), ("comboBoxStatus", 3, "f10,f12,f13,f2"),
                ("comboBoxType", 1, "f12,s1,w8"), ("comboBoxType", 2, "c4,f10,f13,f2,r11,s9,w0"),
                ("comboBoxBusinessType", 1, "s1"), ("comboBoxBusinessType", 2, "s9"), ("comboBoxBusinessType", 3, "w0"),
                ("comboBoxBusinessType", 4, "r11,w8"), ("comboBoxBusinessType", 5, "c4,f2"), ("comboBoxBusinessType", 6, "f12"),
                ("comboBoxBusinessType", 7, "f10"), ("comboBoxBusinessType", 8, "f13") };
            using (var f = Open())
            {
                foreach (var c in cases)
                {
                    foreach (var n in new[] { "comboBoxStatus", "comboBoxType", "comboBoxBusinessType" })
                        Get<RandComboBoxEdit>(f, n).SelectIndex = n == c.Item1 ? c.Item2 : 0;
                    Search(f);
                    // Name and index go on both sides, so a failing case names itself in the
                    // assertion message.
                    Assert.Equal(c.Item1 + c.Item2 + " " + c.Item3, c.Item1 + c.Item2 + " " + Txids(f));
                }
                Get<RandComboBoxEdit>(f, "comboBoxBusinessType").SelectIndex = 0;
                // With every combo at 0, the text box matches the to-address "to-w0" and finds
                // only that row.
                Get<NewWaterTextBox>(f, "tbTxidStr").Text = "to-w0";
                Search(f);
                Assert.Equal("w0", Txids(f));
            }
        }

        [Fact]
        public void DateAlerts_MissingDatesEndBeforeStartAndOver31Days()
        {
            DateTime today = DateTime.Today;
            // The casts make the first two tuple members object, so null can stand for an empty
            // date. Each case is start, end and the language key of the alert, where null means no
            // alert. A 31-day span alerts, while 30 days does not.
            var cases = new[] { ((object)null, (object)today, "EnterStartDate"), (today, null, "EnterEndDate"),
                (today, today.AddDays(-1), "EndDateMustGreaterThanStart"), (today.AddDays(-31), today, "TimeCanNotBiggerThan1M"), (today.AddDays(-30), today, null) };
            using (var f = Open())
                foreach (var c in cases)
                {
                    Get<RandDateEdit>(f, "randDateEdit1").EditValue = c.Item1;
                    Get<RandDateEdit>(f, "randDateEdit2").EditValue = c.Item2;
                    // The expected text is the localized string for the key. Search returns null
                    // when no message box showed.
                    Assert.Equal(c.Item3 == null ? null : Methods.GetLanguage(c.Item3), Search(f));
                }
        }

        [Fact]
        public void Conversion_PerCoinGroupBranch()
        {
            // apiCoinType, coinGroup, decimals argument, stored amount and fee -> shown amount and fee
            var cases = new[] {
                ("0@7", 10000, 2, "123456789012", "1000", "1,234.56789012", "0.00001000"),
                ("60@61", 10001, 6, "2500000", "21000000000000", "2.50000000", "0.00002100"),
                ("8@9", 10008, 6, "1500000000000000000", "1000000000000000000", "1.50000000", "1.00000000"),
                ("195@196", 10006, 6, "2500000", "1000000", "2.50000000", "1.00000000"),
                ("5@6", 10003, 6, "2500000", "1000", "2500000", "1000") }; // no branch: raw
            foreach (var c in cases)
            {
                // Each case stores its own coin, so Single finds exactly that case's row.
                Store("t" + c.Item1, coin: c.Item1, amount: c.Item4, fee: c.Item5);
                using (var f = Open(c.Item1, c.Item2, c.Item3))
                {
                    Search(f);
                    var r = Shown(f).Single();
                    Assert.Equal(c.Item1 + " " + c.Item6 + " " + c.Item7, c.Item1 + " " + r.amount + " " + r.fee);
                }
            }
        }

        [Fact]
        public void B3_ExportWritesTheShownRowsToXls()
        {
            Store("e1");
            Store("e2", status: 2, type: 2);
            // TestEnv.Init gives the directory the export file is written under; a new name for
            // each run keeps the file from already existing.
            string path = Path.Combine(TestEnv.Init(), Guid.NewGuid().ToString("N") + ".xls");
            using (var f = Open())
            {
                Assert.Null(Click(f, "btnExport_MouseClick", path)); // no rows yet: no dialog
                Assert.False(File.Exists(path));
                Search(f);
                Assert.Equal(Methods.GetLanguage("ExportBillSucceed"), Click(f, "btnExport_MouseClick", path));
                using (var fs = File.OpenRead(path))
                {
                    var sheet = new HSSFWorkbook(fs).GetSheetAt(0);
                    // Column 11 of header row 0 holds the status title.
                    Assert.Equal(Methods.GetLanguage("TransStatus"), sheet.GetRow(0).GetCell(11).StringCellValue);
                    // Rows 1 to LastRowNum are compared in order with the shown rows, by txid,
                    // amount and status.
                    Assert.Equal(string.Join("|", Shown(f).Select(r => r.txid + " " + r.amount + " " + r.status)),
                        string.Join("|", Enumerable.Range(1, sheet.LastRowNum).Select(i => sheet.GetRow(i)).Select(r => r.GetCell(2) + " " + r.GetCell(5) + " " + r.GetCell(11))));
                    // LastRowNum is zero-based, so 2 means the header plus the two stored rows.
                    Assert.Equal(2, sheet.LastRowNum);
                }
            }
        }

        [Fact]
        public void B4_ClosesOnceTheParentProcessHasEnded()
        {
            // sh starts sleep in the background, prints its pid and exits, so the pid belongs to a
            // process that stays alive until it is killed.
            var sh = Process.Start(new ProcessStartInfo("sh", "-c \"sleep 60 >/dev/null & echo $!\"") { RedirectStandardOutput = true, UseShellExecute = false });
            int parent = int.Parse(sh.StandardOutput.ReadLine());
            using (var f = Open(parent: parent))
            {
                // With a real parent pid, the form starts its watch timer.
                Assert.True(Get<System.Windows.Forms.Timer>(f, "timer1").Enabled);
                Action tick = () => typeof(Bef).GetMethod("timer1_Tick", NP).Invoke(f, new object[] { f, EventArgs.Empty });
                tick();
                // A tick while the parent is alive leaves the form open.
                Assert.False(f.IsDisposed);
                Process.Start("kill", parent.ToString()).WaitForExit();
                // Ticks are called directly, up to 50 times with 100 ms apart, until a tick finds
                // the killed parent gone and closes the form.
                for (int i = 0; i < 50 && !f.IsDisposed; i++) { Thread.Sleep(100); tick(); }
                Assert.True(f.IsDisposed);
            }
        }
    }
}

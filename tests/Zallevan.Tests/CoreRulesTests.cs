/*
 * Exercises the shared SQLite service, the JSON settings files, the language lookup and the main
 * form through the global DynamicItems and Methods entry points. The database and language
 * dictionary are global and shared, so the tests key their rows by fresh GUIDs and add their own
 * dictionary entry rather than clearing anything. The language test switches BaseSetting.language
 * between 1 and 0 to read the English and the other text of the same key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Zallevan.BaseCores;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Globals;

namespace Zallevan.Tests
{
    /// <summary>L16 and the rules the jobs rest on: the SQLite store, settings files, language lookup, Form1.</summary>
    public class CoreRulesTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so TestEnv.Init runs before each one; its
        /// return value is a directory that SettingsSetThenGet builds on.
        /// </summary>
        public CoreRulesTests() { TestEnv.Init(); }

        [Fact]
        public void TransactionRecordStoredReadBackAndStatusChanged()
        {
            var db = DynamicItems.SqliteDbService;
            db.InitBaseTable(); // again, as every start does
            Assert.True(db.GetExistsOrNotTable("tb_zallevan_address_utxo"));
            // The "N" format gives 32 hex digits without hyphens; using it as walletPubKey lets
            // the queries below see only this test's rows.
            string key = Guid.NewGuid().ToString("N");
            // The address holds a single quote, so storing and filtering by "to'1" checks that
            // such a value round-trips as written.
            var t = new GeneralTransaction { guid = key + "@1", walletPubKey = key, apiCoinType = "60@60", txId = "tx1", address = "to'1", amount = "1.5", type = 1, createTimestamp = "1700000000000", updateTimestamp = "1700000000000" };
            bool isNew;
            db.InsertDataToTransactionRecord(new List<GeneralTransaction> { t }, out isNew);
            Assert.True(isNew);
            // The filters mirror the stored fields, and the two large numbers lie on either side
            // of the stored timestamp 1700000000000, so exactly one row must match.
            var got = db.GetGeneralTransaction("60@60", 1, 10, key, 1, "tx1", "to'1", 1600000000000, 1800000000000).Single();
            // status was never set, so a fresh row reads back the int default 0; comparing object
            // arrays checks both fields in one assert.
            Assert.Equal(new object[] { "1.5", 0 }, new object[] { got.amount, got.status });
            t.status = 1; t.isself = 1;
            db.InsertDataToTransactionRecord(new List<GeneralTransaction> { t }, out isNew);
            Assert.False(isNew); // a known row is updated; only a row sent from here counts as new again
            Assert.Equal(1, db.GetGeneralTransaction("60@60", 1, 10, key).Single().status);
            // Passing 2 where the earlier query passed 1 must match nothing, since the row was
            // stored with type 1.
            Assert.Empty(db.GetGeneralTransaction("60@60", 1, 10, key, 2));
            // The identical call now reports isNew true where the second call reported false, so
            // the flag depends on what is already stored, not only on the row passed in.
            db.InsertDataToTransactionRecord(new List<GeneralTransaction> { t }, out isNew);
            Assert.True(isNew);
        }

        [Fact]
        public void BulkInsertAndApplicationStatus()
        {
            var db = DynamicItems.SqliteDbService;
            string g = Guid.NewGuid().ToString("N");
            db.InsertDataByTransaction(new List<ProxyAddrConfig> { new ProxyAddrConfig { guid = g, address = "a1" } });
            // Empty filter arguments read the whole table, which other runs may share, so the row
            // is picked out by its guid.
            Assert.Equal("a1", db.GetDataFormDb<ProxyAddrConfig>("", "").Single(p => p.guid == g).address);
            // Ticks give a value unlikely to clash with earlier rows; it serves as both id and
            // merchantId.
            long mid = DateTime.Now.Ticks;
            db.InsertDataByTransaction(new List<RspPathData> { new RspPathData { id = mid, merchantId = mid, address = g, updateTime = 1700000000123 } });
            Assert.Equal(1700000000123, db.GetLastPathUpdateTime(mid));
            var a = new RspTsaApplicationFeild { tradeId = g, apiCoinType = g };
            bool refresh;
            db.InsertDataToApplyOperatePosition(new List<RspTsaApplicationFeild> { a }, out refresh);
            Assert.True(refresh);
            // Re-inserting an unchanged application row reports no refresh.
            db.InsertDataToApplyOperatePosition(new List<RspTsaApplicationFeild> { a }, out refresh);
            Assert.False(refresh);
            a.authStatus = 2;
            db.updateApplyOperateStatus(a);
            // The second argument is a raw SQL condition, so this counts only rows for g whose
            // status was updated to 2.
            Assert.Equal(1, db.GetApplyCount(g, "authStatus = 2"));
        }

        [Fact]
        public void SettingsSetThenGet()
        {
            string dir = Path.Combine(TestEnv.Init(), "Settings-" + Guid.NewGuid().ToString("N"));
            // A directory with no settings file yet yields null rather than an exception.
            Assert.Null(Methods.Get<BaseSetting>("", dir));
            Methods.Set(new BaseSetting { language = 1, currency = 2 }, "", dir);
            Assert.Equal(2, Methods.Get<BaseSetting>("", dir).currency);
            // The file is named after the type, so overwriting it with broken JSON makes the next
            // Get return null instead of throwing.
            File.WriteAllText(Path.Combine(dir, "BaseSetting.json"), "{bad");
            Assert.Null(Methods.Get<BaseSetting>("", dir));
        }

        [Fact]
        public void LanguageOfKnownAndUnknownKeys()
        {
            DynamicItems.LangeuageDictionary["CoreTestRows"] = new BaseLanguage("CoreTestRows", "共{0}条") { englishStr = "{0} rows" };
            DynamicItems.BaseSetting = new BaseSetting { language = 1 };
            Assert.Equal("3 rows", Methods.GetLanguage("CoreTestRows", 3));
            Assert.Equal("Please init wallet first!", Methods.GetLanguage("WalletHasNotInit"));
            Assert.Equal("服务器连接成功", Methods.GetBaseMessageStr(StaticItems.LanguageCmd.ConnectServiceSucceed));
            DynamicItems.BaseSetting = new BaseSetting { language = 0 };
            Assert.Equal("共3条", Methods.GetLanguage("CoreTestRows", 3));
            Assert.Equal("登录成功", Methods.GetLanguage("LoginSucceed"));
            // An unknown key comes back as itself, with or without format arguments.
            Assert.Equal("NoSuchKey", Methods.GetLanguage("NoSuchKey"));
            Assert.Equal("NoSuchKey", Methods.GetLanguage("NoSuchKey", 3));
        }

        [Fact]
        public void Form1OpensWithItsBackground()
        {
            using (var f = new Form1())
            {
                f.Show();
                // DoEvents processes the pending window messages so the form is actually shown
                // before Visible and BackgroundImage are checked.
                Application.DoEvents();
                Assert.True(f.Visible);
                Assert.NotNull(f.BackgroundImage);
                f.Close();
            }
        }
    }
}

/*
 * Covers the funds side of ManagerService: balances, transaction history, customer payout
 * applications, sending signed transactions, proxy and collection settings, and reference blocks.
 * ManagerFundsFixture logs one session in, stops its timer so each test runs the queries itself,
 * and builds a CoinWallet whose BTC, ETH and EOS keys come from one seed in the same way the
 * library derives them, so the server's deposits land on addresses the session knows. Tests use
 * the server to make deposits and applications, wait for the resulting push, answer it with the
 * matching ManagerService query, then check SQLite, DynamicItems and the events. State on the
 * shared server and the static DynamicItems carries over from test to test, so changes are put
 * back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Services;
using BackendStandIn = Zallevan.Backend.Backend;

namespace Zallevan.Tests
{
    /// <summary>
    /// The back-end stand-in in-process, one logged-in session (its 2-second timer stopped: the tests call what it would)
    /// and a current wallet with BTC, ETH and EOS keys derived from one seed as CoinWallet derives them.
    /// </summary>
    public class ManagerFundsFixture : IDisposable
    {
        public const long M = 74001;
        public readonly BackendStandIn Server;
        public readonly int Http;
        public readonly ManagerService Ms;
        public readonly CoinWallet Wallet;
        public readonly List<string> Messages = new List<string>();
        private readonly Dictionary<string, string> hardened = new Dictionary<string, string>();

        public ManagerFundsFixture()
        {
            TestEnv.Init();
            int tcp = TestEnv.FreePort();
            Http = TestEnv.FreePort();
            Server = new BackendStandIn(new[] { tcp.ToString(), Http.ToString(), M.ToString(), "cashier", "pw" });
            Server.Start(tcp, Http);
            StaticItems.CommonSetting.apiHostUrl = "http://127.0.0.1:" + Http + "/api/";
            DynamicItems.CurrentUserCoinValueChanged = (c, t) => null;
            DynamicItems.LoginingUser = new UserBaseData { merchantId = M, userName = "cashier", password = "pw" };
            Ms = new ManagerService();
            Ms.MessageBoxEvent = m => { lock (Messages) Messages.Add(m); return null; };
            Ms.Init("127.0.0.1:" + tcp, M, "");
            Ms.Connect();
            // Waits for IsPush rather than IsLogin, so the push channel is open before any test
            // needs a push.
            TestEnv.Until(() => Ms.IsPush);
            // With the timer stopped, nothing queries amounts or history by itself; helpers such
            // as Amounts issue each query and wait for it.
            Ms.ServiceTimer.Stop();
            string master = CoinBase.GetMasterKeyBySeed(CoinBase.GetSeedByMemoryCode(CoinBase.GetMemoryCode(0)));
            // The master public key is derived with "0@0" and becomes WalletMasterPubKey, the key
            // the server's deposits and the transaction log table name are tied to.
            Wallet = new CoinWallet { WalletId = "funds", WalletName = "funds", WalletMasterPubKey = CoinBase.GetExPublicKeyByPrivk(master, "0@0"), CoinDatas = new List<CoinData>() };
            foreach (var c in new[] { "BTC@0@0", "ETH@60@60", "EOS@194@194" })
            {
                // Drops the symbol, e.g. "ETH@60@60" gives "60@60"; the symbol from Split('@')[0]
                // fills CoinData's name fields.
                string api = c.Substring(c.IndexOf('@') + 1);
                // Each coin's key is the child at index 2147483648 (2^31) under that coin's master
                // key; it is kept so Signed can derive the main address key from it.
                hardened[api] = CoinBase.GetSubPrivKeyByPPrivk(CoinBase.GetCoinMasterKeyByPrivk(master, api), 2147483648, api);
                Wallet.CoinDatas.Add(new CoinData(true, true, c.Split('@')[0], api, c.Split('@')[0]) { MasterPubKey = Wallet.WalletMasterPubKey, CoinPubKey = CoinBase.GetExPublicKeyByPrivk(hardened[api], api) });
            }
            DynamicItems.CurrentWallet = Wallet;
        }

        public CoinData Coin(string api) { return Wallet.CoinDatas.Find(p => p.ApiCoinType == api); }

        /// <summary>The coin's main address (index 10001) as the library derives it.</summary>
        public CoinChiAddressData Main(string api) { return DynamicItems.GetCoinAddressData(api, Coin(api).CoinPubKey).Values.First(); }

        /// <summary>A transaction of outputs (to, amount) made and signed by the main address's key, as CoinBase does.</summary>
        public string Signed(string api, params string[] toAmount)
        {
            // Pairs up the arguments, e.g. ("A","5","B","7") gives
            // [{"to":"A","amount":"5"},{"to":"B","amount":"7"}]; with an odd count, integer
            // division drops the last entry.
            string json = "[" + string.Join(",", Enumerable.Range(0, toAmount.Length / 2).Select(i => "{\"to\":\"" + toAmount[2 * i] + "\",\"amount\":\"" + toAmount[2 * i + 1] + "\"}")) + "]";
            // Signs with the child at index 10001 under the stored key, which is the main address
            // that deposits go to.
            return CoinBase.SignatureByPrivkeys(CoinBase.NewTransactionByJson(json, api), CoinBase.GetSubPrivKeyByPPrivk(hardened[api], 10001, api), api);
        }

        public void Dispose()
        {
            // Marked logged out before the session and then the server are stopped.
            Ms.HasLogin = false;
            Ms.Stop();
            Server.Stop();
        }
    }

    /// <summary>L7-L12 through ManagerService against the back-end stand-in: what the replies and pushes leave in DynamicItems, SQLite and the events.</summary>
    public class ManagerFundsTests : IClassFixture<ManagerFundsFixture>
    {
        const long M = ManagerFundsFixture.M;
        readonly ManagerFundsFixture fx;
        readonly ManagerService ms;
        /// <summary>
        /// The same static SQLite service that ManagerService writes to, so tests read back exactly
        /// what replies stored.
        /// </summary>
        readonly SqliteDbService db = DynamicItems.SqliteDbService;

        public ManagerFundsTests(ManagerFundsFixture fx)
        {
            TestEnv.Init();
            this.fx = fx;
            ms = fx.Ms;
            // Set again for every test, because another test class may have replaced the static
            // current wallet.
            DynamicItems.CurrentWallet = fx.Wallet;
            lock (fx.Messages) fx.Messages.Clear();
        }


        /// <summary>
        /// Returns a new CoinOperate when the coin has no entry, so the polling lambdas never throw
        /// on a missing key.
        /// </summary>
        CoinOperate Op(string api) { CoinOperate op; return DynamicItems.WalletOperateBase.NeedOpCoin.TryGetValue(api, out op) ? op : new CoinOperate(); }

        /// <summary>Queries the coin's amounts and waits for the answer.</summary>
        void Amounts(string api)
        {
            ms.GetWalletAmount();
            // The flag is cleared when the amount reply for this coin has been handled.
            TestEnv.Until(() => !Op(api).needQueryAmount);
        }

        /// <summary>A deposit to the coin's main address, its amount push answered.</summary>
        string Deposit(string api, string amount)
        {
            // The flag is cleared first so that the wait below can only be satisfied by the push
            // for this deposit.
            Amounts(api);
            // The deposit goes to the main address under WalletMasterPubKey; the amount is in the
            // coin's smallest units and the call returns the new txid.
            string txid = fx.Server.Deposit(M, fx.Wallet.WalletMasterPubKey, api, fx.Main(api).address, amount);
            TestEnv.Until(() => Op(api).needQueryAmount);
            // The push only sets needQueryAmount, so the amounts are queried again to bring in the
            // new balance.
            Amounts(api);
            return txid;
        }

        /// <summary>A customer's application made over the stand-in's HTTP, fetched after its push.</summary>
        RspTsaApplicationFeild Application(string api, string address)
        {
            string id;
            using (var web = new WebClient()) id = (string)JObject.Parse(web.DownloadString("http://127.0.0.1:" + fx.Http + "/chain/application?merchantId=" + M + "&apiCoinType=" + api + "&address=" + address + "&memo=payout"))["data"];
            // App reads SQLite, so this waits until the pushed application has been fetched and
            // stored.
            TestEnv.Until(() => App(id) != null);
            return App(id);
        }

        RspTsaApplicationFeild App(string tradeId) { return Rows<RspTsaApplicationFeild>(a => a.tradeId == tradeId).FirstOrDefault(); }

        List<UtxoData> Utxos(string address) { return Rows<UtxoData>(u => u.address == address); }

        /// <summary>The stored rows of T's table that match.</summary>
        List<T> Rows<T>(Predicate<T> match) { return db.GetDataFormDb<T>("", "").FindAll(match); }

        [Fact]
        public void BalancesFetchedOnPushIntoSqliteAndWalletAndForcedUpdateAsksAgain()
        {
            var changed = new List<PublicItemType>();
            // Records each item type raised while the test runs; the lock guards against the event
            // firing on another thread.
            DynamicItems.AfterItemChanged seen = (o, t) => { lock (changed) changed.Add(t); return null; };
            // A static event, so the handler is removed in finally and cannot leak into other
            // tests.
            DynamicItems.AfterItemValueChanged += seen;
            try
            {
                var btc = fx.Coin("0@0");
                Amounts("0@0");
                // Other tests may have deposited earlier, so the balance is read first and only
                // the increase is checked.
                decimal before = decimal.Parse(btc.Amount ?? "0");
                string txid = Deposit("0@0", "150000000");
                // "150000000" units become 1.5 BTC, e.g. a balance of 1.0 must reach 2.5.
                TestEnv.Until(() => decimal.Parse(btc.Amount) == before + 1.5m);
                string address = fx.Main("0@0").address;
                // The UTXO row stores the converted amount with eight decimals.
                Assert.Equal("1.50000000", Utxos(address).Single(u => u.txid == txid).amount);
                // Address totals are stored under the guid apiCoinType + "@" + address.
                Assert.Equal(before + 1.5m, decimal.Parse(Rows<AddressAmount>(a => a.guid == "0@0@" + address).Single().totalAmount));
                lock (changed) Assert.Contains(PublicItemType.WalletAmountChanged, changed);

                // A forced update for the address only sets needQueryAmount again; it does not
                // fetch.
                ms.ForceUpdateAddressAmount("0@0", new List<string> { address });
                TestEnv.Until(() => Op("0@0").needQueryAmount);
            }
            finally { DynamicItems.AfterItemValueChanged -= seen; }
        }

        [Fact]
        public void HistoryPushedIsFetchedIntoTheBillTable()
        {
            // 2000000000000000000 units of "60@60"; this test never queries, so the history row
            // has to arrive through the push alone.
            string txid = fx.Server.Deposit(M, fx.Wallet.WalletMasterPubKey, "60@60", fx.Main("60@60").address, "2000000000000000000");
            // as the bill export window (B2) reads it: the wallet's and coin's log, succeeded income
            Func<List<GeneralTransaction>> rows = () => db.GetDataFormDb<GeneralTransaction>("select a.* from " + Methods.GetTransLogTableName(fx.Wallet.WalletMasterPubKey, "60@60") + " a").FindAll(a => a.status == 1 && a.type == 1 && a.txId == txid);
            TestEnv.Until(() => rows().Count == 1);
            var row = rows().Single();
            // Unlike the BTC UTXO amount, the ETH log keeps the raw unit string; isself is 0
            // because the server made the deposit.
            Assert.Equal(new object[] { "2000000000000000000", 0, M, "" }, new object[] { row.amount, row.isself, row.merchantId, row.planId });
            // Handling the history also flags the coin's transaction log for a reload.
            Assert.True(Op("60@60").needInitTransLog);
        }

        [Fact]
        public void ApplicationFetchedOnPushForcedAndRejectedOnlyWhilePending()
        {
            var app = Application("0@0", "1CustomerPayoutAddress");
            // A new application starts Pending.
            Assert.Equal((int)AuthStatus.Pending, app.authStatus);
            // ForceUpdateApplyData sets a status directly, here Winding, with no check on the
            // current one.
            ms.ForceUpdateApplyData("0@0", app.tradeId, (int)AuthStatus.Winding);
            TestEnv.Until(() => App(app.tradeId).authStatus == (int)AuthStatus.Winding);
            // refused: the back end answers with the application as it stands
            ms.UpdateApplyData(App(app.tradeId));
            TestEnv.Until(() => !DynamicItems.CheckDictionary.ContainsKey(app.tradeId));
            Assert.Equal((int)AuthStatus.Winding, App(app.tradeId).authStatus);
            ms.ForceUpdateApplyData("0@0", app.tradeId, (int)AuthStatus.Pending);
            TestEnv.Until(() => App(app.tradeId).authStatus == (int)AuthStatus.Pending);
            // From Pending the same call succeeds and moves it to ReModify.
            ms.UpdateApplyData(App(app.tradeId));
            TestEnv.Until(() => App(app.tradeId).authStatus == (int)AuthStatus.ReModify && !DynamicItems.CheckDictionary.ContainsKey(app.tradeId));
        }

        [Fact]
        public void SignedTransactionSentLocksItsInputsAndRecordsTheTxid()
        {
            var btc = fx.Coin("0@0");
            string from = fx.Main("0@0").address, to = "1CustomerPayoutAddress";
            // Two deposits, so the send spends more than one input.
            Deposit("0@0", "100000000");
            Deposit("0@0", "50000000");
            var app = Application("0@0", to);
            var inputs = Utxos(from);
            // Adds up every UTXO at the address in BTC, converts to units and keeps 10000 back
            // from the output; if the only inputs were the two deposits, 1.5 gives 149990000.
            string all = (inputs.Sum(u => decimal.Parse(u.amount)) * 100000000 - 10000).ToString("0");
            string signed = fx.Signed("0@0", to, all);
            // The local row's guid is built from the trade id; the txid is written onto this row
            // later.
            var sent = new GeneralTransaction { guid = "local-" + app.tradeId + "@2", apiCoinType = "0@0", address = to, fromaddress = from, amount = all, type = 2 };
            Assert.True(ms.TransactionOpetate(new ExchangeAssress("0@0") { addresses = { from } }, new List<GeneralTransaction> { sent }, signed, btc, inputs, null, new SendBuilder(), new List<RspTsaApplicationFeild> { app }));
            // Every input is locked under coin key "0", keyed and guid'd as txid@indexNo, as soon
            // as the call returns.
            Assert.True(inputs.All(u => DynamicItems.LockedDictionary["0"][u.txid + "@" + u.indexNo].guid == u.txid + "@" + u.indexNo));
            TestEnv.Said(fx.Messages, "交易发送成功！");
            string txid;
            // The server's application list is read under the Balances lock to get the txid it
            // recorded.
            lock (fx.Server.Balances) txid = fx.Server.Applications.Find(a => a.tradeId == app.tradeId).txId;
            TestEnv.Until(() => App(app.tradeId).txId == txid && App(app.tradeId).authStatus == (int)AuthStatus.Winding);
            Assert.Equal(txid, Rows<GeneralTransaction>(t => t.guid == sent.guid).Single().txId);
            // the push of the new transaction brings the back end's row of it
            TestEnv.Until(() => Rows<GeneralTransaction>(t => t.txId == txid && t.isself == 0 && t.tradeId == app.tradeId).Count == 1);
            // and its amount push: the address has nothing left, its spent UTXOs leave SQLite
            TestEnv.Until(() => Op("0@0").needQueryAmount);
            Amounts("0@0");
            // The spent inputs are gone only after the amounts are queried again.
            Assert.Empty(Utxos(from));

            // forced back to pending (say the transaction was dropped), every input locked for the application is free again
            ms.ForceUpdateApplyData("0@0", app.tradeId, (int)AuthStatus.Pending);
            TestEnv.Until(() => App(app.tradeId).authStatus == (int)AuthStatus.Pending);
            // Locks taken for an application are freed when it goes back to Pending.
            Assert.DoesNotContain(inputs, u => DynamicItems.LockedDictionary["0"].ContainsKey(u.txid + "@" + u.indexNo));
        }

        [Fact]
        public void RefusedSendRollsBackLocksAndApplicationAndDisabledCoinIsReported()
        {
            var btc = fx.Coin("0@0");
            string from = fx.Main("0@0").address;
            var app = Application("0@0", "1OtherCustomer");
            // A UTXO the server has never seen (a txid of 64 'f' characters, index 3), so the send
            // is rejected.
            var ghost = new List<UtxoData> { new UtxoData { txid = new string('f', 64), indexNo = 3, address = from, apiCoinType = "0@0", mainCoinType = "0", coinType = "0", amount = "1" } };
            string signed = fx.Signed("0@0", "1OtherCustomer", "1000");
            // The same arguments as a successful send, so all that can differ is the server's
            // refusal.
            ms.TransactionOpetate(new ExchangeAssress("0@0") { addresses = { from } }, new List<GeneralTransaction> { new GeneralTransaction { guid = "ghost@2", apiCoinType = "0@0" } }, signed, btc, ghost, null, new SendBuilder(), new List<RspTsaApplicationFeild> { app });
            // The message carries the server's status code 500 and its reason on separate lines.
            TestEnv.Said(fx.Messages, "交易发送失败，请稍后重试！\r\n500\r\ninput spent or unknown");
            // The refusal undoes everything the send had set up: the lock, the application's
            // status and the local row.
            Assert.False(DynamicItems.LockedDictionary["0"].ContainsKey(ghost[0].txid + "@3"));
            Assert.Equal((int)AuthStatus.Pending, App(app.tradeId).authStatus);
            Assert.Empty(Rows<GeneralTransaction>(t => t.guid == "ghost@2"));

            // a coin the merchant has disabled is refused with 571
            fx.Server.State.ContractsOf(M).Find(p => p.apiCoinType == "0@0").enable = 0;
            try
            {
                ms.TransactionOpetate(new ExchangeAssress("0@0") { addresses = { from } }, new List<GeneralTransaction> { new GeneralTransaction { guid = "off@2", apiCoinType = "0@0" } }, signed, btc, ghost, null, new SendBuilder());
                TestEnv.Said(fx.Messages, "交易发送失败,币种已禁用，请及时充值！");
            }
            finally { fx.Server.State.ContractsOf(M).Find(p => p.apiCoinType == "0@0").enable = 1; }
        }

        [Fact]
        public void ProxyAddressAndCoinSetAreReadBackAndKeysUploaded()
        {
            var main = fx.Main("0@0");
            // isActive 1 marks the main address as a proxy once the reply is applied; isActive 0
            // below removes the mark.
            ms.SetProxyAddress(new ProxyAddrConfig { mainCoinType = "0", subCoinType = "0", address = main.address, amountMin = "0.1", amountMax = "2", isActive = 1 });
            TestEnv.Until(() => main.isProxy == 1);
            ms.SetProxyAddress(new ProxyAddrConfig { mainCoinType = "0", subCoinType = "0", address = main.address, amountMin = "0.1", amountMax = "2", isActive = 0 });
            TestEnv.Until(() => main.isProxy == 0);
            ms.SetProxyCoin(new ProxyConfig { apiCoinType = "0@0", thresholdMin = "0.5", thresholdMax = "3" });
            TestEnv.Until(() => Rows<ProxyConfig>(c => c.apiCoinType == "0@0" && c.thresholdMax == "3").Count == 1);
            // thresholdMin 9 is above thresholdMax 3; the later check that the stored minimum is
            // still "0.5" shows this setting was refused.
            ms.SetProxyCoin(new ProxyConfig { apiCoinType = "0@0", thresholdMin = "9", thresholdMax = "3" });
            // two keys uploaded: acknowledged, then the push to read the addresses again
            DynamicItems.WalletOperateBase.needQueryAddress = false;
            ms.SetProxyPrivKeys(new List<ProxyPrivKey> { new ProxyPrivKey(), new ProxyPrivKey() });
            TestEnv.Said(fx.Messages, "代付信息同步成功");
            TestEnv.Until(() => DynamicItems.WalletOperateBase.needQueryAddress);
            Assert.Equal("0.5", Rows<ProxyConfig>(c => c.apiCoinType == "0@0").Single().thresholdMin);
            // An empty key list is refused, and the server's reason is appended to the message.
            ms.SetProxyPrivKeys(new List<ProxyPrivKey>());
            TestEnv.Said(fx.Messages, "代付信息同步失败\r\nno proxy keys");
        }

        [Fact]
        public void CollectionSettingStoredAndFetchedAndReferenceBlocksKept()
        {
            string wallet = fx.Wallet.WalletMasterPubKey;
            ms.SetFinanceAddress(new CashFinanceBase { walletPubKey = wallet, mainCoinType = "60", coinType = "60", amountMin = "0.5" });
            // A stored collection setting sets needQueryFinance, asking for a fetch.
            TestEnv.Until(() => DynamicItems.WalletOperateBase.needQueryFinance);
            // amountMin 5 above amountMax 1; the single stored row for the wallet afterwards still
            // shows coin "60", so this setting was not kept.
            ms.SetFinanceAddress(new CashFinanceBase { walletPubKey = wallet, mainCoinType = "0", coinType = "0", amountMin = "5", amountMax = "1" });
            ms.GetFinanceRechargeSetting();
            TestEnv.Until(() => !DynamicItems.WalletOperateBase.needQueryFinance && DynamicItems.WalletOperateBase.needInitFinance);
            var kept = Rows<CashFinanceBase>(c => c.walletPubKey == wallet).Single();
            // The kept row has amountMax "-1" where the first request gave no maximum.
            Assert.Equal(new[] { "60", "0.5", "-1" }, new[] { kept.coinType, kept.amountMin, kept.amountMax });

            // An EOS deposit on the server; the ref-block reply must then match the server's
            // current height for main coin "194".
            fx.Server.Deposit(M, wallet, "194@194", "eosaccount11", "10000");
            ms.GetRefBlockInfo();
            TestEnv.Until(() => DynamicItems.RspRefBlockDictionary.ContainsKey("194@194") && DynamicItems.RspRefBlockDictionary["194@194"].blockHeight == fx.Server.BlockHeights["194"]);
            // saved right after the dictionary changed
            TestEnv.Until(() => Methods.Get<RspRefBlockInfo>("", "")?.refBlockData.Exists(p => p.apiCoinType == "194@194" && p.blockId == DynamicItems.RspRefBlockDictionary["194@194"].blockId) == true);
        }
    }
}

/*
 * Drives the automatic collection service end to end: FinanceFixture starts the Backend on free
 * TCP and HTTP ports, installs a software wallet holding the token and its derived TRON key, then
 * calls Program.Start, and the tests reach it through its local TCP port, the Backend's state and
 * the global DynamicItems. All tests share one fixture, so each one turns its rules off and resets
 * the flags, passwords and balances it changed, and the constructor waits for login, push and
 * pledge state before every test. Local frames requests with AutoFinanceParse and reads a 22-byte
 * header followed by the body.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using Zallevan.Backend;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Enums;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Services;
using Zallevan.Finance.BaseCores;
using Zallevan.Finance.BaseCores.MemportCold;
using Zallevan.Finance.BaseCores.Services;
using StandIn = Zallevan.Backend.Backend;

namespace Zallevan.Tests
{
    /// <summary>
    /// The collection service as Program.Start joins it, against the stand-in: merchant 7001, user "fin", a software wallet
    /// with the TRC20 token, collection interval 0 (a pass every 5 s).
    /// </summary>
    public class FinanceFixture : IDisposable
    {
        public const string Token = "195@TR7NHqjeKQxGTCi8q8ZY4pL8otSzgjLj6t";
        public const long Mid = 7001;
        public readonly StandIn Backend;
        /// <summary>
        /// Port is the local API the tests call; Tcp is the Backend's socket that the service logs
        /// in to.
        /// </summary>
        public readonly int Port = TestEnv.FreePort(), Tcp = TestEnv.FreePort();
        public readonly string Pub, TrxPub, Target;

        public FinanceFixture()
        {
            TestEnv.Init();
            int http = TestEnv.FreePort();
            // Arguments are the TCP port, HTTP port, merchant id, user and password, in that
            // order.
            Backend = new StandIn(new[] { Tcp.ToString(), http.ToString(), Mid.ToString(), "fin", "pw" });
            Backend.State.TronCollectMinutes = 0;
            Backend.Start(Tcp, http);
            DynamicItems.UseRealHardWare = false;
            // With UseRealHardWare false, resetting the service to null makes the getter hand back
            // a software wallet, which the cast on the next line relies on.
            DynamicItems.HardWareWalletService = null;
            var hw = (VirtualHardWareWalletService)DynamicItems.HardWareWalletService;
            // The final true replaces any mnemonic already set, as HardWareWalletTests shows a
            // second wallet is otherwise refused.
            hw.SetNewMemoric(CoinBase.GetMemoryCode(0), "wpw", true);
            CoinWallet w = hw.GetCoinWallet();
            Pub = w.WalletMasterPubKey;
            TrxPub = CoinBase.GetPubSubPubKeyByPPubKey(CoinBase.GetCoinMasterKeyByPubk(Pub, "195@195"), 2147483648, "195@195");
            // Decimals 6 is why a balance of 2500000 is logged as "2.500000".
            w.CoinDatas.Add(new CoinData(true, true, "USDT", Token, "USDT") { MasterPubKey = Pub, CoinPubKey = TrxPub, Decimals = 6 });
            DynamicItems.CurrentWallet = w;
            Backend.State.Wallets.Add(new WalletInfo { MerchantId = Mid, Wallet = new WalletFeild { walletPubKey = Pub, status = 1 } });
            // Index 10001 lies well above the deposit indices 1 to 5, so the collection target
            // never collects from itself.
            Target = Address(10001);
            // Program.Start takes the Backend's TCP address and HTTP base URL, merchant id, user,
            // password, the wallet password "wpw" and the local API port.
            Program.Start(new[] { "127.0.0.1:" + Tcp, "http://127.0.0.1:" + http + "/api/", Mid.ToString(), "fin", "pw", "wpw", Port.ToString() });
        }

        public void Dispose()
        {
            // The timers are stopped before the Backend so no pass runs against a closed back end.
            AutoFinanceGlobals.AutoFinanceService.ServiceTimer.Stop();
            AutoFinanceGlobals.AutoFinanceManagerService.ServiceTimer.Stop();
            AutoFinanceGlobals.AutoFinanceManagerService.Stop();
            Backend.Stop();
        }

        /// <summary>
        /// Derives the child key at index from the TRON key, then turns it into an address, so the
        /// same index always gives the same address.
        /// </summary>
        public string Address(long index) { return CoinBase.GetAddressByPubKey(CoinBase.GetPubSubPubKeyByPPubKey(TrxPub, index, "195@195"), "195@195"); }

        /// <summary>A TRON address of the wallet (known to the back end by its index) receives the token.</summary>
        public void Deposit(long index, long amount)
        {
            // The path row tells the back end which index the address has; the lock keeps it from
            // clashing with the back end's own use of State.
            lock (Backend.State) Backend.State.Paths.Add(new RspPathData { merchantId = Mid, apiCoinType = "195@195", mainCoinType = "195", address = Address(index), addressIndex = index });
            Backend.Deposit(Mid, Pub, Token, Address(index), amount.ToString());
        }

        public long Balance(long index) { lock (Backend.Balances) return (long)Backend.Balances.Find(p => p.ApiCoinType == Token && p.Address == Address(index)).Amount; }
    }

    public class FinanceTests : IClassFixture<FinanceFixture>
    {
        readonly FinanceFixture f;
        static AutoFinanceService Service { get { return AutoFinanceGlobals.AutoFinanceService; } }
        static AutoFinanceManagerService Manager { get { return AutoFinanceGlobals.AutoFinanceManagerService; } }

        public FinanceTests(FinanceFixture fixture)
        {
            f = fixture;
            // Waits up to 30 for login, push, pledge state and an interval of 0, which earlier
            // tests may have disturbed.
            TestEnv.Until(() => Manager.IsLogin && Manager.IsPush && DynamicItems.ApproveFinancePledgeShortage == 0 && Service.FinanceInterval == 0, 30);
        }

        object Rule(string guid, long min, int on, string coin = FinanceFixture.Token)
        {
            // amountStart is the minimum balance collected, and autoStatus 1 or 0 turns the rule
            // on or off.
            return new { guid, mainCoinType = "195", apiCoinType = coin, address = f.Target, amountStart = min, amountEnd = 0, status = 1, autoStatus = on };
        }

        /// <summary>One request to the local port (AutoFinanceParse frame, JSON body); the answer's rule guids.</summary>
        string[] Local(short cmd, params object[] rules)
        {
            using (var tcp = new TcpClient("127.0.0.1", f.Port))
            {
                var s = tcp.GetStream();
                // The body is the rule array as JSON; request id 9 is checked against the answer
                // below.
                byte[] req = AutoFinanceParse.Req(cmd, 1, 9, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(rules)), 0);
                s.Write(req, 0, req.Length);
                byte[] head = new byte[22], body;
                // Read may return fewer bytes than asked for, so it loops until the full 22-byte
                // header is in.
                for (int n = 0; n < 22; ) n += s.Read(head, n, 22 - n);
                var rsp = AutoFinanceParse.Rsp(head);
                // pack.Length counts the header too, so the body is the length minus 22.
                body = new byte[rsp.pack.Length - 22];
                for (int n = 0; n < body.Length; ) n += s.Read(body, n, body.Length - n);
                Assert.Equal(cmd, rsp.pack.Cmd);
                Assert.Equal(9, rsp.pack.RequestId);
                var o = JObject.Parse(Encoding.UTF8.GetString(body));
                Assert.Equal(200, (int)o["code"]);
                return o["data"].Select(p => (string)p["guid"]).ToArray();
            }
        }

        /// <summary>
        /// The service writes transLogs from its own threads, so clearing takes the same lock.
        /// </summary>
        static void ClearLogs() { lock (Service.transLogs) Service.transLogs.Clear(); }

        /// <summary>A pass stopped by the gate leaves the text of its key (set again if a poll of the back end undid it meanwhile).</summary>
        static void Gate(Action set, string line)
        {
            // Up to three tries, because a back-end poll can restore the gated value before the
            // pass reads it.
            for (int i = 0; i < 3; i++)
            {
                ClearLogs();
                set();
                // With false, Said returns null after 7 rather than failing, so the loop can try
                // again.
                if (TestEnv.Said(Service.transLogs, Methods.GetLanguage(line), 7, false) != null) return;
            }
            Assert.Fail("no log line " + line);
        }

        [Fact]
        public void F1_LocalApiTakesRulesAndAnswersTheList()
        {
            // The rule for a token the wallet lacks is dropped, so it is missing from the answer.
            string[] list = Local(30001, Rule("r1", 1, 1), Rule("r2", 1, 1), Rule("r3", 1, 1, "195@TUnknownToken"));
            Assert.Contains("r1", list);
            Assert.Contains("r2", list);
            Assert.DoesNotContain("r3", list);
            // 30002 returns the stored list without changing it.
            Assert.Equal(list, Local(30002));
            // Sending the same guids with autoStatus 0 takes them out of the list.
            Assert.DoesNotContain("r1", Local(30001, Rule("r1", 1, 0), Rule("r2", 1, 0)));
            Assert.DoesNotContain("r2", Local(30002));
        }

        [Fact]
        public void F1_TwoClientsSendingAtOnceEachGetTheirOwnAnswer()
        {
            var c = new[] { new TcpClient("127.0.0.1", f.Port), new TcpClient("127.0.0.1", f.Port) };
            // Iterations 0 and 1 send each client's 22-byte header, 2 and 3 its 2-byte body "[]",
            // with request ids 1 and 2; the pauses make the server receive the pieces interleaved.
            for (int i = 0; i < 4; i++)   // both headers first, then both bodies
            {
                byte[] req = AutoFinanceParse.Req(30002, 1, i % 2 + 1, Encoding.UTF8.GetBytes("[]"), 0);
                c[i % 2].GetStream().Write(req, i < 2 ? 0 : 22, i < 2 ? 22 : 2);
                Thread.Sleep(300);
            }
            for (int i = 0; i < 2; i++)
                using (c[i])
                {
                    byte[] head = new byte[22];
                    c[i].ReceiveTimeout = 5000;
                    // The loop also ends when Read returns 0, and ReceiveTimeout keeps a missing
                    // answer from hanging the test.
                    for (int n = 0, r = 1; n < 22 && r > 0; n += r) r = c[i].GetStream().Read(head, n, 22 - n);
                    Assert.Equal(i + 1, AutoFinanceParse.Rsp(head).pack.RequestId);
                }
        }

        [Fact]
        public void F2_SessionLogsInWithItsIpAndASecondLoginForcesAQuit()
        {
            Assert.Equal("127.0.0.1", Manager.currentIp);
            Assert.True(Manager.HeartBeatNm(Manager.GetRequestId()));
            using (var other = new TcpClient("127.0.0.1", f.Tcp))
            {
                // A second login for the same user over another connection makes the back end
                // order the service's session to quit.
                byte[] login = Zallevan.BaseCores.DataUtils.Parse.Req(30067, 0, 1, 1, Zallevan.BaseCores.DataUtils.Serializer<LoginUser>.ToBytes(new LoginUser { merchantId = FinanceFixture.Mid, userName = "fin", passWord = "pw", ip = "127.0.0.1" }), "wins");
                other.GetStream().Write(login, 0, login.Length);
                TestEnv.Until(DynamicItems.GetForceQuit);
            }
            // The quit flag is global, so it is cleared and the session reconnected for the tests
            // that follow.
            DynamicItems.ForceQuit = false;
            Manager.DisConnect();
            TestEnv.Until(() => Manager.IsLogin && Manager.IsPush, 20);
        }

        [Fact]
        public void F2_ReleasedSessionStaysClosedUntilConnectedAgain()
        {
            Manager.Release();
            // Six seconds cover at least one timer pass, which must not reopen a released session.
            Thread.Sleep(6000);
            Assert.False(Manager.IsConnected);
            Manager.Connect();
            Assert.True(Manager.ServiceTimer.Enabled);
            TestEnv.Until(() => Manager.IsLogin && Manager.IsPush, 20);
        }

        [Fact]
        public void F3_HttpPollingFillsTokenPermissionBalanceEnergyDiscountAndInterval()
        {
            Assert.NotEmpty(AutoFinanceGlobals.AutoFinanceHttpService.token);
            Assert.True(AutoFinanceGlobals.AutoFinanceHttpService.trxCanAutoFinanceInited && DynamicItems.CanAutoFinance);
            Assert.Equal("1000", DynamicItems.TronBalance.balance);
            Assert.Equal(10000000m, DynamicItems.ApproveFinancePledge.GetAvailable());
            Assert.Equal(0.8m, DynamicItems.FinanceDiscount);
            Assert.Single(DynamicItems.ApproveCoinInformation.approveCoinInfos);
        }

        [Fact]
        public void F3_RefusedApproveListIsAskedAgain()
        {
            var http = AutoFinanceGlobals.AutoFinanceHttpService;
            string token = http.token;
            // Emptying the list and switching to an expired token with the flag reset makes the
            // next poll be refused; once the real token is back, the list must be fetched again.
            DynamicItems.ApproveCoinInformation = new ApproveCoinInformation();
            http.token = "expired";
            http.trxApproveInited = false;
            Thread.Sleep(3000);
            http.token = token;
            TestEnv.Until(() => DynamicItems.ApproveCoinInformation.approveCoinInfos?.Count == 1);
        }

        [Fact]
        public void F4_PassCollectsBalancesAboveTheMinimumUntilTheRuleIsOff()
        {
            // With a 1000000 minimum, the 2500000 at index 1 is collected while the 800000 at
            // index 2 stays.
            f.Deposit(1, 2500000);
            f.Deposit(2, 800000);
            Local(30001, Rule("c1", 1000000, 1));
            TestEnv.Until(() => f.Balance(1) == 0, 20);
            GeneralTransaction tx;
            lock (f.Backend.Balances) tx = f.Backend.History.Find(p => p.fromaddress == f.Address(1));
            // The plan id carries the merchant id after "AU-".
            Assert.True(tx.address == f.Target && tx.amount == "2500000" && tx.planId.StartsWith("AU-7001-"));
            Assert.Contains("TXID：" + tx.txId, TestEnv.Said(Service.transLogs, Methods.GetLanguage("AutoFinanceTransferSucceed") + "\r\n" + Methods.GetLanguage("AutoFinanceFromToAmount", f.Address(1), f.Target, "2.500000")));
            Assert.Equal(800000, f.Balance(2));
            Assert.Contains(Service.financeMonitorBases.Values, p => p.guid == "c1" && p.count >= 1);

            // After the rule is off, 7 seconds cover more than one pass, and the new deposit must
            // stay untouched.
            Local(30001, Rule("c1", 1000000, 0));
            f.Deposit(3, 3000000);
            Thread.Sleep(7000);
            Assert.Equal(3000000, f.Balance(3));
        }

        [Fact]
        public void F4_RuleSentWhileAPassWaitsForTheBackEndLeavesThePassRunning()
        {
            // The minimum is far above any balance, so these rules never collect.
            Local(30001, Rule("m1", 1000000000000, 1));
            // Holding the Backend.State lock across the sleep and the second rule stalls whatever
            // in the back end needs that state, so the rule arrives while a pass is waiting.
            lock (f.Backend.State)
            {
                Thread.Sleep(6000);
                ClearLogs();
                Local(30001, Rule("m2", 1000000000000, 1));
            }
            Assert.Null(TestEnv.Said(Service.transLogs, Methods.GetLanguage("Exception"), 5, false));
            Local(30001, Rule("m1", 1, 0), Rule("m2", 1, 0));
        }

        [Fact]
        public void F4_FailedSendLogsAndLeavesTheBalance()
        {
            f.Deposit(4, 1500000);
            // A wrong wallet password makes the send fail; the finally block turns the rule off
            // and restores "wpw" for later tests.
            Service.SetPassword("wrong");
            try
            {
                ClearLogs();
                Local(30001, Rule("c2", 1000000, 1));
                TestEnv.Said(Service.transLogs, Methods.GetLanguage("AutoFinanceSendFailed"));
                Assert.Equal(1500000, f.Balance(4));
            }
            finally
            {
                Local(30001, Rule("c2", 1000000, 0));
                Service.SetPassword("wpw");
            }
        }

        [Fact]
        public void F4_GatesStopThePassWithTheirLogLine()
        {
            Gate(() => DynamicItems.CanAutoFinance = false, "MerchantHaveNullRightToOperate");
            DynamicItems.CanAutoFinance = true;
            // Zeroing the back end's balance keeps a poll from putting the local balance back to
            // 1000 during the gate.
            f.Backend.State.TronAccountBalance = 0;
            Gate(() => DynamicItems.TronBalance = new TronBalance { balance = "0" }, "ApproveAccountBalanceShortage");
            f.Backend.State.TronAccountBalance = 1000;
            DynamicItems.TronBalance = new TronBalance { balance = "1000" };
            Gate(() => DynamicItems.ApproveFinancePledgeShortage = -1, "ApprovePledgeLoading");
            DynamicItems.ApproveFinancePledgeShortage = 0;
            Gate(() => DynamicItems.UseRealHardWare = true, "HardwareWalletCanNotUseYsModel");
            DynamicItems.UseRealHardWare = false;

            f.Deposit(5, 2000000);
            // With no energy at the back end and an empty local pledge pool, the pass stops at the
            // pledge check and the 2000000 stays at index 5.
            f.Backend.State.TronEnergy = 0;
            Local(30001, Rule("c3", 1000000, 1));
            Gate(() => { DynamicItems.ApproveFinancePledgeShortage = 0; DynamicItems.ApproveFinancePledge = new TronEnergyPoolDTO { enough = true, available = 0 }; }, "ApprovePledgeShortage");
            Assert.Equal(2000000, f.Balance(5));
            Local(30001, Rule("c3", 1000000, 0));
            f.Backend.State.TronEnergy = 10000000;
            DynamicItems.ApproveFinancePledge = new TronEnergyPoolDTO { enough = true, available = 10000000 };
        }

        [Fact]
        public void F5_SettingsPushStoredInSqliteRefBlockCachedAndPlanCancelled()
        {
            lock (f.Backend.Balances) f.Backend.FinanceSettings.Add(new CashFinanceBase { guid = "s1", walletPubKey = f.Pub, mainCoinType = "195", coinType = FinanceFixture.Token.Split('@')[1], amountMin = "5" });
            f.Backend.PushFinance(FinanceFixture.Mid, (short)ResponseCommand.pushPermissionChanged, new RspCommonFeild { resultCode = 200 });
            // The setting was added without amountMax, so finding "-1" shows the pushed copy
            // reached SQLite.
            TestEnv.Until(() => DynamicItems.SqliteDbService.GetDataFormDb<CashFinanceBase>("", "").Exists(p => p.guid == "s1" && p.amountMax == "-1"));
            Assert.True(DynamicItems.RspRefBlockDictionary.ContainsKey("195@195"));

            var plan = new FinancePreDealReq { mainPlanGuid = "AU-test", merchantId = FinanceFixture.Mid, walletPubKey = f.Pub, singleFinancePreDeals = new System.Collections.Generic.List<SingleFinancePreDeal> { new SingleFinancePreDeal { apiCoinType = FinanceFixture.Token, toAddress = f.Target, businessType = 7 } } };
            Assert.True(Manager.PrepareDealFinanceInfo(plan));
            Assert.True(f.Backend.State.FinancePlans.ContainsKey("AU-test"));
            Assert.True(Manager.DropFinance("AU-test", FinanceFixture.Token));
            TestEnv.Until(() => !f.Backend.State.FinancePlans.ContainsKey("AU-test"));
            // An invalid target address makes the same plan be refused.
            plan.singleFinancePreDeals[0].toAddress = "not an address";
            Assert.False(Manager.PrepareDealFinanceInfo(plan));
        }

        [Fact]
        public void F5_MerchantDeletedPushQuitsOnlyThatMerchant()
        {
            Action<long> push = m => f.Backend.PushFinance(FinanceFixture.Mid, (short)ResponseCommand.pushMessage, new PushMessage { resultCode = 200, type = (int)PushType.PUSH_TYPE_MERCHANT_DELETED, merchantId = m });
            try
            {
                push(9999);
                // A deletion push for another merchant id must not set the quit flag within 2;
                // false makes Until return the result rather than fail.
                Assert.False(TestEnv.Until(DynamicItems.GetForceQuit, 2, false));
                push(FinanceFixture.Mid);
                TestEnv.Until(DynamicItems.GetForceQuit);
            }
            finally { DynamicItems.ForceQuit = false; }
        }
    }
}

/*
 * Runs the client's first-time setup, manager session and CoreService against a back end started
 * in-process for each test, on free ports that StartBackend writes into StaticItems.CommonSetting.
 * Each test builds services on the shared static state (DynamicItems, StaticItems), drives them,
 * and waits on events or TestEnv.Until polls, because replies arrive on other threads. Sessions
 * made through Session are kept so that Dispose can stop their timers and connections before the
 * back end stops. Private clock fields of BaseService are moved back by reflection, so the
 * five-second throttle on login and connect can be passed without waiting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;
using Zallevan.Backend;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.TcpEntity;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Services;
using StandIn = Zallevan.Backend.Backend;

namespace Zallevan.Tests
{
    /// <summary>L1, L2, L15 against the back-end stand-in started in-process: first-time setup, manager session, CoreService.</summary>
    public class BackendSessionTests : IDisposable
    {
        /// <summary>
        /// Merchant id given to the back end's constructor; every session, lookup and merchant
        /// record in these tests uses it.
        /// </summary>
        const long Mid = 1001;
        readonly StandIn backend;
        /// <summary>
        /// Every ManagerService made by Session, kept so that Dispose can stop it even when an
        /// assertion ended the test early.
        /// </summary>
        readonly List<ManagerService> sessions = new List<ManagerService>();

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own back end on its own
        /// ports.
        /// </summary>
        public BackendSessionTests() { TestEnv.Init(); backend = StartBackend(); }

        public void Dispose()
        {
            // Each timer is stopped before its session, so the timer is no longer running while
            // the connection closes.
            sessions.ForEach(s => { s.ServiceTimer.Stop(); s.Stop(); });
            backend.Stop();
        }

        /// <summary>Starts the stand-in on free ports (merchant 1001, user "admin", password "pw0", whose encrypted form has a +) and points the hosts at it.</summary>
        public static StandIn StartBackend()
        {
            // Two separate free ports: the TCP one is for sessions and the HTTP one is for every
            // web call. The constructor takes them in the order tcp, http, merchant, user,
            // password.
            int tcp = TestEnv.FreePort(), http = TestEnv.FreePort();
            var b = new StandIn(new[] { tcp.ToString(), http.ToString(), Mid.ToString(), "admin", "pw0" });
            b.Start(tcp, http);
            string host = "http://127.0.0.1:" + http + "/";
            StaticItems.ProgramInfo.IsTest = false;
            StaticItems.CommonSetting = new CommonSetting { centerUrl = host + "api/website/valid/", baseUrl = host + "api/", apiHostUrl = host + "api/", coreUrl = host + "api/core/", marketUrl = host + "app/Kline/get_currency_data" };
            return b;
        }

        ManagerService Session(string password)
        {
            // LoginingUser is set before the ManagerService is built, so the password chosen by
            // the test ("bad" or "pw0") is the one the session logs in with.
            DynamicItems.LoginingUser = new UserBaseData { merchantId = Mid, userName = "admin", password = password };
            var ms = new ManagerService();
            sessions.Add(ms);
            // The session goes straight to the merchant's TCP port and permission key as the back
            // end holds them, with no first-time setup.
            ms.Init("127.0.0.1:" + backend.State.Merchant(Mid).Port, Mid, backend.State.Merchant(Mid).PermissionPubKey);
            return ms;
        }

        /// <summary>
        /// Puts the named private DateTime of BaseService six seconds in the past. Because one more
        /// second than the throttle has passed, the next Login or Connect is not held back.
        /// </summary>
        static void SetClock(BaseService s, string field) { typeof(BaseService).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(s, DateTime.Now.AddSeconds(-6)); }

        [Fact]
        public void FirstInitSavesMerchantThenManagerInitAndHostLookups()
        {
            var first = new FirstInitService();
            var done = new ManualResetEvent(false);
            string msg = null;
            // A message box also ends the wait, so a refusal shows up at once through msg instead
            // of as a ten-second timeout.
            first.MessageBoxEvent = m => { msg = m; done.Set(); return null; };
            first.InitSucceedEvevt = () => { done.Set(); return null; };
            first.btnFirstInit(Mid, "admin", "pw0");
            Assert.True(done.WaitOne(10000));
            Assert.Null(msg);
            Merchant m = backend.State.Merchant(Mid);
            Assert.True(m.Inited);
            MerchantInfo saved = DynamicItems.MerChantDataBase.merchantData.Find(p => p.merchanId == Mid);
            Assert.Equal(m.PermissionPubKey, saved.permissionPubkey);
            Assert.Equal("127.0.0.1:" + m.Port, saved.ip + ":" + saved.port);

            var http = new HttpService();
            Assert.Equal(m.Port.ToString(), http.GetHostByMerchantId(Mid).port);
            Assert.Equal(m.Ctoken, http.GetBaseInfo(Mid, "pw0").ctoken);
            // A wrong password gives no base info at all, rather than an empty one.
            Assert.Null(http.GetBaseInfo(Mid, "bad"));

            var init = new ManagerInitService();
            VerifyOperate op = null;
            // An AutoResetEvent clears itself after each wait, so the second WaitOne needs a fresh
            // reply from InitMerchantInfo and cannot pass on the verify reply.
            var replied = new AutoResetEvent(false);
            init.onVerifyBussinessToken = (o, i) => { op = o; replied.Set(); };
            init.Init("127.0.0.1:" + m.Port, Mid, m.Stoken, m.Ctoken, "pw0");
            init.Connect();
            Assert.True(replied.WaitOne(5000));
            Assert.True(op.verifySucceed);
            init.InitMerchantInfo();
            Assert.True(replied.WaitOne(5000));
            Assert.True(op.initSucceed);
            Assert.Equal(m.PermissionPubKey, op.permissionPubKey);
            init.Stop();
        }

        [Fact]
        public void WrongFirstInitPasswordRefusedByCentreAndByVerify()
        {
            var first = new FirstInitService();
            string msg = null;
            first.MessageBoxEvent = m => { msg = m; return null; };
            // Reaching the success handler with the wrong password throws, so only the message-box
            // path is expected.
            first.InitSucceedEvevt = () => throw new Exception("initialised with a wrong password");
            first.btnFirstInit(Mid, "admin", "bad");
            Assert.Equal("商户号、用户名或密码错误！", msg);

            Merchant mer = backend.State.Merchant(Mid);
            var verify = new VerifyService();
            var refused = new ManualResetEvent(false);
            verify.MessageBoxEvent = m => { msg = m; refused.Set(); return null; };
            // a first connection ends after a header whose body never comes; the next one is read from its start
            var cut = new TcpListener(IPAddress.Loopback, 0);
            cut.Start();
            verify.Init("127.0.0.1:" + ((IPEndPoint)cut.LocalEndpoint).Port, Mid, mer.Stoken, mer.Ctoken, "bad", mer.ApiKey);
            verify.Connect();
            using (var s = cut.AcceptTcpClient())
            {
                TestEnv.Until(() => verify.IsConnected);
                var h = ByteBuffer.Allocate();
                // The header takes 4 + 8 + 2 + 4 + 4 = 22 bytes, so exactly 22 are written. The
                // using block then closes the client before any body is sent.
                h.WriteInt(122); h.WriteLong(0); h.WriteShort(30000); h.WriteInt(0); h.WriteInt(0);
                s.GetStream().Write(h.ToArray(), 0, 22);
            }
            cut.Stop();
            // The verify service must first see the cut connection drop. It is then pointed at the
            // real merchant port, where the wrong password must give a message containing 4011.
            TestEnv.Until(() => !verify.IsConnected);
            verify.Init("127.0.0.1:" + mer.Port, Mid, mer.Stoken, mer.Ctoken, "bad", mer.ApiKey);
            verify.Connect();
            Assert.True(refused.WaitOne(5000));
            Assert.Contains("4011", msg);
            verify.Stop();
            // The refused verify must leave the merchant still not initialised.
            Assert.False(mer.Inited);
        }

        [Fact]
        public void ManagerSessionLogsInOpensPushChannelAndHeartbeats()
        {
            var ms = Session("pw0");
            int beats = 0;
            // Counts heartbeat warnings; the test expects one for each HeartBeat call.
            ms.OnHeartBeatWarning += () => beats++;
            Assert.True(ms.Connect());
            TestEnv.Until(() => ms.IsPush);
            Assert.True(ms.IsLogin);
            User u = backend.State.Users.Find(p => p.UserName == "admin");
            Assert.Equal(u.UserId, DynamicItems.CurrentUser.userId);
            // The user is stored in UserBaseInfo with an empty password, not with "pw0".
            Assert.Contains(DynamicItems.UserBaseInfo.userBaseData, p => p.userId == u.UserId && p.password == "");
            ms.HeartBeat(ms.GetRequestId());
            ms.HeartBeat(ms.GetRequestId());
            TestEnv.Until(() => beats == 2);

            // logged out, the timer does not log in again; released, it does not connect again
            ms.LoginOut();
            // With the clock moved back, only the logged-out state can keep the timer from logging
            // in again within three seconds.
            SetClock(ms, "lastLoginTime");
            Assert.False(TestEnv.Until(() => ms.IsLogin, 3, false));
            ms.Release();
            // The same applies to connecting: after Release, the throttle is out of the way and no
            // reconnect may happen.
            SetClock(ms, "lastConnectTime");
            Assert.False(TestEnv.Until(() => ms.IsConnected, 3, false));
        }

        [Fact]
        public void ErrorReplyCountedAndWrittenToBaseLog()
        {
            var ms = Session("pw0");
            ms.Connect();
            TestEnv.Until(() => ms.IsPush);
            int logs = DynamicItems.BaseLog.BaseLogData.Count;
            // The password is changed only after login, so the next push request gets an error
            // reply (11002) rather than a login refusal.
            DynamicItems.CurrentUser.password = "bad";
            ms.PushRequest();
            // The log count is read before the request, so the wait ends exactly when this reply
            // has been written.
            TestEnv.Until(() => DynamicItems.BaseLog.BaseLogData.Count == logs + 1);
            Assert.Equal(1, ms.WorryCountDictionary[11002].count);
            Assert.Equal(11002, DynamicItems.BaseLog.BaseLogData.Last().messageCode);
            Assert.True(ms.HasNewWorryMessage);
        }

        [Fact]
        public void LoginRefused4012AndFiveSecondThrottles()
        {
            var ms = Session("bad");
            var refusals = new List<string>();
            ms.MessageBoxEvent = m => { lock (refusals) refusals.Add(m); return null; };
            Assert.True(ms.Connect());
            TestEnv.Until(() => refusals.Count == 1);
            Assert.EndsWith("：密码错误！", refusals[0]);
            // A refused login leaves the TCP connection up but not logged in.
            Assert.True(ms.IsConnected);
            Assert.False(ms.IsLogin);

            DynamicItems.LoginingUser.password = "pw0";
            // Login returns true even inside the throttle window, but nothing logs in: half a
            // second later IsLogin is still false.
            Assert.True(ms.Login());
            Thread.Sleep(500);
            Assert.False(ms.IsLogin);
            SetClock(ms, "lastLoginTime");
            Assert.True(ms.Login());
            TestEnv.Until(() => ms.IsLogin);

            ms.Stop();
            TestEnv.Until(() => !ms.IsConnected);
            // The same throttle applies to Connect after Stop: it returns true, yet no connection
            // comes up until lastConnectTime is moved back.
            Assert.True(ms.Connect());
            Thread.Sleep(500);
            Assert.False(ms.IsConnected);
            SetClock(ms, "lastConnectTime");
            Assert.True(ms.Connect());
            TestEnv.Until(() => ms.IsConnected);
        }

        [Fact]
        public void ConnectRefusedWhenBackEndUnreachable()
        {
            // Checked first so that a failing Connect below can only come from the unreachable
            // apiHostUrl, a free port with nothing listening.
            Assert.True(Methods.GetInternetConnectedState());
            StaticItems.CommonSetting.apiHostUrl = "http://127.0.0.1:" + TestEnv.FreePort() + "/api/";
            var ms = Session("pw0");
            Assert.False(ms.Connect());
            Assert.False(ms.IsConnected);
        }

        [Fact]
        public void CoreServiceFeesTransactionLookupAndMarket()
        {
            Coin eth = backend.State.Coins.Find(p => p.EnName == "ETH");
            // Sets the back end's ETH fee so that the value that reaches
            // CoinChargeData["60@60"].BestCharge can be recognised.
            eth.Fee = "0.00077";
            CoreService core = DynamicItems.CoreService;
            core.GetServiceCharge("60@60", "ETH");
            TestEnv.Until(() => DynamicItems.CoinChargeData.ContainsKey("60@60") && DynamicItems.CoinChargeData["60@60"].BestCharge == "0.00077");

            core.GetRealTimeMarket();
            Assert.Equal(eth.Close, DynamicItems.RealTimeMarket.data.Find(p => p.name == "ETH").close);

            string txid = backend.Deposit(Mid, "w", "60@60", "0x1", "1500000000000000000");
            var seen = new List<string>();
            core.onRspExchangeDataHandler = (t, guid) => { seen.Add(guid); return null; };
            // A txid the back end does not know calls no handler; only the deposit's txid, tagged
            // "c", does.
            core.GetExchangeData("ETH", "60", "60", 10001, "unknown", "a");
            core.GetExchangeData("ETH", "60", "60", 10001, txid, "c");
            Assert.Equal(new[] { "c" }, seen);
            // a lookup still under way when the payment window kills them fires no handler
            HttpHandler lookup = backend.Http["transaction"];
            // Wraps the stored handler so the lookup still answers, but only after a one-second
            // delay. KillAllExDataThread at 200 ms therefore lands while the lookup is under way.
            backend.Http["transaction"] = (r, v, b) => { Thread.Sleep(1000); return lookup(r, v, b); };
            core.DelegateGetExchangeData("ETH", "60", "60", 10001, txid, "k");
            Thread.Sleep(200);
            core.KillAllExDataThread();
            Thread.Sleep(2000);
            Assert.Equal(new[] { "c" }, seen);
        }
    }
}

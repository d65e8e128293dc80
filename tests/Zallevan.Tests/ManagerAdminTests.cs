/*
 * Drives the administrator side of ManagerService (operators, permissions, the login password,
 * wallets, supported coins and coin keys) against an in-process BackendStandIn over real TCP and
 * HTTP ports. ManagerAdminFixture starts the server once for the class and logs two sessions in as
 * the same user. Only the first session gets a message handler, so Messages holds only its
 * messages. Each test calls a ManagerService method, then polls with TestEnv.Until or TestEnv.Said
 * until the reply or push shows up in the static DynamicItems, in the server's State or in SQLite.
 * The fixture and DynamicItems are shared, so tests that change server state put it back in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;
using Zallevan.Backend;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Services;
using BackendStandIn = Zallevan.Backend.Backend;

namespace Zallevan.Tests
{
    /// <summary>The back-end stand-in in-process and two logged-in sessions of the merchant's administrator (the second receives the pushes).</summary>
    public class ManagerAdminFixture : IDisposable
    {
        /// <summary>
        /// Merchant id given to the server on its command line and used by both logins and every
        /// request.
        /// </summary>
        public const long M = 73001;
        public readonly BackendStandIn Server;
        public readonly ManagerService Ms, Other;
        public readonly List<string> Messages = new List<string>();

        public ManagerAdminFixture()
        {
            TestEnv.Init();
            // Two separate free ports, because the server listens on TCP for the sessions and on
            // HTTP for the API whose address is set in apiHostUrl.
            int tcp = TestEnv.FreePort(), http = TestEnv.FreePort();
            Server = new BackendStandIn(new[] { tcp.ToString(), http.ToString(), M.ToString(), "admin", "pw" });
            Server.Start(tcp, http);
            StaticItems.CommonSetting.apiHostUrl = "http://127.0.0.1:" + http + "/api/";
            // A no-op callback, set before any login so that coin value changes pushed during
            // login have a handler to call.
            DynamicItems.CurrentUserCoinValueChanged = (c, t) => null;
            // Both sessions log in with this same user, so the first test's password change has to
            // be written back here too.
            DynamicItems.LoginingUser = new UserBaseData { merchantId = M, userName = "admin", password = "pw" };
            Ms = Login(tcp);
            Other = Login(tcp);
            // Attached only after both logins, so Messages starts empty and never gets messages
            // from the second session.
            Ms.MessageBoxEvent = m => { lock (Messages) Messages.Add(m); return null; };
        }

        private static ManagerService Login(int tcp)
        {
            var ms = new ManagerService();
            // The merchant id passed here matches M and the server's arguments; the third argument
            // is left empty.
            ms.Init("127.0.0.1:" + tcp, M, "");
            ms.Connect();
            // Blocks until the session reports it is logged in, so every test starts with a
            // logged-in session.
            TestEnv.Until(() => ms.IsLogin);
            return ms;
        }

        public void Dispose()
        {
            // Both sessions are marked logged out and their timers and connections stopped before
            // the server shuts down underneath them.
            foreach (var ms in new[] { Ms, Other }) { ms.HasLogin = false; ms.ServiceTimer.Stop(); ms.Stop(); }
            Server.Stop();
        }
    }

    /// <summary>L3-L6 through ManagerService against the back-end stand-in.</summary>
    public class ManagerAdminTests : IClassFixture<ManagerAdminFixture>
    {
        /// <summary>
        /// Only a name for the coin type used in the supported-coin assertions; the string is
        /// compared as a whole.
        /// </summary>
        const long M = ManagerAdminFixture.M;
        const string Usdt = "60@0xdac17f958d2ee523a2206206994597c13d831ec7";
        readonly ManagerAdminFixture fx;
        readonly ManagerService ms;
        readonly long me;

        public ManagerAdminTests(ManagerAdminFixture fx)
        {
            TestEnv.Init();
            this.fx = fx;
            ms = fx.Ms;
            // The logged-in user's id, filled in by the fixture's logins and used as the target of
            // the password, status and wallet calls.
            me = DynamicItems.CurrentUser.userId;
            // Cleared for each test so that TestEnv.Said only matches messages from that test.
            lock (fx.Messages) fx.Messages.Clear();
        }


        [Fact]
        public void UserAddedIsListedPushedGivenPermissionStatusAndPasswordChangeQuits()
        {
            // One limit row for coin "0@0", so the pushed details can be checked for its dayLimit
            // of "5".
            var limits = new List<CoinLimit> { new CoinLimit { apiCoinType = "0@0", status = 1, singleLimit = "1", dayLimit = "5" } };
            // The second argument 0 makes this an add; the refused-changes test passes 1 for an
            // alter.
            Assert.True(ms.AddOrAlterUserInfo(new ReqSetUserInfoFeild { merchantId = M, userName = "clerk", nickName = "Clerk", passWord = "c1", LimimtData = limits }, 0));
            TestEnv.Said(fx.Messages, "新增操作员信息成功");
            Func<UserInfoFeild> clerk = () => DynamicItems.ManagerUserInfo.userData?.Find(p => p.userName == "clerk");
            // Also waits for "60@60" in CurrentUserSupportCoin, so the coin data loaded after the
            // add is in place before the clerk's id is read.
            TestEnv.Until(() => clerk() != null && DynamicItems.CurrentUserSupportCoin.ContainsKey("60@60"));
            long id = clerk().userId;
            Assert.Equal(1, clerk().status);
            // nobody asked for the clerk's details: the other session got them pushed (21053)
            TestEnv.Until(() => DynamicItems.ManagerUserDetails.ContainsKey(id));
            Assert.Equal("5", DynamicItems.ManagerUserDetails[id].LimimtData.Single().dayLimit);

            // The permission reply should then list a row for the clerk with userType 0.
            ms.QueryPermissionInfo(id);
            TestEnv.Until(() => DynamicItems.BasePermissions.Exists(p => p.userId == id && p.userType == 0));
            // Status 0 turns the clerk off; the listed status changes from 1 to 0 only once the
            // refreshed list arrives.
            ms.AlterUserStatus(id, 0);
            TestEnv.Said(fx.Messages, "修改员工状态成功");
            TestEnv.Until(() => clerk().status == 0);

            bool changed = false;
            ms.PasswordChanged = () => { changed = true; return null; };
            ms.AlterLoginPassword(me, "pw", "pw2");
            // A password change both raises PasswordChanged and sets the static ForceQuit, so the
            // wait needs both.
            TestEnv.Until(() => changed && DynamicItems.ForceQuit);
            // ForceQuit is reset and the stored password updated so that later tests in this class
            // see a session that is not quitting and the current password.
            DynamicItems.ForceQuit = false;
            DynamicItems.LoginingUser.password = "pw2";
            Assert.Equal("pw2", fx.Server.State.Users.Find(p => p.UserId == me).Password);
        }

        [Fact]
        public void RefusedUserChangesReportFailureAndDoNotQuit()
        {
            // User id 999999 is not on the server, so the alter (type 1) fails.
            ms.AddOrAlterUserInfo(new ReqSetUserInfoFeild { merchantId = M, userId = 999999, userName = "ghost" }, 1);
            TestEnv.Said(fx.Messages, "修改操作员信息失败");
            ms.AlterUserStatus(me, 0);
            TestEnv.Said(fx.Messages, "修改员工状态失败");
            ms.AlterLoginPassword(me, "wrong", "x");
            TestEnv.Said(fx.Messages, "密码修改失败");
            // None of the three refusals may set ForceQuit, unlike the successful password change.
            Assert.False(DynamicItems.ForceQuit);
        }

        [Fact]
        public void WalletCreatedIsBoundListedDetailedAndUntied()
        {
            DynamicItems.CurrentWallet = null;
            // A fresh Guid on every run keeps the key from clashing with wallets the shared server
            // already holds; the device id is built from the key so the details lookup can be
            // matched.
            string pub = "xpub-" + Guid.NewGuid().ToString("N"), dev = "dev-" + pub, bound = null;
            ms.NewWalletByBind = (mk, pk) => { bound = mk + "|" + pk; return null; };
            ms.OperateWalletInfo(new ReqSetWalletInfoFeild { userId = me, walletPubKey = pub, walletName = "main", deviceGuid = dev }, 0, "masterkey");
            // no current wallet yet: the details reply binds it
            TestEnv.Until(() => bound == "masterkey|" + pub);
            Func<WalletFeild> listed = () => DynamicItems.ManagerWalletBaseInfomation.walletData?.Find(p => p.walletPubKey == pub);
            TestEnv.Until(() => listed() != null && listed().status == 1 && listed().deviceGuid == dev);

            // Looks the wallet up by device id; the wait then checks that the reply carries the
            // same key.
            ms.QueryWalletDetails(dev);
            TestEnv.Until(() => DynamicItems.ManagerWalletInfomation.WalletInfos.Exists(p => p.deviceGuid == dev && p.walletPubKey == pub));
            ms.QueryWalletBalance(pub);
            // "[]" is the empty list a new wallet reports before any deposit.
            TestEnv.Until(() => DynamicItems.ManagerWalletBalace.Exists(p => p.walletPubKey == pub && p.BalanceInfo == "[]"));
            // Mode 0 unties the wallet; the listed status then falls from 1 to 0.
            ms.UntyingWalletInfo(me, pub, dev, 0);
            TestEnv.Said(fx.Messages, "钱包绑定关系修改成功");
            TestEnv.Until(() => listed().status == 0);
        }

        [Fact]
        public void WalletOfAnotherMerchantOrWithoutCoinsRefused()
        {
            // A wallet owned by merchant 1 rather than M, added under the State lock, so adding
            // the same key for M has to be refused.
            lock (fx.Server.State) fx.Server.State.Wallets.Add(new WalletInfo { MerchantId = 1, Wallet = new WalletFeild { walletPubKey = "xpub-taken" } });
            ms.OperateWalletInfo(new ReqSetWalletInfoFeild { userId = me, walletPubKey = "xpub-taken" }, 0, "");
            TestEnv.Said(fx.Messages, "新增钱包信息失败：该钱包为其他商户钱包");
            var coins = fx.Server.State.ContractsOf(M);
            // Every coin of M is disabled for the second refusal and switched back on in finally,
            // because other tests in the class need the coins.
            coins.ForEach(p => p.enable = 0);
            try
            {
                ms.OperateWalletInfo(new ReqSetWalletInfoFeild { userId = me, walletPubKey = "xpub-" + Guid.NewGuid() }, 1, "");
                TestEnv.Said(fx.Messages, "修改钱包信息失败：商户未配置币种");
            }
            finally { coins.ForEach(p => p.enable = 1); }
            // Neither refused call may leave the other merchant's wallet in the local list.
            Assert.DoesNotContain(DynamicItems.ManagerWalletBaseInfomation.walletData ?? new List<WalletFeild>(), p => p.walletPubKey == "xpub-taken");
        }

        void FetchCoins()
        {
            // The flag is cleared first so that the wait below sees this reply set it, not an
            // earlier one.
            ms.hasGetSupportCoin = false;
            Assert.True(ms.GetSupportContractData());
            TestEnv.Until(() => ms.hasGetSupportCoin);
        }

        static bool Used(string apiCoinType)
        {
            // Single throws if the coin is missing from the SQLite table or listed twice, so each
            // check also proves there is exactly one row.
            return DynamicItems.SqliteDbService.GetDataFormDb<CoinData>("", "").Single(p => p.ApiCoinType == apiCoinType).Used;
        }

        [Fact]
        public void SupportedCoinsSavedWithoutErrorOnesAndCoinTableRefreshed()
        {
            var list = fx.Server.State.ContractsOf(M);
            lock (fx.Server.State)
            {
                // Removed before adding so that a rerun against the shared State never leaves two
                // "2@2" rows; error = 1 marks it as a coin to skip.
                list.RemoveAll(p => p.apiCoinType == "2@2");
                list.Add(new ContractData { apiCoinType = "2@2", mainCoinType = "2", symbol = "LTC", alias = "LTC", decimals = "8", enable = 1, error = 1 });
            }
            FetchCoins();
            Assert.Contains(DynamicItems.ContractDatas.ContractDataList, p => p.apiCoinType == Usdt);
            Assert.DoesNotContain(DynamicItems.ContractDatas.ContractDataList, p => p.apiCoinType == "2@2");
            // Coins from the reply are marked Used in SQLite, but the one with error = 1 is not.
            Assert.True(Used(Usdt));
            Assert.False(Used("2@2"));
            // Reads back the list saved under the merchant data path; the count of 5 depends on
            // the server's contract list for M.
            Assert.Equal(5, Methods.Get<ContractDatas>("", StaticItems.MerchantDataPath).ContractDataList.Count);

            // Once error is cleared, the next fetch marks "2@2" as Used.
            list.Find(p => p.apiCoinType == "2@2").error = 0;
            FetchCoins();
            Assert.True(Used("2@2"));
        }

        [Fact]
        public void CoinKeysGiveAddressesAChildTheAliasAndDisabledCoinRefused()
        {
            FetchCoins();
            // A new wallet from a fresh mnemonic, so each run starts with no address rows under
            // its BTC key.
            var wallet = new CoinWallet("w", "pw", CoinBase.GetMemoryCode(0), false);
            DynamicItems.CurrentWallet = wallet;
            var btc = wallet.CoinDatas.Find(p => p.ApiCoinType == "0@0");
            // A null alias matches every address row under the BTC coin key; any other value also
            // filters on the alias.
            Func<string, List<RspPathData>> rows = alias => DynamicItems.SqliteDbService.GetDataFormDb<RspPathData>("", "").FindAll(p => p.parentPubkey == btc.CoinPubKey && (alias == null || p.alias == alias));

            ms.UpdateWalletCoinPubKeyToService();
            // After the upload the server reports one address, the main one.
            TestEnv.Until(() => rows(null).Count == 1);
            // the stand-in's main address is the one the library derived locally
            Assert.Equal(btc.MainAddress, rows(null)[0].address);

            ExportPrivateKey child = null;
            ms.OnExportChildEvent = e => child = e;
            Assert.True(ms.CreateChildPath(btc, "g1", "first"));
            TestEnv.Until(() => child != null && rows("first").Count == 1);
            // The child gets index 10002, the next after the main address at 10001.
            Assert.Equal(10002, child.addressIndex);
            Assert.Equal(child.Address, rows("first")[0].address);

            // The first argument "0" selects the coin; the address is found by its value, and the
            // new alias replaces "first".
            ms.AlterPathAlias("0", child.Address, "renamed");
            TestEnv.Said(fx.Messages, "地址别名修改成功");
            TestEnv.Until(() => rows("renamed").Count == 1);

            var coin = fx.Server.State.ContractsOf(M).Find(p => p.apiCoinType == "0@0");
            // With "0@0" disabled on the server, a second child path is refused; enable is set
            // back in finally.
            coin.enable = 0;
            try
            {
                ms.CreateChildPath(btc, "g2", "second");
                TestEnv.Said(fx.Messages, "币种已禁用");
            }
            finally { coin.enable = 1; }
            // Only the main address and the first child are stored; the refused "second" added
            // nothing.
            Assert.Equal(2, rows(null).Count);
        }
    }
}

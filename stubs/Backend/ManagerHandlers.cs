// Stand-in for the merchant back end (part of stubs/Backend): the manager's users and wallets (30003-30013), supported
// coins (21023), coin public keys and addresses (21008, 21009, 21010, 21054) and the pushes 21051 and 21053 (user details;
// forced logout of a disabled user).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.DataUtils;
using Zallevan.BaseCores.DeEncrypt;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;

namespace Zallevan.Backend
{
    public class WalletInfo
    {
        public long MerchantId;
        public WalletFeild Wallet;
    }

    public partial class State
    {
        /// <summary>Addresses made from the uploaded coin public keys (main address at 10001, children after it).</summary>
        public readonly List<RspPathData> Paths = new List<RspPathData>();
        /// <summary>Coin public keys uploaded (21008).</summary>
        public readonly List<ReqCreateRootPathFeild> Roots = new List<ReqCreateRootPathFeild>();
        public readonly List<WalletInfo> Wallets = new List<WalletInfo>();
        /// <summary>User status (1 enabled, 0 disabled; 1 when not set) and support coins (all enabled coins when not set).</summary>
        public readonly Dictionary<long, int> UserStatus = new Dictionary<long, int>();
        public readonly Dictionary<long, List<CoinLimit>> UserCoins = new Dictionary<long, List<CoinLimit>>();
        private readonly Dictionary<long, List<ContractData>> contracts = new Dictionary<long, List<ContractData>>();

        /// <summary>The merchant's supported coins; enable 0 is a disabled coin.</summary>
        public List<ContractData> ContractsOf(long merchantId)
        {
            lock (this)
            {
                List<ContractData> list;
                if (!contracts.TryGetValue(merchantId, out list))
                    contracts[merchantId] = list = new List<ContractData>
                    {
                        new ContractData { apiCoinType = "0@0", mainCoinType = "0", symbol = "BTC", alias = "BTC", decimals = "8", enable = 1 },
                        new ContractData { apiCoinType = "60@60", mainCoinType = "60", symbol = "ETH", alias = "ETH", decimals = "18", gasLimit = 21000, enable = 1 },
                        new ContractData { apiCoinType = "60@0xdac17f958d2ee523a2206206994597c13d831ec7", mainCoinType = "60", symbol = "USDT", alias = "USDT-ERC20", decimals = "6", gasLimit = 60000, enable = 1, tokenStatus = 1 },
                        // the TRON coins the collection service serves
                        new ContractData { apiCoinType = "195@195", mainCoinType = "195", symbol = "TRX", alias = "TRX", decimals = "6", enable = 1 },
                        new ContractData { apiCoinType = "195@TR7NHqjeKQxGTCi8q8ZY4pL8otSzgjLj6t", mainCoinType = "195", symbol = "USDT", alias = "USDT-TRC20", decimals = "6", enable = 1, tokenStatus = 1 }
                    };
                return list;
            }
        }
    }

    public partial class Backend
    {
        /// <summary>An address balance as another part keeps it (left unchanged, "0", when none does).</summary>
        partial void AddressBalance(string apiCoinType, string address, ref string amount);

        partial void RegisterManager()
        {
            Tcp[30003] = Authed(SetUser);
            Tcp[30004] = Authed((c, f, me) =>
            {
                if (!Own(c, f, Serializer<ReqCommonMerchantIdFeild>.ToObject(f.Body).merchantId, me)) return;
                var rsp = new RspGetUserInfoFeild { resultCode = 200, resultMsg = "success", merchantId = me.MerchantId };
                lock (State) rsp.userData = State.Users.FindAll(p => p.MerchantId == me.MerchantId).Select(p => new UserInfoFeild { userId = p.UserId, userName = p.UserName, nickName = p.NickName, userType = p.UserType, status = StatusOf(p) }).ToList();
                c.Reply(f.Cmd, f.RequestId, rsp);
            });
            Tcp[30005] = Authed((c, f, me) =>
            {
                var req = Serializer<ReqCommonMerchantIdUserIdFeild>.ToObject(f.Body);
                if (!Own(c, f, req.merchantId, me)) return;
                var u = UserOf(me, req.userId);
                c.Reply(f.Cmd, f.RequestId, u == null ? new RspUserDetailsFeild { resultCode = 400, resultMsg = "no such user", userId = req.userId } : DetailsOf(u));
            });
            Tcp[30006] = Authed((c, f, me) =>
            {
                var req = Serializer<ReqCommonMerchantIdUserIdFeild>.ToObject(f.Body);
                if (!Own(c, f, req.merchantId, me)) return;
                var u = UserOf(me, req.userId);
                c.Reply(f.Cmd, f.RequestId, new RspQueryPermission { resultCode = u == null ? 400 : 200, resultMsg = u == null ? "no such user" : "success", userId = req.userId, userType = u == null ? 0 : u.UserType });
            });
            Tcp[30007] = Authed((c, f, me) =>
            {
                var req = Serializer<ReqAlterUserStatusFeild>.ToObject(f.Body);
                if (!Own(c, f, req.merchantId, me)) return;
                var u = UserOf(me, req.userId);
                var rsp = Refusal(me.UserType != 1 ? 403 : u == null || u == me || req.status < 0 || req.status > 1 ? 400 : 200,
                    me.UserType != 1 ? "only the merchant's administrator manages users" : "no such user, own status or status not 0/1");
                if (rsp.resultCode == 200) lock (State) State.UserStatus[u.UserId] = req.status;
                c.Reply(f.Cmd, f.RequestId, rsp);
                // a disabled user is logged out wherever it is logged in (21053, as the collection service reads it)
                List<Conn> to;
                lock (Conns) to = Conns.FindAll(p => rsp.resultCode == 200 && req.status == 0 && p != c && State.UserOf(p) == u);
                to.ForEach(p => p.Reply(21053, 0, Serializer<PushMessage>.ToBytes(new PushMessage { resultCode = 200, type = (int)Zallevan.BaseCores.Enums.PushType.PUSH_TYPE_FORCELOGOUT, merchantId = u.MerchantId, userId = u.UserId, resultData = "" })));
            });
            Tcp[30012] = Authed((c, f, me) =>
            {
                var req = Serializer<ReqAlterPasswordFeild>.ToObject(f.Body);
                if (!Own(c, f, req.merchantId, me)) return;
                var rsp = Refusal(req.userId != me.UserId ? 403 : !State.PasswordMatches(req.oldpassword, me.Password) ? 4012 : string.IsNullOrEmpty(Plain(req.newpassword)) ? 400 : 200,
                    req.userId != me.UserId ? "only the user changes the own password" : "old password wrong or new one empty");
                if (rsp.resultCode == 200) lock (State) { me.Password = Plain(req.newpassword); me.NeedResetPwd = false; }
                c.Reply(f.Cmd, f.RequestId, rsp);
            });
            Tcp[30008] = Authed(SetWallet);
            Tcp[30009] = Authed((c, f, me) =>
            {
                if (!Own(c, f, Serializer<ReqCommonMerchantIdFeild>.ToObject(f.Body).merchantId, me)) return;
                lock (State) c.Reply(f.Cmd, f.RequestId, new RspGetWalletBaseData { resultCode = 200, resultMsg = "success", walletData = State.Wallets.FindAll(p => p.MerchantId == me.MerchantId).Select(p => p.Wallet).ToList() });
            });
            Tcp[30011] = Authed((c, f, me) =>
            {
                var req = Serializer<ReqQueryWalletDetailsFeild>.ToObject(f.Body);
                if (!Own(c, f, req.merchantId, me)) return;
                var w = WalletOf(me, null, req.deviceGuid);
                c.Reply(f.Cmd, f.RequestId, w ?? new WalletFeild { resultCode = 400, resultMsg = "no wallet on this device", deviceGuid = req.deviceGuid });
            });
            Tcp[30010] = Authed((c, f, me) =>
            {
                var req = Serializer<ReqUntyingWalletBind>.ToObject(f.Body);
                if (!Own(c, f, req.merchantId, me)) return;
                var w = WalletOf(me, req.walletPubKey, req.deviceGuid);
                var rsp = Refusal(w == null || UserOf(me, req.userId) == null ? 400 : me.UserType != 1 && w.userId != me.UserId ? 403 : 200, "no such wallet or user, or not the wallet's user");
                if (rsp.resultCode == 200) lock (State) { w.userId = req.userId; w.status = req.status; }
                c.Reply(f.Cmd, f.RequestId, rsp);
            });
            Tcp[30013] = Authed((c, f, me) =>
            {
                var req = Serializer<ReqQueryWalletBalanceFeild>.ToObject(f.Body);
                if (!Own(c, f, req.merchantId, me)) return;
                var rsp = new RspQueryWalletBalanceFeild { resultCode = 400, resultMsg = "no such wallet", walletPubKey = req.walletPubKey };
                if (WalletOf(me, req.walletPubKey, null) != null)
                {
                    List<RspPathData> paths;
                    lock (State) paths = State.Paths.FindAll(p => State.Roots.Exists(r => r.merchantId == me.MerchantId && r.walletPubkey == req.walletPubKey && r.coinPubkey == p.parentPubkey));
                    rsp.resultCode = 200;
                    rsp.resultMsg = "success";
                    rsp.BalanceInfo = JsonConvert.SerializeObject(paths.GroupBy(p => p.apiCoinType).Select(g => new
                    {
                        apiCoinType = g.Key,
                        amount = g.Sum(p => { string a = "0"; AddressBalance(p.apiCoinType, p.address, ref a); return decimal.Parse(a, CultureInfo.InvariantCulture); }).ToString(CultureInfo.InvariantCulture)
                    }));
                }
                c.Reply(f.Cmd, f.RequestId, rsp);
            });
            Tcp[21023] = Authed((c, f, me) =>
            {
                if (!Own(c, f, Serializer<ReqCommonMerchantIdFeild>.ToObject(f.Body).merchantId, me)) return;
                lock (State) c.Reply(f.Cmd, f.RequestId, new RspContractDatas { resultCode = 200, resultMsg = "success", support = State.ContractsOf(me.MerchantId) });
            });
            Tcp[21008] = Authed(CreateRootPath);
            Tcp[21009] = Authed(CreateChildPath);
            Tcp[21010] = Authed((c, f, me) =>
            {
                var req = Serializer<ReqPathDataFeild>.ToObject(f.Body);
                if (!Own(c, f, req.merchId, me)) return;
                long updateTime;
                long.TryParse(req.updateTime, out updateTime);
                lock (State) c.Reply(f.Cmd, f.RequestId, new RspPathDataFeild { address = State.Paths.FindAll(p => p.merchantId == me.MerchantId && (p.id > req.id || p.updateTime > updateTime)) });
            });
            Tcp[21054] = Authed((c, f, me) =>
            {
                var req = Serializer<ReqAlterPathAliasFeild>.ToObject(f.Body);
                if (!Own(c, f, req.merchantId, me)) return;
                RspPathData path;
                lock (State)
                {
                    path = State.Paths.Find(p => p.merchantId == me.MerchantId && p.mainCoinType == req.coinType && string.Equals(p.address, req.address, StringComparison.OrdinalIgnoreCase));
                    if (path != null) Touch(path).alias = req.alias;
                }
                c.Reply(f.Cmd, f.RequestId, Refusal(path == null ? 400 : 200, "no such address"));
                if (path != null) PushAddress(me, path, c);
            });
        }

        /// <summary>30003: the administrator adds (userId 0: new name, password) or alters a user of the merchant; 21053 to the others.</summary>
        private void SetUser(Conn c, Frame f, User me)
        {
            var req = Serializer<ReqSetUserInfoFeild>.ToObject(f.Body);
            if (!Own(c, f, req.merchantId, me)) return;
            var u = req.userId == 0 ? null : UserOf(me, req.userId);
            bool bad;
            lock (State) bad = req.userId == 0 ? string.IsNullOrEmpty(req.userName) || string.IsNullOrEmpty(req.passWord) || State.Users.Exists(p => p.MerchantId == me.MerchantId && p.UserName == req.userName) : u == null;
            var rsp = Refusal(me.UserType != 1 ? 403 : bad ? 400 : 200, me.UserType != 1 ? "only the merchant's administrator manages users" : "no such user, or name taken or missing, or no password");
            if (rsp.resultCode != 200) { c.Reply(f.Cmd, f.RequestId, rsp); return; }
            lock (State)
            {
                if (u == null) u = State.AddUser(me.MerchantId, req.userName, req.passWord, req.userType);
                else
                {
                    u.UserType = req.userType;
                    if (!string.IsNullOrEmpty(req.passWord)) u.Password = req.passWord;
                }
                if (!string.IsNullOrEmpty(req.nickName)) u.NickName = req.nickName;
                if (req.LimimtData != null) State.UserCoins[u.UserId] = req.LimimtData;
            }
            rsp.resultData = u.UserId.ToString();
            c.Reply(f.Cmd, f.RequestId, rsp);
            PushMerchant(me.MerchantId, 21053, Serializer<RspUserDetailsFeild>.ToBytes(DetailsOf(u)), c);
        }

        /// <summary>30008: a wallet (by public key) for a user of the merchant; 500 when another merchant holds it, 400 when no coin is enabled.</summary>
        private void SetWallet(Conn c, Frame f, User me)
        {
            var req = Serializer<ReqSetWalletInfoFeild>.ToObject(f.Body);
            WalletInfo w;
            int code;
            lock (State)
            {
                w = State.Wallets.Find(p => p.Wallet.walletPubKey == req.walletPubKey);
                code = me.UserType != 1 && req.userId != me.UserId ? 403 : w != null && w.MerchantId != me.MerchantId ? 500
                    : string.IsNullOrEmpty(req.walletPubKey) || UserOf(me, req.userId) == null || !State.ContractsOf(me.MerchantId).Exists(p => p.enable == 1) ? 400 : 200;
                if (code == 200)
                {
                    if (w == null) State.Wallets.Add(w = new WalletInfo { MerchantId = me.MerchantId, Wallet = new WalletFeild { resultCode = 200, resultMsg = "success", walletPubKey = req.walletPubKey } });
                    w.Wallet.userId = req.userId;
                    w.Wallet.status = 1;
                    if (req.walletName != null) w.Wallet.walletName = req.walletName;
                    if (req.deviceGuid != null) w.Wallet.deviceGuid = req.deviceGuid;
                }
            }
            c.Reply(f.Cmd, f.RequestId, Refusal(code, code == 500 ? "wallet of another merchant" : code == 403 ? "not the administrator or the wallet's user" : "no wallet key, no such user or no coin enabled", req.walletPubKey));
        }

        /// <summary>21008: a coin public key of a wallet for a supported chain; makes its main address (index 10001).</summary>
        private void CreateRootPath(Conn c, Frame f, User me)
        {
            var req = Serializer<ReqCreateRootPathFeild>.ToObject(f.Body);
            if (!Own(c, f, req.merchantId, me)) return;
            string main = (req.apiCoinType ?? "").Split('@')[0];
            if (string.IsNullOrEmpty(req.coinPubkey) || !State.ContractsOf(me.MerchantId).Exists(p => p.mainCoinType == main))
            {
                c.Reply(f.Cmd, f.RequestId, new RspCreateRootPathFeild { resultCode = 400, resultMsg = "coin not supported or no public key" });
                return;
            }
            RspPathData path = null;
            lock (State)
                if (!State.Roots.Exists(p => p.merchantId == me.MerchantId && p.coinPubkey == req.coinPubkey && p.apiCoinType == req.apiCoinType))
                {
                    State.Roots.Add(req);
                    if (CoinBase.GetCoinGroup(req.apiCoinType) != 10004) path = NewPath(me, req.apiCoinType, req.coinPubkey, 10001, "主地址", "M");
                }
            c.Reply(f.Cmd, f.RequestId, new RspCreateRootPathFeild { resultCode = 200, resultMsg = "success" });
            if (path != null) PushAddress(me, path, c);
        }

        /// <summary>21009: the next child address under an uploaded coin key, derived as the library derives it; 571 for a disabled coin.</summary>
        private void CreateChildPath(Conn c, Frame f, User me)
        {
            var req = Serializer<ReqCreateChildPathFeild>.ToObject(f.Body);
            if (!Own(c, f, req.merchantId, me)) return;
            ReqCreateRootPathFeild root;
            lock (State) root = State.Roots.Find(p => p.merchantId == me.MerchantId && p.coinPubkey == req.coinPubKey && p.apiCoinType.Split('@')[0] == req.coinType);
            if (root == null)
            {
                c.Error(f.Cmd, f.RequestId, 4004, "no coin public key uploaded for this coin");
                return;
            }
            var contract = State.ContractsOf(me.MerchantId).Find(p => p.apiCoinType == root.apiCoinType);
            if (contract == null || contract.enable == 0)
            {
                c.Reply(f.Cmd, f.RequestId, new RspCreateAddressFeild { resultCode = 571, addressData = new RspPathData { apiCoinType = root.apiCoinType, mainCoinType = req.coinType } });
                return;
            }
            RspPathData path;
            lock (State) path = NewPath(me, root.apiCoinType, root.coinPubkey, State.Paths.Where(p => p.parentPubkey == root.coinPubkey && p.apiCoinType == root.apiCoinType).Select(p => p.addressIndex).DefaultIfEmpty(10001).Max() + 1, req.alias, null);
            c.Reply(f.Cmd, f.RequestId, new RspCreateAddressFeild { resultCode = 200, addressData = path });
            PushAddress(me, path, c);
        }

        /// <summary>Stores a new address (caller holds the State lock).</summary>
        private RspPathData NewPath(User me, string apiCoinType, string coinPubKey, long index, string alias, string notes)
        {
            var path = new RspPathData
            {
                id = State.Paths.Count == 0 ? 1 : State.Paths.Max(p => p.id) + 1, merchantId = me.MerchantId, apiCoinType = apiCoinType, mainCoinType = apiCoinType.Split('@')[0],
                parentPubkey = coinPubKey, addressIndex = index, alias = alias, notes = notes,
                address = CoinBase.GetAddressByPubKey(CoinBase.GetPubSubPubKeyByPPubKey(coinPubKey, index, apiCoinType), apiCoinType)
            };
            State.Paths.Add(Touch(path));
            return path;
        }

        /// <summary>A later updateTime (ms) than any address had, so an incremental fetch finds the change.</summary>
        private RspPathData Touch(RspPathData path)
        {
            path.updateTime = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), State.Paths.Select(p => p.updateTime).DefaultIfEmpty(0).Max() + 1);
            return path;
        }

        /// <summary>21051 "addresses changed" to the merchant's other connections.</summary>
        private void PushAddress(User me, RspPathData path, Conn except)
        {
            PushMerchant(me.MerchantId, 21051, Serializer<RspPathDataFeild>.ToBytes(new RspPathDataFeild { address = new List<RspPathData> { path } }), except);
        }

        /// <summary>A push (requestId 0) to every logged-in connection of the merchant but one.</summary>
        public void PushMerchant(long merchantId, short cmd, byte[] body, Conn except)
        {
            List<Conn> to;
            lock (Conns) to = Conns.FindAll(p => p != except && State.UserOf(p) != null && State.UserOf(p).MerchantId == merchantId);
            to.ForEach(p => p.Reply(cmd, 0, body));
        }

        private RspUserDetailsFeild DetailsOf(User u)
        {
            List<CoinLimit> coins;
            lock (State)
                if (!State.UserCoins.TryGetValue(u.UserId, out coins))
                    coins = State.ContractsOf(u.MerchantId).FindAll(p => p.enable == 1).Select(p => new CoinLimit { apiCoinType = p.apiCoinType, singleLimit = "0", dayLimit = "0" }).ToList();
            return new RspUserDetailsFeild { resultCode = 200, resultMsg = "success", userId = u.UserId, LimimtData = coins };
        }

        private int StatusOf(User u) { int s; return State.UserStatus.TryGetValue(u.UserId, out s) ? s : 1; }

        private User UserOf(User me, long userId) { lock (State) return State.Users.Find(p => p.MerchantId == me.MerchantId && p.UserId == userId); }

        /// <summary>The merchant's wallet by public key and/or device (null matches any).</summary>
        private WalletFeild WalletOf(User me, string walletPubKey, string deviceGuid)
        {
            lock (State) return State.Wallets.Where(p => p.MerchantId == me.MerchantId && (walletPubKey == null || p.Wallet.walletPubKey == walletPubKey) && (deviceGuid == null || p.Wallet.deviceGuid == deviceGuid)).Select(p => p.Wallet).FirstOrDefault();
        }

        private static RspCommonFeild Refusal(int code, string message, string data = null)
        {
            return new RspCommonFeild { resultCode = code, resultMsg = code == 200 ? "success" : message, resultData = data };
        }

        /// <summary>Only a user logged in on the connection (30002) is answered.</summary>
        private TcpHandler Authed(Action<Conn, Frame, User> handler)
        {
            return (c, f) =>
            {
                var u = State.UserOf(c);
                if (u == null) c.Error(f.Cmd, f.RequestId, 4010, "not logged in");
                else handler(c, f, u);
            };
        }

        private static bool Own(Conn c, Frame f, long merchantId, User me)
        {
            if (merchantId != me.MerchantId) c.Error(f.Cmd, f.RequestId, 4030, "another merchant's data");
            return merchantId == me.MerchantId;
        }

        /// <summary>A password as AesHelper encrypted it (fixed key and IV), in plain text.</summary>
        private static string Plain(string encrypted)
        {
            try
            {
                const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
                byte[] data = Convert.FromBase64String(encrypted);
                using (var aes = Aes.Create())
                using (var d = aes.CreateDecryptor((byte[])typeof(AesHelper).GetField("key", flags).GetValue(null), (byte[])typeof(AesHelper).GetField("iv", flags).GetValue(null)))
                    return Encoding.UTF8.GetString(d.TransformFinalBlock(data, 0, data.Length));
            }
            catch (Exception) { return null; }
        }
    }
}

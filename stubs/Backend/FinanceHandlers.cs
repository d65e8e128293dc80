// Stand-in for the merchant back end (part of stubs/Backend): what the collection service (003) sends. TCP: login 30067
// (replies on its connection GZip-encoded, see Parse.decode), heartbeat 21095, plan pre-check, plan heartbeat and cancel,
// pullFinance (21011 of a live plan, then FundsHandlers' send), pushes 33041 (after 21046) and 30069 (second login);
// HTTP tron/..., app/package, pc/login/info. Balances to collect are the funds part's (Balances, by chain/deposit).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.DataUtils;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Enums;
using Zallevan.BaseCores.Globals;
using Zallevan.Finance.BaseCores.Services;

namespace Zallevan.Backend
{
    public class FinancePlan
    {
        public FinancePreDealReq Req;
        public User User;
        public DateTime LastBeat;
    }

    public partial class State
    {
        public readonly Dictionary<string, FinancePlan> FinancePlans = new Dictionary<string, FinancePlan>();
        public readonly Dictionary<string, User> TronTokens = new Dictionary<string, User>();
        public readonly List<SendDeviceInfoReq> Devices = new List<SendDeviceInfoReq>();
        /// <summary>Collect permission (1 allowed), collection interval (minutes), approving account (TRX), energy pool, discount.</summary>
        public int TronCollectStatus = 1, TronCollectMinutes = 1;
        public decimal TronAccountBalance = 1000m, TronEnergy = 10000000m, TronDiscount = 0.8m;
    }

    public partial class Backend
    {
        partial void RegisterFinance()
        {
            Tcp[30067] = FinanceLogin;
            Tcp[21095] = (c, f) =>
            {
                if (State.UserOf(c) == null) c.Error(f.Cmd, f.RequestId, 4010, "not logged in");
                else c.Reply(f.Cmd, f.RequestId, new RspCommonFeild { resultCode = 200, resultMsg = "success" });
            };
            Tcp[(short)RequestCommand.reqFinancePre] = FinancePre;
            Tcp[(short)RequestCommand.financeHeartBeat] = (c, f) =>
            {
                var req = Serializer<FinanceHeartBeatReq>.ToObject(f.Body);
                FinancePlan plan;
                lock (State) if (State.FinancePlans.TryGetValue(req.planId ?? "", out plan)) plan.LastBeat = DateTime.Now;
                c.Reply(f.Cmd, f.RequestId, new RspCommonFeild { resultCode = plan == null ? 404 : 200, resultData = req.planId });
            };
            Tcp[(short)RequestCommand.dropFinance] = (c, f) =>
            {
                var req = Serializer<DropFinanceReq>.ToObject(f.Body);
                bool dropped;
                lock (State) dropped = State.FinancePlans.Remove(req.planId ?? "");
                Console.WriteLine("back-end stand-in: collection plan {0} {1}", req.planId, dropped ? "cancelled" : "unknown");
                c.Reply(f.Cmd, f.RequestId, new RspCommonFeild { resultCode = dropped ? 200 : 404, resultData = req.planId });
            };
            // a collection's send must belong to a live plan of its wallet and coin; the funds part does the rest
            TcpHandler send = Tcp[21011], setFinance = Tcp[21046];
            Tcp[21011] = (c, f) =>
            {
                var req = Serializer<ReqTransactionFeild>.ToObject(f.Body);
                FinancePlan plan;
                lock (State) State.FinancePlans.TryGetValue(req.planId ?? "", out plan);
                if (c.Encode != null && (plan == null || plan.Req.walletPubKey != req.walletPubKey || !plan.Req.singleFinancePreDeals.Exists(p => p.apiCoinType == req.apiCoinType)))
                    c.Reply(f.Cmd, f.RequestId, new RspCollectFeild { resultCode = 404, resultMsg = "no such collection plan", uid = req.uid });
                else send(c, f);
                if (c.Encode != null)
                    lock (Balances) Balances.FindAll(b => b.ApiCoinType == req.apiCoinType && (req.addresses ?? "").Split('@').Contains(b.Address))
                        .ForEach(b => Console.WriteLine("back-end stand-in: collection send from {0}, {1} left there: {2}", b.Address, b.ApiCoinType, b.Amount));
            };
            Tcp[21046] = (c, f) =>
            {
                setFinance(c, f);
                var u = State.UserOf(c);
                if (u != null) PushFinance(u.MerchantId, (short)ResponseCommand.pushPermissionChanged, new RspCommonFeild { resultCode = 200 });
            };

            Http["tron/user/token"] = (r, v, b) =>
            {
                var login = JsonConvert.DeserializeObject<TronLoginDTO>((string)JsonConvert.DeserializeObject<LargeDataReq>(b).data);
                var u = State.Users.Find(p => p.MerchantId.ToString() == login.merchantId && p.UserId.ToString() == login.userId);
                if (u == null) return Json(new { code = 401, message = "no such user" });
                string token = State.NewKey(16);
                lock (State) State.TronTokens[token] = u;
                return Json(new { code = 200, message = token });
            };
            Http["tron/priv/collect"] = (r, v, b) => Tron(r, u => new TronMerchantPriv { collectStatus = State.TronCollectStatus });
            Http["tron/contract/list"] = (r, v, b) => Tron(r, u => State.ContractsOf(u.MerchantId).FindAll(p => p.mainCoinType == "195" && p.tokenStatus == 1 && p.enable == 1));
            Http["tron/account/info"] = (r, v, b) => Tron(r, u => new TronBalance { balance = State.TronAccountBalance.ToString() });
            Http["tron/resource/collect/energy/enough"] = (r, v, b) => Tron(r, u => new TronEnergyPoolDTO { enough = State.TronEnergy >= 30000, available = State.TronEnergy });
            Http["tron/account/discount"] = (r, v, b) => Tron(r, u => State.TronDiscount);
            Http["tron/account/collect/discount"] = Http["tron/account/discount"];
            Http["tron/ac/config"] = (r, v, b) => Tron(r, u => new Dictionary<string, int> { { "tron_auto_collect_minutes_interval", State.TronCollectMinutes } });
            Http["tron/collect/heartbeat"] = (r, v, b) => Tron(r, u => true);
            Http["tron/resource/address"] = (r, v, b) => Tron(r, u => new TrxResourceRsp { address = Value(v, "address") });
            // a token transfer's energy at 420 sun each, in TRX
            Http["tron/resource/fee"] = (r, v, b) => Tron(r, u => new TronEnergyDTO { energyUsed = 30000, energyPrice = 420, estimatedTrx = (30000 * 420 / 1000000m).ToString() });
            Http["tron/resource/fee/pay"] = (r, v, b) => Tron(r, u =>
            {
                decimal amount;
                lock (State)
                {
                    if (!decimal.TryParse(Value(v, "amount"), out amount) || amount <= 0 || amount > State.TronAccountBalance) return false;
                    State.TronAccountBalance -= amount;
                    return true;
                }
            });
            // the wallet's balances of the coin within the range (amountEnd 0: none above), at the child addresses (addressType 1)
            // whose index is known; the main address (10001) is where collections go
            Http["tron/ac"] = (r, v, b) => Tron(r, u =>
            {
                var q = JsonConvert.DeserializeObject<TronAutoCollectBalanceQuery>(b);
                string api = q.mainCoinType + "@" + q.coinType;
                lock (Balances) lock (State)
                    return Balances.FindAll(p => p.MerchantId == u.MerchantId && q.merchantId == u.MerchantId && p.WalletPubKey == q.publicKey && p.ApiCoinType == api
                            && p.Amount > 0 && p.Amount >= q.amountStart && (q.amountEnd <= 0 || p.Amount <= q.amountEnd))
                        .Select(p => new { p, path = State.Paths.Find(a => a.merchantId == u.MerchantId && a.mainCoinType == q.mainCoinType && a.address == p.Address) }).Where(p => p.path != null && p.path.addressIndex != 10001)
                        .Select(p => new TronAutoCollectBalanceVO { address = p.p.Address, addressIndex = p.path.addressIndex, balance = p.p.Amount.ToString() }).ToList();
            });
            Http["app/package"] = (r, v, b) =>
            {
                string merchantId = r.Headers["merchantId"], userName = r.Headers["username"], terminalId = r.Headers["terminalId"];
                if (r.Headers["sign"] != Methods.Md5Sign(userName + terminalId + merchantId, Methods.mskey)) return Json(new { code = 401, message = "sign wrong" });
                return Json(new { code = 200, data = new Dictionary<string, object> { { "merchantId", merchantId }, { "collectStatus", State.TronCollectStatus } } });
            };
            // POST: the device a user logged in on; GET: a user's devices
            Http["pc/login/info"] = (r, v, b) =>
            {
                lock (State)
                {
                    if (r.HttpMethod == "GET")
                        return Json(new { code = 200, data = State.Devices.FindAll(p => p.merchantId == ToLong(v, "merchantId") && p.userId == ToLong(v, "userId")) });
                    var d = JsonConvert.DeserializeObject<SendDeviceInfoReq>((string)JsonConvert.DeserializeObject<LargeDataReq>(b).data);
                    State.Devices.RemoveAll(p => p.terminalId == d.terminalId);
                    State.Devices.Add(d);
                    return Json(new { code = 200, message = "success" });
                }
            };
        }

        /// <summary>30067: the login of 30002 on a connection whose replies are GZip-encoded (but 21022); a second login of the user kicks the first (30069).</summary>
        private void FinanceLogin(Conn c, Frame f)
        {
            var req = Serializer<LoginUser>.ToObject(f.Body);
            c.Encode = (cmd, body) => cmd == 21022 ? body : Gzip(body);
            Login(c, f);
            var u = State.UserOf(c);
            if (u == null) return;
            Console.WriteLine("back-end stand-in: collection service of user {0} logged in from {1}", u.UserName, req.ip);
            List<Conn> old;
            lock (Conns) old = Conns.FindAll(p => p != c && p.Encode != null && State.UserOf(p) == u);
            old.ForEach(p => { p.Session.Remove("user"); p.Reply((short)ResponseCommand.resLoginout, 0, new RspCommonFeild { resultCode = 4016, resultMsg = "logged in elsewhere" }); });
        }

        /// <summary>Plan pre-check: the logged-in user's merchant and wallet, valid target addresses of enabled coins.</summary>
        private void FinancePre(Conn c, Frame f)
        {
            var req = Serializer<FinancePreDealReq>.ToObject(f.Body);
            var u = State.UserOf(c);
            bool ok;
            lock (State)
                ok = u != null && req.merchantId == u.MerchantId && !string.IsNullOrEmpty(req.mainPlanGuid) && State.Wallets.Exists(p => p.MerchantId == u.MerchantId && p.Wallet.walletPubKey == req.walletPubKey)
                    && req.singleFinancePreDeals != null && req.singleFinancePreDeals.Count > 0 && req.singleFinancePreDeals.All(p => State.ContractsOf(u.MerchantId).Exists(a => a.apiCoinType == p.apiCoinType && a.enable == 1)
                    && CoinBase.VerifyTransationAddress(p.toAddress, p.apiCoinType));
            if (ok) lock (State) State.FinancePlans[req.mainPlanGuid] = new FinancePlan { Req = req, User = u, LastBeat = DateTime.Now };
            c.Reply(f.Cmd, f.RequestId, new RspCommonFeild { resultCode = ok ? 200 : 4001, resultMsg = ok ? "success" : "plan refused", resultData = req.mainPlanGuid });
        }

        /// <summary>A push to the collection-service connections of a merchant.</summary>
        public void PushFinance<T>(long merchantId, short cmd, T body)
        {
            List<Conn> to;
            lock (Conns) to = Conns.FindAll(p => p.Encode != null && State.UserOf(p) != null && State.UserOf(p).MerchantId == merchantId);
            to.ForEach(p => p.Reply(cmd, 0, body));
        }

        /// <summary>An HTTP answer for the user of the "Bearer" token, or 401.</summary>
        private string Tron(HttpListenerRequest r, Func<User, object> answer)
        {
            User u;
            lock (State) State.TronTokens.TryGetValue(r.Headers["Bearer"] ?? "", out u);
            return u == null ? Json(new { code = 401, message = "token invalid" }) : Json(new { code = 200, message = "success", data = answer(u) });
        }

        private static byte[] Gzip(byte[] body)
        {
            using (var ms = new MemoryStream())
            {
                using (var gz = new GZipStream(ms, CompressionMode.Compress)) gz.Write(body, 0, body.Length);
                return ms.ToArray();
            }
        }
    }
}

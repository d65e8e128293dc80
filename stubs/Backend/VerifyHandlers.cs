// Stand-in for the merchant back end (part of stubs/Backend): merchant verify and init (30000, 30001, 21016), login
// (30002), push channel (11002), heartbeat (11004); HTTP merchant and host lookup, fees, transactions, quotes, "ip".
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.DataUtils;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;

namespace Zallevan.Backend
{
    public partial class Backend
    {
        partial void RegisterVerify()
        {
            Tcp[30000] = VerifyMerchant;
            Tcp[30001] = VerifyMerchant;
            Tcp[21016] = VerifyMerchant;
            Tcp[30002] = Login;
            Tcp[11002] = PushRequest;
            Tcp[11004] = (c, f) =>
            {
                if (State.UserOf(c) == null) c.Error(f.Cmd, f.RequestId, 4010, "not logged in");
                else c.Reply(f.Cmd, f.RequestId, null);
            };
            // centre host: merchant lookup by merchant, user name and (encrypted) password
            Http["website/valid"] = (r, v, b) =>
            {
                var m = State.Merchant(ToLong(v, "merchantId"));
                var u = m == null ? null : State.Users.Find(p => p.MerchantId == m.Id && p.UserName == Value(v, "username"));
                if (u == null || !State.PasswordMatches(Value(v, "password"), u.Password)) return Json(new { code = 401, message = "merchant, user name or password wrong" });
                return Json(new { code = 200, data = BaseOf(m) });
            };
            Http["client/init"] = (r, v, b) =>
            {
                var m = State.Merchant(ToLong(v, "merchantId"));
                if (m == null || !State.PasswordMatches(Value(v, "password"), m.FirstInitPwd)) return Json(new { code = 401, message = "merchant or password wrong" });
                return Json(new { code = 200, data = BaseOf(m) });
            };
            Http["app/merchant"] = (r, v, b) =>
            {
                var m = State.Merchant(ToLong(v, "merchantId"));
                return m == null ? Json(new { code = 404, message = "no such merchant" }) : Json(new { code = 200, data = m.Ip + ":" + m.Port });
            };
            // core host: <coin>/raw/get/service-charge and <coin>/transaction/<txid>
            Http["raw/get/service-charge"] = (r, v, b) =>
            {
                var coin = CoinOf(Segments(r)[Segments(r).Length - 4]);
                return coin == null ? Json(new { code = "404", message = "unknown coin" }) : Json(new { code = "200", message = "success", data = coin.Fee });
            };
            Http["transaction"] = (r, v, b) =>
            {
                string[] s = Segments(r);
                ChainTx tx;
                lock (State) return State.Transactions.TryGetValue(s[s.Length - 1], out tx) ? JsonConvert.SerializeObject(tx) : null;
            };
            Http["Kline/get_currency_data"] = (r, v, b) => Json(new
            {
                code = "0",
                data = State.Coins.Select(p => new
                {
                    name = p.EnName, c_name = p.CName, open = p.Open, close = p.Close, close_rmb = p.CloseRmb,
                    rise = ((decimal.Parse(p.Close, CultureInfo.InvariantCulture) / decimal.Parse(p.Open, CultureInfo.InvariantCulture) - 1) * 100).ToString("0.00", CultureInfo.InvariantCulture)
                })
            });
            Http["ip"] = (r, v, b) => Json(new { code = 200, message = r.RemoteEndPoint.Address.ToString() });
        }

        /// <summary>30000 (VerifyService), 30001 (init) and 21016 (ManagerInitService): tokens and first-init password checked, echoed back.</summary>
        private void VerifyMerchant(Conn c, Frame f)
        {
            var req = Serializer<ReqInitMerchanInfoFeild>.ToObject(f.Body);
            var m = State.Merchant(req.merchantId);
            var rsp = new RspInitMerchanInfoFeild { resultCode = 200, resultMsg = "success" };
            if (m == null || req.ctoken != m.Ctoken || req.stoken != m.Stoken || (req.apiKey != null && req.apiKey != m.ApiKey) || !State.PasswordMatches(req.firstInitPwd, m.FirstInitPwd))
            {
                rsp.resultCode = 4011;
                rsp.resultMsg = "merchant tokens or first-init password wrong";
            }
            else if (f.Cmd == 21016 && !m.Inited)
            {
                rsp.resultCode = 4013;
                rsp.resultMsg = "merchant not initialised";
            }
            else
            {
                if (f.Cmd == 30001) m.Inited = true;
                rsp.resultData = new RspInitMerchanInfoData { merchantId = m.Id, ctoken = m.Ctoken, stoken = m.Stoken, firstInitPwd = req.firstInitPwd, permissionPubkey = m.PermissionPubKey };
            }
            c.Reply(f.Cmd, f.RequestId, rsp);
        }

        /// <summary>30002: user by name or id within the merchant; 4011 no such user, 4012 wrong password.</summary>
        private void Login(Conn c, Frame f)
        {
            var req = Serializer<LoginUser>.ToObject(f.Body);
            var u = State.Users.Find(p => p.MerchantId == req.merchantId && (p.UserName == req.userName || p.UserId.ToString() == req.userName));
            var rsp = new RspLoginUser { merchantId = req.merchantId, resultCode = u == null ? 4011 : !State.PasswordMatches(req.passWord, u.Password) ? 4012 : 200 };
            if (rsp.resultCode == 200)
            {
                c.Session["user"] = u;
                rsp.userId = u.UserId;
                rsp.userName = u.UserName;
                rsp.nickName = u.NickName;
                rsp.userType = u.UserType;
                rsp.needResetPwd = u.NeedResetPwd ? 0 : 1;
            }
            c.Reply(f.Cmd, f.RequestId, rsp);
        }

        /// <summary>11002: only for the user logged in on this connection, "merchantId@userId" and its password.</summary>
        private void PushRequest(Conn c, Frame f)
        {
            var req = Serializer<PushRequestFeild>.ToObject(f.Body);
            var u = State.UserOf(c);
            if (u == null || req.Username != u.MerchantId + "@" + u.UserId || !State.PasswordMatches(req.Passwd, u.Password))
            {
                c.Error(f.Cmd, f.RequestId, 4012, "push channel refused: user or password wrong");
                return;
            }
            c.Session["push"] = true;
            c.Reply(f.Cmd, f.RequestId, null);
        }

        private static MerchantBase BaseOf(Merchant m)
        {
            return new MerchantBase { merchantId = m.Id, ctoken = m.Ctoken, stoken = m.Stoken, apiKey = m.ApiKey, ip = m.Ip, port = m.Port.ToString() };
        }

        private Coin CoinOf(string name) { return State.Coins.Find(p => string.Equals(p.EnName, name, StringComparison.OrdinalIgnoreCase)); }

        private static string[] Segments(System.Net.HttpListenerRequest r) { return r.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries); }

        private static string Value(System.Collections.Generic.Dictionary<string, string> v, string key) { string s; return v.TryGetValue(key, out s) ? s : null; }

        private static long ToLong(System.Collections.Generic.Dictionary<string, string> v, string key) { long n; long.TryParse(Value(v, key), out n); return n; }

        public static string Json(object o) { return JsonConvert.SerializeObject(o); }
    }
}

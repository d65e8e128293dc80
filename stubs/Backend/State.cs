// Stand-in for the merchant back end (part of stubs/Backend): the in-memory state its answers are computed from,
// seeded from the command line and changed by the requests. Other parts add their own members (partial class).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Zallevan.BaseCores.DeEncrypt;

namespace Zallevan.Backend
{
    public class Merchant
    {
        public long Id;
        public string Ctoken, Stoken, ApiKey, FirstInitPwd, PermissionPubKey;
        /// <summary>The TCP server the merchant is served by (this stand-in).</summary>
        public string Ip;
        public int Port;
        /// <summary>Set by a successful 30001; 21016 verifies only an initialised merchant.</summary>
        public bool Inited;
    }

    public class User
    {
        public long MerchantId, UserId;
        public string UserName, NickName, Password;
        public int UserType;
        public bool NeedResetPwd;
    }

    /// <summary>A coin the back end serves: its fee (core host) and its quote in USD and RMB (market host).</summary>
    public class Coin
    {
        public string ApiCoinType, EnName, CName, Fee, Open, Close, CloseRmb;
    }

    /// <summary>A transaction the core host's chain services know, answered as JSON by its txid.</summary>
    public class ChainTx
    {
        public string txid, apiCoinType, coin, from, to, amount, fee;
        public long blockHeight;
        public int status;
    }

    public partial class State
    {
        public readonly List<Merchant> Merchants = new List<Merchant>();
        public readonly List<User> Users = new List<User>();
        public readonly List<Coin> Coins = new List<Coin>();
        public readonly Dictionary<string, ChainTx> Transactions = new Dictionary<string, ChainTx>();
        private long lastUserId = 1000;

        /// <summary>args as Backend.Main takes them: tcpPort httpPort merchantId userName password.</summary>
        public State(string[] args)
        {
            var m = new Merchant { Id = long.Parse(args[2]), Ctoken = NewKey(16), Stoken = NewKey(16), ApiKey = NewKey(16), FirstInitPwd = args[4], PermissionPubKey = "02" + NewKey(32), Ip = "127.0.0.1", Port = int.Parse(args[0]) };
            Merchants.Add(m);
            AddUser(m.Id, args[3], args[4], 1);
            Coins.Add(new Coin { ApiCoinType = "0@0", EnName = "BTC", CName = "比特币", Fee = "0.00012", Open = "41250.00", Close = "42180.50", CloseRmb = "303699.60" });
            Coins.Add(new Coin { ApiCoinType = "60@60", EnName = "ETH", CName = "以太坊", Fee = "0.00042", Open = "2310.00", Close = "2254.56", CloseRmb = "16232.83" });
        }

        public static string NewKey(int bytes)
        {
            byte[] b = new byte[bytes];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(b);
            return string.Concat(b.Select(p => p.ToString("x2")));
        }

        public User AddUser(long merchantId, string userName, string password, int userType)
        {
            lock (this)
            {
                var u = new User { MerchantId = merchantId, UserId = ++lastUserId, UserName = userName, NickName = userName, Password = password, UserType = userType };
                Users.Add(u);
                return u;
            }
        }

        public Merchant Merchant(long id) { return Merchants.Find(p => p.Id == id); }

        /// <summary>A password matches as typed or as AesHelper encrypts it (the HTTP lookup and VerifyService's 30001 send it encrypted).</summary>
        public static bool PasswordMatches(string given, string stored) { return given == stored || given == AesHelper.Encrypt(stored); }

        /// <summary>The user logged in (30002) on this connection, or null.</summary>
        public static User UserOf(Conn conn) { object u; return conn.Session.TryGetValue("user", out u) ? u as User : null; }
    }
}

// Stand-in for the merchant back end (part of stubs/Backend): balances and UTXOs (21025, 21034, push 21026), history
// (21022, push 21013), withdrawal applications (21017, 21015, 21042, push 21014), sending a signed transaction (21011),
// payout proxy (21031, 21033, 21030, 21032, 21050, push 21051), collection settings (21046, 21044), reference blocks
// (21036). Money comes in by Deposit (HTTP "chain/deposit") and applications by AddApplication (HTTP "chain/application"),
// as the chain and the merchant's customers would bring them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.DataUtils;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Entitys.TcpEntity;

namespace Zallevan.Backend
{
    /// <summary>One address's balance of one coin in base units: UTXOs for the BTC group, a nonce for the others.</summary>
    public class Funds
    {
        public long MerchantId, Nonce, UpdateTime;
        public string WalletPubKey, ApiCoinType, Address;
        public BigInteger Amount;
        public readonly List<UtxoData> Utxos = new List<UtxoData>();
        public string Guid { get { return ApiCoinType + "@" + Address; } }
    }

    public partial class Backend
    {
        /// <summary>Everything below is guarded by locking Balances.</summary>
        public readonly List<Funds> Balances = new List<Funds>();
        public readonly List<GeneralTransaction> History = new List<GeneralTransaction>();
        public readonly List<RspTsaApplicationFeild> Applications = new List<RspTsaApplicationFeild>();
        public readonly List<ProxyAddrConfig> ProxyAddresses = new List<ProxyAddrConfig>();
        public readonly List<ProxyConfig> ProxyCoins = new List<ProxyConfig>();
        public readonly Dictionary<long, int> ProxyKeyCounts = new Dictionary<long, int>();
        public readonly List<CashFinanceBase> FinanceSettings = new List<CashFinanceBase>();
        /// <summary>Chain height by main coin; every deposit and send is mined in a block of its own.</summary>
        public readonly Dictionary<string, long> BlockHeights = new Dictionary<string, long>();
        private long fundsClock;

        partial void RegisterFunds()
        {
            On<ReqAddressAmountFeild>(TransactionCmd.resQueryAddressAmount, (c, f, u, req) =>
            {
                // updateTime is the client's newest over all coins, so it bounds no single coin: all addresses of the coin go out
                var list = Balances.FindAll(b => b.MerchantId == u.MerchantId && b.ApiCoinType == req.apiCoinType).Select(b => AmountOf(b, new UtxoAllData { utxo = IsUtxoCoin(b.ApiCoinType) ? b.Utxos.ToList() : null })).ToList();
                string[] t = (req.apiCoinType + "@").Split('@');
                c.Reply(f.Cmd, f.RequestId, new RspAddressAmountFeild { apiCoinType = req.apiCoinType, mainCoinType = t[0], coinType = t[1], data = JsonConvert.SerializeObject(new RspAmountFeild { code = 200, message = "success", data = JsonConvert.SerializeObject(list) }) });
            });
            On<ReqForceUpdateAddrAmt>(TransactionCmd.resForceUpdateAddressAmount, (c, f, u, req) =>
            {
                // the addresses are read again: they count as changed now
                var hit = Balances.FindAll(b => b.MerchantId == u.MerchantId && b.ApiCoinType == req.apiCoinType && (req.addresses ?? "").Split('@').Contains(b.Address));
                hit.ForEach(b => b.UpdateTime = FundsNow());
                c.Reply(f.Cmd, f.RequestId, new RspForceUpdateAddrAmt { notice = hit.Select(b => AmountOf(b, new AddressAmount())).ToList() });
            });
            On<ReqGeneralTransactionFeild>(TransactionCmd.resQueryGeneralTransaction, (c, f, u, req) =>
            {
                long from = ToMs(req.startTimestamp, 0), to = ToMs(req.endTimestamp, long.MaxValue);
                var rows = History.FindAll(h => h.merchantId == u.MerchantId && h.apiCoinType == req.apiCoinType && ToMs(h.updateTimestamp, 0) >= from && ToMs(h.updateTimestamp, 0) <= to);
                c.Reply(f.Cmd, f.RequestId, new RspGeneralTransactionFeild { resultCode = 200, resultData = req.apiCoinType, Result = rows });
            });
            On<ReqTsaApplicationFeild>(TransactionCmd.resTsaApplications, (c, f, u, req) =>
                c.Reply(f.Cmd, f.RequestId, new RspTsaApplicationDataFeild { resultCode = 200, notice = Applications.FindAll(a => a.merchantId == u.MerchantId && a.authUpdateTempstamp > ToMs(req.updateTime, 0)) }));
            On<ReqTsaAppStatusFeild>(TransactionCmd.resTsaApplicationOperate, (c, f, u, req) =>
            {
                // only a pending application takes the audit; any other one comes back as it stands
                var a = Applications.Find(p => p.merchantId == u.MerchantId && p.tradeId == req.tradeId);
                if (a != null && a.authStatus == (int)AuthStatus.Pending && Enum.IsDefined(typeof(AuthStatus), req.status))
                {
                    a.authStatus = req.status;
                    a.authUpdateTempstamp = FundsNow();
                }
                c.Reply(f.Cmd, f.RequestId, new RspApplyRejectOperateFeild { rspTsaApplicationFeild = a });
            });
            On<ReqForceUpdateApplyData>(TransactionCmd.reqForceTsaApplicationOperate, (c, f, u, req) =>
            {
                var a = Applications.Find(p => p.merchantId == u.MerchantId && p.tradeId == req.tradeId);
                int status;
                if (a == null || !int.TryParse(req.authStatus, out status) || !Enum.IsDefined(typeof(AuthStatus), status))
                {
                    c.Reply(f.Cmd, f.RequestId, new ForceTsaApplicationFeild { resultCode = 400, tradeId = req.tradeId });
                    return;
                }
                a.authStatus = status;
                a.authUpdateTempstamp = FundsNow();
                c.Reply(f.Cmd, f.RequestId, new ForceTsaApplicationFeild { resultCode = 200, tradeId = a.tradeId, mainCoinType = a.apiCoinType.Split('@')[0], authStatus = status });
            });
            On<ReqTransactionFeild>(TransactionCmd.resTransaction, SendTransaction);
            On<ProxyAddrConfig>(TransactionCmd.reqSetProxyAddress, (c, f, u, p) =>
            {
                if (string.IsNullOrEmpty(p.address) || string.IsNullOrEmpty(p.mainCoinType) || string.IsNullOrEmpty(p.subCoinType))
                {
                    c.Reply(f.Cmd, f.RequestId, new RspCommonFeild { resultCode = 400, resultMsg = "proxy address needs coin and address" });
                    return;
                }
                var old = ProxyAddresses.Find(q => q.merchantId == u.MerchantId && q.mainCoinType == p.mainCoinType && q.subCoinType == p.subCoinType && q.address == p.address);
                long now = FundsNow();
                p.merchantId = u.MerchantId;
                p.apiCoinType = p.mainCoinType + "@" + p.subCoinType;
                p.guid = p.apiCoinType + "@" + p.address;
                p.id = old == null ? ProxyAddresses.Count + 1 : old.id;
                p.createTime = old == null ? now : old.createTime;
                p.updateTime = now;
                ProxyAddresses.Remove(old);
                ProxyAddresses.Add(p);
                c.Reply(f.Cmd, f.RequestId, new RspCommonFeild { resultCode = 200, resultMsg = "success", resultData = JsonConvert.SerializeObject(p) });
            });
            On<ReqProxyAddressQuery>(TransactionCmd.resGetProxyAddress, (c, f, u, req) =>
            {
                var list = ProxyAddresses.FindAll(q => q.merchantId == u.MerchantId && q.mainCoinType == req.mainCoinType && q.subCoinType == req.subCoinType);
                list.ForEach(q => q.balance = Balances.Where(b => b.MerchantId == u.MerchantId && b.ApiCoinType == q.apiCoinType && b.Address == q.address).Select(b => b.Amount).FirstOrDefault().ToString());
                c.Reply(f.Cmd, f.RequestId, new RspProxyAddrConfig { ProxyAddrData = list });
            });
            On<ProxyConfig>(TransactionCmd.resSetProxyCoin, (c, f, u, p) =>
            {
                decimal min, max;
                if (p.apiCoinType == null || !p.apiCoinType.Contains("@") || !decimal.TryParse(p.thresholdMin, NumberStyles.Number, CultureInfo.InvariantCulture, out min)
                    || !decimal.TryParse(p.thresholdMax, NumberStyles.Number, CultureInfo.InvariantCulture, out max) || min > max)
                {
                    c.Reply(f.Cmd, f.RequestId, new BaseResponseMessage { resultCode = 400, resultData = "proxy coin needs a coin and thresholds min <= max" });
                    return;
                }
                var old = ProxyCoins.Find(q => q.merchantId == u.MerchantId && q.apiCoinType == p.apiCoinType);
                long now = FundsNow();
                p.merchantId = u.MerchantId;
                p.mainCoinType = p.apiCoinType.Split('@')[0];
                p.subCoinType = p.apiCoinType.Split('@')[1];
                p.id = old == null ? ProxyCoins.Count + 1 : old.id;
                p.createTime = old == null ? now : old.createTime;
                p.updateTime = now;
                ProxyCoins.Remove(old);
                ProxyCoins.Add(p);
                c.Reply(f.Cmd, f.RequestId, new BaseResponseMessage { resultCode = 200, resultData = JsonConvert.SerializeObject(p) });
            });
            On<ReqProxyQuery>(TransactionCmd.resGetProxyCoin, (c, f, u, req) =>
                c.Reply(f.Cmd, f.RequestId, new RspProxyConfig { ProxyCoinData = ProxyCoins.FindAll(q => q.merchantId == u.MerchantId) }));
            On<ReqUpdateProxyPrivKey>(TransactionCmd.resSetProxyPrivKeys, (c, f, u, req) =>
            {
                int n = req.proxyPrivKeys == null ? 0 : req.proxyPrivKeys.Count;
                if (n > 0) ProxyKeyCounts[u.MerchantId] = n;
                c.Reply(f.Cmd, f.RequestId, new RspCommonFeild { resultCode = n > 0 ? 200 : 400, resultMsg = n > 0 ? "success" : "failure", resultData = n > 0 ? n + " proxy keys kept" : "no proxy keys" });
                // the merchant's keys changed: the clients read the addresses again
                if (n > 0) PushTo(u.MerchantId, TransactionCmd.reqSynProxyPrivKeys, null);
            });
            On<CashFinanceBase>(TransactionCmd.resSynProxyFinance, (c, f, u, s) =>
            {
                decimal max = -1, min = 0;
                if (string.IsNullOrEmpty(s.walletPubKey) || string.IsNullOrEmpty(s.mainCoinType) || string.IsNullOrEmpty(s.coinType)
                    || !(string.IsNullOrEmpty(s.amountMax) || decimal.TryParse(s.amountMax, NumberStyles.Number, CultureInfo.InvariantCulture, out max))
                    || !(string.IsNullOrEmpty(s.amountMin) || decimal.TryParse(s.amountMin, NumberStyles.Number, CultureInfo.InvariantCulture, out min)) || (max != -1 && min > max))
                {
                    c.Reply(f.Cmd, f.RequestId, new EOSCommonResult { resultCode = 400, resultData = "collection setting needs wallet, coin and amountMin <= amountMax" });
                    return;
                }
                // one setting per wallet and coin
                s.guid = HashHex("finance:" + s.walletPubKey + "@" + s.mainCoinType + "@" + s.coinType);
                FinanceSettings.RemoveAll(p => p.guid == s.guid);
                FinanceSettings.Add(s);
                c.Reply(f.Cmd, f.RequestId, new EOSCommonResult { resultCode = 200, resultData = JsonConvert.SerializeObject(s) });
            });
            On<ReqFinanceRechargeFeild>(TransactionCmd.resSynProxyRecharge, (c, f, u, req) =>
                c.Reply(f.Cmd, f.RequestId, new RspCashFinanceRechargeFeild { walletPubKey = req.walletPubKey, CashFinanceBaseData = FinanceSettings.FindAll(p => p.walletPubKey == req.walletPubKey) }));
            On<ReqRefBlock>(TransactionCmd.resRefBlock, (c, f, u, req) =>
            {
                string main = (req.apiCoinType ?? "").Split('@')[0];
                long h;
                BlockHeights.TryGetValue(main, out h);
                c.Reply(f.Cmd, f.RequestId, new RspRefBlock { resultCode = 200, apiCoinType = req.apiCoinType, blockHeight = (int)h, blockId = HashHex("block:" + main + ":" + h) });
            });
            Http["chain/deposit"] = (r, v, b) => Json(new { code = 200, data = Deposit(ToLong(v, "merchantId"), Value(v, "walletPubKey"), Value(v, "apiCoinType"), Value(v, "address"), Value(v, "amount")) });
            Http["chain/application"] = (r, v, b) => Json(new { code = 200, data = AddApplication(ToLong(v, "merchantId"), Value(v, "apiCoinType"), Value(v, "address"), Value(v, "memo")) });
        }

        /// <summary>
        /// 21011 (ManagerService.TransactionOpetate, also the collection service's pullFinance; RspCollectFeild answers both):
        /// the inputs of sendBuild must be unspent UTXOs (BTC group) or the account at its nonce, the applications of
        /// tradeApplyData pending and paid by an output; the txid is the SHA-256 of the signed transaction.
        /// </summary>
        private void SendTransaction(Conn c, Frame f, User u, ReqTransactionFeild req)
        {
            string api = req.apiCoinType ?? "", main = api.Split('@')[0], error = null;
            int code = 500;
            var inputs = JsonConvert.DeserializeObject<List<SendBuilder>>(string.IsNullOrEmpty(req.sendBuild) ? "[]" : req.sendBuild);
            var outputs = SignedOutputs(req.tradeFlag);
            string data = req.tradeApplyData ?? "";
            var apps = data == "" || new[] { "000000", "111111", "222222" }.Contains(data.Split('@')[0]) ? new List<RspTsaApplicationFeild>()
                : data.Split('&').Select(p => Applications.Find(a => a.merchantId == u.MerchantId && a.tradeId == p.Split('@')[0] && a.apiCoinType == api)).ToList();
            var own = Balances.FindAll(b => b.MerchantId == u.MerchantId && b.ApiCoinType == api);
            var spent = inputs.Select(i => own.SelectMany(b => b.Utxos).FirstOrDefault(s => s.txid == i.prev_tx_hash && s.indexNo == i.prev_position && s.address == i.address)).ToList();
            var source = own.Find(b => inputs.Count > 0 && b.Address == inputs[0].address);
            BigInteger total = outputs == null ? 0 : outputs.Aggregate(BigInteger.Zero, (s, o) => s + o.Value), fee = 0;
            if (!State.ContractsOf(u.MerchantId).Exists(p => p.apiCoinType == api && p.enable == 1)) { code = 571; error = "coin disabled"; }
            else if (outputs == null || outputs.Exists(o => o.Value <= 0)) error = "transaction not signed or unreadable";
            else if (inputs.Count == 0) error = "no inputs";
            else if (apps.Exists(a => a == null || a.authStatus != (int)AuthStatus.Pending)) error = "application unknown or not pending";
            else if (apps.Exists(a => !outputs.Any(o => o.Key == a.address))) error = "application address not paid";
            else if (IsUtxoCoin(api))
            {
                if (spent.Contains(null)) error = "input spent or unknown";
                else if ((fee = spent.Aggregate(BigInteger.Zero, (s, o) => s + BigInteger.Parse(o.amount)) - total) < 0) error = "inputs less than outputs";
            }
            else if (source == null || (!string.IsNullOrEmpty(inputs[0].nonce) && inputs[0].nonce != source.Nonce.ToString())) error = "nonce used or account unknown";
            else if (source.Amount < total) error = "balance too low";
            if (error != null)
            {
                c.Reply(f.Cmd, f.RequestId, new RspCollectFeild { resultCode = code, resultMsg = code == 571 ? error : JsonConvert.SerializeObject(new { code, message = error }), uid = req.uid });
                return;
            }
            string txid = HashHex(req.tradeFlag);
            long now = FundsNow(), height = Mine(api);
            if (IsUtxoCoin(api))
                spent.ForEach(s => { var b = own.Find(p => p.Utxos.Contains(s)); b.Utxos.Remove(s); b.Amount -= BigInteger.Parse(s.amount); b.UpdateTime = now; });
            else
            {
                source.Amount -= total;
                source.Nonce++;
                source.UpdateTime = now;
            }
            var from = (req.addresses ?? "").Split('@');
            for (int i = 0; i < outputs.Count; i++)
            {
                var to = own.Find(b => b.Address == outputs[i].Key);
                // an address of the merchant's wallets with none of the coin yet gets its entry; a customer's address is not kept
                bool known;
                lock (State) known = State.Paths.Exists(p => p.merchantId == u.MerchantId && p.address == outputs[i].Key);
                if (to == null && known) { Balances.Add(to = new Funds { MerchantId = u.MerchantId, WalletPubKey = req.walletPubKey, ApiCoinType = api, Address = outputs[i].Key }); own.Add(to); }
                if (to != null) Credit(to, txid, i, outputs[i].Value, now);
                if (from.Contains(outputs[i].Key)) continue; // change
                var app = apps.Find(a => a.address == outputs[i].Key);
                History.Add(new GeneralTransaction
                {
                    guid = txid + "@" + outputs[i].Key + "@2", merchantId = u.MerchantId, walletPubKey = req.walletPubKey, txId = txid, apiCoinType = api, mainCoinType = main,
                    coinType = api.Split('@')[1], address = outputs[i].Key, fromaddress = req.addresses, amount = outputs[i].Value.ToString(), fee = fee.ToString(), status = 1, type = 2,
                    businessType = req.businessType, planId = req.planId ?? "", tradeId = app == null ? "" : app.tradeId, createTimestamp = now.ToString(), updateTimestamp = now.ToString(),
                    blockHigh = height.ToString(), memo = req.tradeMemo
                });
            }
            Record(u.MerchantId, new ChainTx { txid = txid, apiCoinType = api, from = req.addresses, to = string.Join("@", outputs.Select(o => o.Key)), amount = total.ToString(), fee = fee.ToString(), blockHeight = height, status = 1 });
            apps.ForEach(a => { a.txId = txid; a.authStatus = (int)AuthStatus.Winding; a.authUpdateTempstamp = now; });
            c.Reply(f.Cmd, f.RequestId, new RspCollectFeild { resultCode = 200, resultMsg = "success", resultData = txid, uid = req.uid });
            Announce(u.MerchantId, api, txid, apps.Count > 0 ? apps[0].tradeId : "", own.FindAll(b => b.UpdateTime == now));
        }

        /// <summary>A deposit seen on chain: credits the address (a UTXO in the BTC group), records it as income and pushes it.</summary>
        public string Deposit(long merchantId, string walletPubKey, string apiCoinType, string address, string amount)
        {
            lock (Balances)
            {
                long now = FundsNow(), height = Mine(apiCoinType);
                string txid = HashHex("deposit:" + apiCoinType + ":" + address + ":" + amount + ":" + now);
                var b = Balances.Find(p => p.MerchantId == merchantId && p.ApiCoinType == apiCoinType && p.Address == address);
                if (b == null) Balances.Add(b = new Funds { MerchantId = merchantId, WalletPubKey = walletPubKey, ApiCoinType = apiCoinType, Address = address });
                Credit(b, txid, 0, BigInteger.Parse(amount), now);
                History.Add(new GeneralTransaction
                {
                    guid = txid + "@" + address + "@1", merchantId = merchantId, walletPubKey = walletPubKey, txId = txid, apiCoinType = apiCoinType, mainCoinType = apiCoinType.Split('@')[0],
                    coinType = apiCoinType.Split('@')[1], address = address, fromaddress = "", amount = amount, fee = "0", status = 1, type = 1, businessType = 0,
                    createTimestamp = now.ToString(), updateTimestamp = now.ToString(), blockHigh = height.ToString()
                });
                Record(merchantId, new ChainTx { txid = txid, apiCoinType = apiCoinType, from = "", to = address, amount = amount, fee = "0", blockHeight = height, status = 1 });
                Announce(merchantId, apiCoinType, txid, "", new List<Funds> { b });
                return txid;
            }
        }

        /// <summary>A customer's withdrawal application to an address: kept pending and announced (21014).</summary>
        public string AddApplication(long merchantId, string apiCoinType, string address, string memo)
        {
            lock (Balances)
            {
                long now = FundsNow();
                var a = new RspTsaApplicationFeild { tradeId = "TA" + now, merchantId = merchantId, apiCoinType = apiCoinType, address = address, authStatus = (int)AuthStatus.Pending, authCreateTempstamp = now, authUpdateTempstamp = now, memo = memo };
                Applications.Add(a);
                PushTo(merchantId, TransactionCmd.resQueryApply, null);
                return a.tradeId;
            }
        }

        /// <summary>A transaction the chain now knows, for the core host's lookup by txid (coin: the coin's symbol).</summary>
        private void Record(long merchantId, ChainTx tx)
        {
            var coin = State.ContractsOf(merchantId).Find(p => p.apiCoinType == tx.apiCoinType);
            tx.coin = coin == null ? tx.apiCoinType : coin.symbol.ToLower();
            lock (State) State.Transactions[tx.txid] = tx;
        }

        /// <summary>Handler of a logged-in connection, run under the funds lock; others get error 4010.</summary>
        private void On<T>(TransactionCmd cmd, Action<Conn, Frame, User, T> handler)
        {
            Tcp[(short)cmd] = (c, f) =>
            {
                var u = State.UserOf(c);
                if (u == null) c.Error(f.Cmd, f.RequestId, 4010, "not logged in");
                else lock (Balances) handler(c, f, u, Serializer<T>.ToObject(f.Body));
            };
        }

        /// <summary>New transaction (21013) and changed amounts (21026) to the merchant's push channels.</summary>
        private void Announce(long merchantId, string apiCoinType, string txid, string tradeId, List<Funds> changed)
        {
            PushTo(merchantId, TransactionCmd.reqTransaction, Serializer<PushTransactionFeild>.ToBytes(new PushTransactionFeild { apiCoinType = apiCoinType, tradeId = tradeId, txId = txid, status = 1 }));
            PushTo(merchantId, TransactionCmd.resReqAmountChanged, Serializer<PushAddressAmountFeild>.ToBytes(new PushAddressAmountFeild { apiCoinType = apiCoinType, data = JsonConvert.SerializeObject(changed.Select(b => b.Address)) }));
        }

        private void PushTo(long merchantId, TransactionCmd cmd, byte[] body) { PushMerchant(merchantId, (short)cmd, body, null); }

        /// <summary>For the wallet balance (30013): the address's amount in coin units (decimals of the merchant's coin).</summary>
        partial void AddressBalance(string apiCoinType, string address, ref string amount)
        {
            Funds b;
            lock (Balances) b = Balances.Find(p => p.ApiCoinType == apiCoinType && p.Address == address);
            if (b == null) return;
            var coin = State.ContractsOf(b.MerchantId).Find(p => p.apiCoinType == apiCoinType);
            amount = ((decimal)b.Amount / (decimal)BigInteger.Pow(10, coin == null ? 0 : int.Parse(coin.decimals))).ToString(CultureInfo.InvariantCulture);
        }

        private void Credit(Funds b, string txid, int index, BigInteger amount, long now)
        {
            b.Amount += amount;
            b.UpdateTime = now;
            string[] t = b.ApiCoinType.Split('@');
            if (IsUtxoCoin(b.ApiCoinType))
                b.Utxos.Add(new UtxoData { txGuid = txid + "@" + index, addressGuid = b.Guid, address = b.Address, apiCoinType = b.ApiCoinType, mainCoinType = t[0], coinType = t[1], txid = txid, indexNo = index, amount = amount.ToString() });
        }

        private static T AmountOf<T>(Funds b, T a) where T : AddressAmount
        {
            string[] t = b.ApiCoinType.Split('@');
            a.guid = b.Guid; a.address = b.Address; a.apiCoinType = b.ApiCoinType; a.mainCoinType = t[0]; a.coinType = t[1];
            a.totalAmount = b.Amount.ToString(); a.frozenTotalAmount = "0"; a.hasAmount = b.Amount > 0 ? 1 : 0; a.nonce = b.Nonce.ToString(); a.updateTime = b.UpdateTime;
            return a;
        }

        /// <summary>
        /// The zallevan stand-in signs as hex(transaction JSON) + 128 hex digits per key + 2 hex digits key count; the
        /// outputs are the JSON's objects (or its one object) with "to" and "amount" in base units. Null when unreadable.
        /// </summary>
        private static List<KeyValuePair<string, BigInteger>> SignedOutputs(string signed)
        {
            try
            {
                int n = Convert.ToInt32(signed.Substring(signed.Length - 2), 16);
                string hex = signed.Substring(0, signed.Length - 2 - 128 * n);
                if (n < 1 || hex.Length == 0) return null;
                var json = JToken.Parse(Encoding.UTF8.GetString(Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray()));
                return (json is JArray ? json.Children() : (IEnumerable<JToken>)new[] { json }).Select(o => new KeyValuePair<string, BigInteger>((string)o["to"], BigInteger.Parse((string)o["amount"]))).ToList();
            }
            catch { return null; }
        }

        private static bool IsUtxoCoin(string apiCoinType) { return CoinBase.GetCoinGroup(apiCoinType) == (int)CoinGroup.BTC; }

        private long Mine(string apiCoinType)
        {
            string main = apiCoinType.Split('@')[0];
            long h;
            BlockHeights.TryGetValue(main, out h);
            return BlockHeights[main] = h + 1;
        }

        /// <summary>Milliseconds, rising with every call, so "changed after" is exact.</summary>
        private long FundsNow() { return fundsClock = Math.Max(fundsClock + 1, (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds); }

        private static long ToMs(string s, long otherwise) { long n; return long.TryParse(s, out n) ? n : otherwise; }

        private static string HashHex(string s)
        {
            using (var sha = SHA256.Create()) return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(s ?? "")).Select(x => x.ToString("x2")));
        }
    }
}

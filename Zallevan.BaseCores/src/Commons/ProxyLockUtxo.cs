/*
 * Defines records for proxy-payment addresses and coin thresholds, unspent outputs, and the locks
 * that hold them while a send is in progress. The two proxy records are protobuf contracts whose
 * member numbers fix their wire form; the UTXO and lock records are plain classes. LockedUtxo and
 * LockedAmount compute their guid from their own fields in the form a CoinLockedDetail stores:
 * txid@indexNo for an output and address@nonce for an account nonce. The same key therefore
 * identifies a lock in both. Amounts and balances are held as strings throughout.
 */
using System.Collections.Generic;
using ProtoBuf;
using Zallevan.BaseCores.Entitys.Response;

namespace Zallevan.BaseCores.Commons
{
    /// <summary>
    /// 代付地址，表tb_zallevan_proxy_address（列同SqliteDbService.CreateProxyAddressTable），主键guid
    /// </summary>
    [ProtoContract]
    public class ProxyAddrConfig
    {
        [ProtoMember(1)] public long id { get; set; }
        [ProtoMember(2)] public long merchantId { get; set; }
        [ProtoMember(3)] public string mainCoinType { get; set; }
        [ProtoMember(4)] public string subCoinType { get; set; }
        [ProtoMember(5)] public string address { get; set; }
        [ProtoMember(6)] public string contractAddress { get; set; }
        /// <summary>
        /// Balance, limits and warnAmount are strings, so any numeric comparison needs a parse
        /// first.
        /// </summary>
        [ProtoMember(7)] public string balance { get; set; }
        [ProtoMember(8)] public string amountMin { get; set; }
        [ProtoMember(9)] public string amountMax { get; set; }
        [ProtoMember(10)] public int isActive { get; set; }
        [ProtoMember(11)] public long createTime { get; set; }
        [ProtoMember(12)] public long updateTime { get; set; }
        [ProtoMember(13)] public string note { get; set; }
        [ProtoMember(14)] public string privateKey { get; set; }
        [ProtoMember(15)] public string warnAmount { get; set; }
        [ProtoMember(16)] public string apiCoinType { get; set; }
        /// <summary>
        /// The table's primary key, separate from the numeric id.
        /// </summary>
        [ProtoMember(17)] public string guid { get; set; }
        [ProtoMember(18)] public string status { get; set; }
    }

    /// <summary>
    /// 代付币种阈值，表tb_zallevan_proxy_coin（列同CreateProxyCoinTable），主键apiCoinType
    /// </summary>
    [ProtoContract]
    public class ProxyConfig
    {
        [ProtoMember(1)] public long id { get; set; }
        [ProtoMember(2)] public long merchantId { get; set; }
        [ProtoMember(3)] public string apiCoinType { get; set; }
        [ProtoMember(4)] public string mainCoinType { get; set; }
        [ProtoMember(5)] public string subCoinType { get; set; }
        [ProtoMember(6)] public string thresholdMin { get; set; }
        [ProtoMember(7)] public string thresholdMax { get; set; }
        [ProtoMember(8)] public long createTime { get; set; }
        [ProtoMember(9)] public long updateTime { get; set; }
        [ProtoMember(10)] public string note { get; set; }
        [ProtoMember(11)] public string status { get; set; }
    }

    /// <summary>
    /// 代付私钥（ReqUpdateProxyPrivKey.proxyPrivKeys的元素）
    /// </summary>
    [ProtoContract]
    public class ProxyPrivKey
    {
    }

    /// <summary>
    /// 地址余额及其未花（JSON），金额为字符串
    /// </summary>
    public class UtxoAllData : AddressAmount
    {
        /// <summary>
        /// Adds the address's unspent outputs to the fields inherited from AddressAmount; with
        /// Json.NET it stays null when the JSON has no utxo key.
        /// </summary>
        public List<UtxoData> utxo { get; set; }
    }

    /// <summary>
    /// 未花，表tb_zallevan_address_utxo，主键txGuid
    /// </summary>
    public class UtxoData
    {
        /// <summary>
        /// The table key, separate from txid and indexNo, which together identify the output.
        /// </summary>
        public string txGuid { get; set; }
        public string addressGuid { get; set; }
        public string address { get; set; }
        public string apiCoinType { get; set; }
        public string mainCoinType { get; set; }
        public string coinType { get; set; }
        public string txid { get; set; }
        /// <summary>
        /// Held as a long here but as a string in LockedUtxo, so the lock key uses its decimal
        /// text.
        /// </summary>
        public long indexNo { get; set; }
        public string amount { get; set; }
    }

    /// <summary>
    /// 锁定记录，guid为"txid@indexNo"或"address@nonce"
    /// </summary>
    public class CoinLockedDetail
    {
        /// <summary>
        /// Same form as LockedUtxo.guid or LockedAmount.guid, so a lock record and the locked item
        /// share one key.
        /// </summary>
        public string guid { get; set; }
        public string tradeId { get; set; }
        public long createTimeStamp { get; set; }
    }

    /// <summary>
    /// 发送中锁定的未花，guid为其锁定键"txid@indexNo"
    /// </summary>
    public class LockedUtxo
    {
        /// <summary>
        /// Computed and never stored. Example: txid "ab" and indexNo "1" give "ab@1"; if both are
        /// null the result is just "@".
        /// </summary>
        public string guid { get { return txid + "@" + indexNo; } }
        public string mainCoinType { get; set; }
        public string txid { get; set; }
        public string indexNo { get; set; }
    }

    /// <summary>
    /// 发送中锁定的账户nonce（ETH类），guid为其锁定键"address@nonce"
    /// </summary>
    public class LockedAmount
    {
        /// <summary>
        /// Example: address "addr" and nonce "7" give "addr@7".
        /// </summary>
        public string guid { get { return address + "@" + nonce; } }
        public string mainCoinType { get; set; }
        public string address { get; set; }
        public string nonce { get; set; }
    }

    /// <summary>
    /// 发送中的EOS类交易
    /// </summary>
    public class EosExchange
    {
        public string apiCoinType { get; set; }
        public string address { get; set; }
    }

    public class EosField
    {
    }
}

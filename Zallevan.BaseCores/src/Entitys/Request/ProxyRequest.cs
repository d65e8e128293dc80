/*
 * Protobuf-net request messages for proxy-payment thresholds and addresses, proxy private keys and
 * collection configuration. Also holds CashFinanceBase, the row type that
 * RspCashFinanceRechargeFeild reuses for its list.
 */
using System.Collections.Generic;
using ProtoBuf;
using Zallevan.BaseCores.Commons;

namespace Zallevan.BaseCores.Entitys.Request
{
    /// <summary>
    /// 查询代付币种阈值
    /// </summary>
    [ProtoContract]
    public class ReqProxyQuery
    {
        [ProtoMember(1)] public long merchantId { get; set; }
    }

    /// <summary>
    /// 查询代付地址配置
    /// </summary>
    [ProtoContract]
    public class ReqProxyAddressQuery
    {
        [ProtoMember(1)] public long merchantId { get; set; }
        [ProtoMember(2)] public string mainCoinType { get; set; }
        [ProtoMember(3)] public string subCoinType { get; set; }
    }

    /// <summary>
    /// 同步代付私钥
    /// </summary>
    [ProtoContract]
    public class ReqUpdateProxyPrivKey
    {
        [ProtoMember(1)] public long merchantId { get; set; }
        /// <summary>
        /// protobuf-net must be able to serialize ProxyPrivKey as well. An empty list writes
        /// nothing, so the receiver sees no entries rather than an empty marker.
        /// </summary>
        [ProtoMember(2)] public List<ProxyPrivKey> proxyPrivKeys { get; set; }
    }

    /// <summary>
    /// 查询归集配置
    /// </summary>
    [ProtoContract]
    public class ReqFinanceRechargeFeild
    {
        [ProtoMember(1)] public long merchantId { get; set; }
        [ProtoMember(2)] public string walletPubKey { get; set; }
    }

    /// <summary>
    /// 归集地址及阈值（表tb_zallevan_finance_address，主键guid）
    /// </summary>
    [ProtoContract]
    public class CashFinanceBase
    {
        [ProtoMember(1)] public string guid { get; set; }
        [ProtoMember(2)] public string walletPubKey { get; set; }
        [ProtoMember(3)] public string mainCoinType { get; set; }
        [ProtoMember(4)] public string coinType { get; set; }
        /// <summary>
        /// Thresholds stay as text so decimal amounts pass through without floating-point rounding;
        /// whoever reads them parses them.
        /// </summary>
        [ProtoMember(5)] public string amountMax { get; set; }
        [ProtoMember(6)] public string amountMin { get; set; }
    }
}

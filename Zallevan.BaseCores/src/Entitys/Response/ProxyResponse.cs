/*
 * Protobuf-net replies for proxy-payment address and coin settings and for collection thresholds;
 * the thresholds reuse CashFinanceBase from the request namespace.
 */
using System.Collections.Generic;
using ProtoBuf;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.Request;

namespace Zallevan.BaseCores.Entitys.Response
{
    /// <summary>
    /// 代付地址配置
    /// </summary>
    [ProtoContract]
    public class RspProxyAddrConfig
    {
        /// <summary>
        /// ProxyAddrData has no initializer, so a reply with no entries leaves it null.
        /// </summary>
        [ProtoMember(1)] public List<ProxyAddrConfig> ProxyAddrData { get; set; }
    }

    /// <summary>
    /// 代付币种阈值
    /// </summary>
    [ProtoContract]
    public class RspProxyConfig
    {
        /// <summary>
        /// The initializer means a reply with no entries still yields an empty list, unlike
        /// ProxyAddrData.
        /// </summary>
        [ProtoMember(1)] public List<ProxyConfig> ProxyCoinData { get; set; } = new List<ProxyConfig>();
    }

    /// <summary>
    /// 归集配置（阈值）
    /// </summary>
    [ProtoContract]
    public class RspCashFinanceRechargeFeild
    {
        [ProtoMember(1)] public string walletPubKey { get; set; }
        [ProtoMember(2)] public List<CashFinanceBase> CashFinanceBaseData { get; set; } = new List<CashFinanceBase>();
    }
}

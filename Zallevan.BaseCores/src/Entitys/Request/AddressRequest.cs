/*
 * Protobuf-net message classes for address requests: fetching changed addresses, creating child
 * and root paths, renaming an address, reading and forcing balances, and asking for a reference
 * block. Each property's ProtoMember number is its identity on the wire. A property can be renamed
 * freely, but its number and type must keep matching what the other side expects.
 */
using ProtoBuf;

namespace Zallevan.BaseCores.Entitys.Request
{
    /// <summary>
    /// 增量获取地址（子路径）：自本地最大id及更新时间起
    /// </summary>
    [ProtoContract]
    public class ReqPathDataFeild
    {
        [ProtoMember(1)] public long id { get; set; }
        /// <summary>
        /// updateTime is sent as text, although RspPathData.updateTime arrives as a long. The
        /// stored value must therefore be converted to a string before it goes back out here.
        /// </summary>
        [ProtoMember(2)] public string updateTime { get; set; }
        [ProtoMember(3)] public long merchId { get; set; }
    }

    /// <summary>
    /// 创建子路径（地址）
    /// </summary>
    [ProtoContract]
    public class ReqCreateChildPathFeild
    {
        [ProtoMember(1)] public string coinType { get; set; }
        [ProtoMember(2)] public string alias { get; set; }
        /// <summary>
        /// The spelling here differs from ReqCreateRootPathFeild (walletPubkey, coinPubkey). Only
        /// tag numbers travel on the wire, so the names need not agree.
        /// </summary>
        [ProtoMember(3)] public string walletPublicKey { get; set; }
        [ProtoMember(4)] public long merchantId { get; set; }
        [ProtoMember(5)] public string coinPubKey { get; set; }
    }

    /// <summary>
    /// 同步币种公钥（创建主路径）
    /// </summary>
    [ProtoContract]
    public class ReqCreateRootPathFeild
    {
        [ProtoMember(1)] public string apiCoinType { get; set; }
        [ProtoMember(2)] public long merchantId { get; set; }
        [ProtoMember(3)] public string coinPubkey { get; set; }
        [ProtoMember(4)] public string walletPubkey { get; set; }
    }

    /// <summary>
    /// 修改地址别名
    /// </summary>
    [ProtoContract]
    public class ReqAlterPathAliasFeild
    {
        [ProtoMember(1)] public string coinType { get; set; }
        [ProtoMember(2)] public string alias { get; set; }
        [ProtoMember(3)] public string address { get; set; }
        [ProtoMember(4)] public long merchantId { get; set; }
    }

    /// <summary>
    /// 查询地址余额
    /// </summary>
    [ProtoContract]
    public class ReqAddressAmountFeild
    {
        [ProtoMember(1)] public string updateTime { get; set; }
        [ProtoMember(2)] public long merchantId { get; set; }
        [ProtoMember(3)] public string apiCoinType { get; set; }
        [ProtoMember(4)] public int type { get; set; }
        [ProtoMember(5)] public string mainCoinType { get; set; }
        [ProtoMember(6)] public string coinType { get; set; }
        [ProtoMember(7)] public string contractAddress { get; set; }
    }

    /// <summary>
    /// 强制更正资金，addresses以"@"连接
    /// </summary>
    [ProtoContract]
    public class ReqForceUpdateAddrAmt
    {
        /// <summary>
        /// Example: the addresses "a1" and "a2" travel as "a1@a2". A single address is sent with no
        /// separator.
        /// </summary>
        [ProtoMember(1)] public string addresses { get; set; }
        [ProtoMember(2)] public long merchantId { get; set; }
        [ProtoMember(3)] public string apiCoinType { get; set; }
    }

    /// <summary>
    /// 获取引用区块
    /// </summary>
    [ProtoContract]
    public class ReqRefBlock
    {
        /// <summary>
        /// These two fields also appear in ReqForceUpdateAddrAmt, but merchantId sits at tag 1 here
        /// and at tag 2 there, so the two messages are not interchangeable on the wire.
        /// </summary>
        [ProtoMember(1)] public long merchantId { get; set; }
        [ProtoMember(2)] public string apiCoinType { get; set; }
    }
}

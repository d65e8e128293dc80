/*
 * Protobuf-net request messages that set a wallet's name and device, query a wallet's balance or a
 * device's wallet details, and unbind a wallet.
 */
using ProtoBuf;

namespace Zallevan.BaseCores.Entitys.Request
{
    /// <summary>
    /// 新增或修改钱包（按walletPubKey），deviceGuid为钱包所在设备
    /// </summary>
    [ProtoContract]
    public class ReqSetWalletInfoFeild
    {
        [ProtoMember(1)] public long userId { get; set; }
        /// <summary>
        /// walletPubKey is the lookup key: a known key updates that wallet, and an unknown key adds
        /// a new one.
        /// </summary>
        [ProtoMember(2)] public string walletPubKey { get; set; }
        [ProtoMember(3)] public string walletName { get; set; }
        [ProtoMember(4)] public string deviceGuid { get; set; }
    }

    /// <summary>
    /// 查询钱包余额
    /// </summary>
    [ProtoContract]
    public class ReqQueryWalletBalanceFeild
    {
        [ProtoMember(1)] public long merchantId { get; set; }
        [ProtoMember(2)] public string walletPubKey { get; set; }
    }

    /// <summary>
    /// 查询钱包详情
    /// </summary>
    [ProtoContract]
    public class ReqQueryWalletDetailsFeild
    {
        [ProtoMember(1)] public long merchantId { get; set; }
        [ProtoMember(2)] public string deviceGuid { get; set; }
    }

    /// <summary>
    /// 解绑钱包
    /// </summary>
    [ProtoContract]
    public class ReqUntyingWalletBind
    {
        [ProtoMember(1)] public long merchantId { get; set; }
        [ProtoMember(2)] public long userId { get; set; }
        /// <summary>
        /// WalletFeild reports status as 1 for bound and 0 for unbound. deviceGuid and walletPubKey
        /// together pick which binding changes.
        /// </summary>
        [ProtoMember(3)] public int status { get; set; }
        [ProtoMember(4)] public string deviceGuid { get; set; }
        [ProtoMember(5)] public string walletPubKey { get; set; }
    }
}

/*
 * Declares data shapes for coin contract settings, withdrawal limits, gas settings, collection
 * results, exported sub-keys, wallet details and push messages. Classes marked ProtoContract are
 * serialised with protobuf-net, where each field is identified by its ProtoMember number rather
 * than its name. The rest are plain property bags. The list holders initialise their lists, so a
 * new instance starts with an empty list instead of null.
 */
using System.Collections.Generic;
using ProtoBuf;
using Zallevan.BaseCores.Entitys.Response;

namespace Zallevan.BaseCores.Commons
{
    /// <summary>
    /// 网关支持的币种（合约）信息：tokenStatus 0为主链币、1为合约币；error非0的不用；enable为1可用
    /// </summary>
    [ProtoContract]
    public class ContractData
    {
        /// <summary>
        /// The member numbers are the wire identity: renumbering breaks data written earlier, while
        /// renaming a property does not.
        /// </summary>
        [ProtoMember(1)] public string apiCoinType { get; set; }
        [ProtoMember(2)] public string mainCoinType { get; set; }
        [ProtoMember(3)] public string symbol { get; set; }
        [ProtoMember(4)] public string alias { get; set; }
        /// <summary>
        /// The number of decimal places is kept as text, not as a number.
        /// </summary>
        [ProtoMember(5)] public string decimals { get; set; }
        [ProtoMember(6)] public long gasLimit { get; set; }
        [ProtoMember(7)] public int enable { get; set; }
        [ProtoMember(8)] public int error { get; set; }
        [ProtoMember(9)] public int tokenStatus { get; set; }
    }

    /// <summary>
    /// 本地保存的合约信息
    /// </summary>
    public class ContractDatas
    {
        /// <summary>
        /// Starts empty, so callers can add entries without a null check.
        /// </summary>
        public List<ContractData> ContractDataList { get; set; } = new List<ContractData>();
    }

    /// <summary>
    /// 用户币种提币限额，status为1时限额生效
    /// </summary>
    [ProtoContract]
    public class CoinLimit
    {
        [ProtoMember(1)] public string apiCoinType { get; set; }
        [ProtoMember(2)] public int status { get; set; }
        [ProtoMember(3)] public string singleLimit { get; set; }
        [ProtoMember(4)] public string dayLimit { get; set; }
    }

    public class GasLimitBase
    {
        public string apiCoinType { get; set; }
    }

    public class GasLimitSetting
    {
        public List<GasLimitBase> GasLimitBaseData { get; set; } = new List<GasLimitBase>();
    }

    /// <summary>
    /// 归集/充值操作：status 1成功（txid为交易号），2失败
    /// </summary>
    public class FinanceRechargeOperateInfo
    {
        public int requestId { get; set; }
        public int status { get; set; }
        public string txid { get; set; }
    }

    /// <summary>
    /// 新建子地址后待导出的子私钥信息
    /// </summary>
    public class ExportPrivateKey
    {
        public string apiCoinType { get; set; }
        public string Guid { get; set; }
        public long addressIndex { get; set; }
        public string Address { get; set; }
    }

    public class NormalTransaction
    {
    }

    /// <summary>
    /// 管理端钱包详情
    /// </summary>
    public class WalletDetailsInfo
    {
        public List<WalletFeild> WalletInfos { get; set; } = new List<WalletFeild>();
    }

    /// <summary>
    /// 钱包服务推送消息，type为Enums.PushType
    /// </summary>
    [ProtoContract]
    public class PushMessage
    {
        /// <summary>
        /// A plain int, so it is compared with ApiResCode values such as 200 by casting.
        /// </summary>
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public int type { get; set; }
        [ProtoMember(3)] public long merchantId { get; set; }
        [ProtoMember(4)] public long userId { get; set; }
        [ProtoMember(5)] public string resultData { get; set; }
    }
}

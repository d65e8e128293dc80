/*
 * Protobuf-net replies for a merchant's wallet list, one wallet's details and balance, and the
 * supported coins.
 */
using System.Collections.Generic;
using ProtoBuf;
using Zallevan.BaseCores.Commons;

namespace Zallevan.BaseCores.Entitys.Response
{
    /// <summary>
    /// 商户钱包列表
    /// </summary>
    [ProtoContract]
    public class RspGetWalletBaseData
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public string resultMsg { get; set; }
        /// <summary>
        /// Each WalletFeild carries its own resultCode and resultMsg, so entries can be checked one
        /// by one as well as the reply as a whole. walletData has no initializer and may decode as
        /// null.
        /// </summary>
        [ProtoMember(3)] public List<WalletFeild> walletData { get; set; }
    }

    /// <summary>
    /// 钱包详情（按deviceGuid区分），status 1绑定 0解绑
    /// </summary>
    [ProtoContract]
    public class WalletFeild
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public string resultMsg { get; set; }
        [ProtoMember(3)] public string deviceGuid { get; set; }
        [ProtoMember(4)] public string walletPubKey { get; set; }
        [ProtoMember(5)] public string walletName { get; set; }
        [ProtoMember(6)] public long userId { get; set; }
        [ProtoMember(7)] public int status { get; set; }
    }

    /// <summary>
    /// 钱包余额，BalanceInfo为各币种余额的JSON（apiCoinType、amount）
    /// </summary>
    [ProtoContract]
    public class RspQueryWalletBalanceFeild
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public string resultMsg { get; set; }
        [ProtoMember(3)] public string walletPubKey { get; set; }
        /// <summary>
        /// BalanceInfo is JSON text, not a nested protobuf message; parse it to read apiCoinType
        /// and amount for each coin.
        /// </summary>
        [ProtoMember(4)] public string BalanceInfo { get; set; }
    }

    /// <summary>
    /// 支持币种
    /// </summary>
    [ProtoContract]
    public class RspContractDatas
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public string resultMsg { get; set; }
        /// <summary>
        /// support has no initializer and decodes as null when the reply lists no coins.
        /// </summary>
        [ProtoMember(3)] public List<ContractData> support { get; set; }
    }
}

/*
 * Protobuf-net request messages for sending a signed transaction, querying transaction history and
 * withdrawal applications, and approving, rejecting or forcing an application's status.
 */
using ProtoBuf;

namespace Zallevan.BaseCores.Entitys.Request
{
    /// <summary>
    /// 发送交易（归集时带计划编号planId）
    /// </summary>
    [ProtoContract]
    public class ReqTransactionFeild
    {
        /// <summary>
        /// protobuf-net creates instances through this parameterless constructor when decoding, so
        /// it must remain.
        /// </summary>
        public ReqTransactionFeild() { }

        /// <summary>
        /// Only planId is set; every other field keeps its default (null or 0) until the caller
        /// fills it in.
        /// </summary>
        public ReqTransactionFeild(string planId) { this.planId = planId; }

        [ProtoMember(1)] public string sendBuild { get; set; }
        [ProtoMember(2)] public string apiCoinType { get; set; }
        [ProtoMember(3)] public string tradeFlag { get; set; }
        [ProtoMember(4)] public long merchantId { get; set; }
        [ProtoMember(5)] public long userId { get; set; }
        [ProtoMember(6)] public string walletPubKey { get; set; }
        [ProtoMember(7)] public int businessType { get; set; }
        [ProtoMember(8)] public string tradeMemo { get; set; }
        [ProtoMember(9)] public string tradeApplyData { get; set; }
        [ProtoMember(10)] public string addresses { get; set; }
        [ProtoMember(11)] public int transferBySmartContract { get; set; }
        [ProtoMember(12)] public string trxSourceOrderId { get; set; }
        /// <summary>
        /// tradeAmount is text, like the other amounts, so no precision is lost in transit.
        /// </summary>
        [ProtoMember(13)] public string tradeAmount { get; set; }
        /// <summary>
        /// uid comes back as RspCollectFeild.uid, which lets the caller pair a collection reply
        /// with this request.
        /// </summary>
        [ProtoMember(14)] public string uid { get; set; }
        [ProtoMember(15)] public string planId { get; set; }
    }

    /// <summary>
    /// 查询交易记录（时间戳为毫秒字符串）
    /// </summary>
    [ProtoContract]
    public class ReqGeneralTransactionFeild
    {
        [ProtoMember(1)] public long merchantId { get; set; }
        /// <summary>
        /// Both bounds are millisecond counts held as text, so a one-second window has endTimestamp
        /// minus startTimestamp equal to 1000.
        /// </summary>
        [ProtoMember(2)] public string startTimestamp { get; set; }
        [ProtoMember(3)] public string endTimestamp { get; set; }
        [ProtoMember(4)] public string apiCoinType { get; set; }
    }

    /// <summary>
    /// 查询提币申请（自本地最大更新时间起）
    /// </summary>
    [ProtoContract]
    public class ReqTsaApplicationFeild
    {
        [ProtoMember(1)] public long merchantId { get; set; }
        [ProtoMember(2)] public string updateTime { get; set; }
    }

    /// <summary>
    /// 提币申请审核/驳回
    /// </summary>
    [ProtoContract]
    public class ReqTsaAppStatusFeild
    {
        [ProtoMember(1)] public int status { get; set; }
        /// <summary>
        /// The property is spelled merchtId, not merchantId as in the other requests. Code that
        /// fills in the merchant must use this name here; it is still tag 2.
        /// </summary>
        [ProtoMember(2)] public long merchtId { get; set; }
        [ProtoMember(3)] public long userId { get; set; }
        [ProtoMember(4)] public int userType { get; set; }
        [ProtoMember(5)] public string tradeId { get; set; }
    }

    /// <summary>
    /// 强制更正申请状态
    /// </summary>
    [ProtoContract]
    public class ReqForceUpdateApplyData
    {
        [ProtoMember(1)] public string tradeId { get; set; }
        [ProtoMember(2)] public long merchantId { get; set; }
        [ProtoMember(3)] public string apiCoinType { get; set; }
        /// <summary>
        /// authStatus is text here but an int in RspTsaApplicationFeild and
        /// ForceTsaApplicationFeild, so the number has to be formatted as a string when building
        /// this request.
        /// </summary>
        [ProtoMember(4)] public string authStatus { get; set; }
    }
}

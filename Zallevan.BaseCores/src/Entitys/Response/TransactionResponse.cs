/*
 * Protobuf-net messages for transaction records, collection replies, transaction pushes and
 * withdrawal applications, plus plain classes for export rows and JSON error bodies.
 * GeneralTransaction keeps amounts and times as text, and these are converted when
 * ExportTransactionData rows are built. In ExportTransactionData every field, including type and
 * status, is a string. tradeId appears in records, pushes, application rows and forced-status
 * replies alike.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Zallevan.BaseCores.Entitys.Response
{
    /// <summary>
    /// 交易流水，表tb_zallevan_transc_record，主键guid；金额为最小单位字符串，时间戳为毫秒字符串
    /// isself：1本机发送，0服务端
    /// </summary>
    [ProtoContract]
    public class GeneralTransaction
    {
        [ProtoMember(1)] public string guid { get; set; }
        [ProtoMember(2)] public long merchantId { get; set; }
        [ProtoMember(3)] public string walletPubKey { get; set; }
        [ProtoMember(4)] public string txId { get; set; }
        [ProtoMember(5)] public string apiCoinType { get; set; }
        [ProtoMember(6)] public string mainCoinType { get; set; }
        [ProtoMember(7)] public string coinType { get; set; }
        [ProtoMember(8)] public string address { get; set; }
        [ProtoMember(9)] public string fromaddress { get; set; }
        /// <summary>
        /// amount is in the coin's smallest unit. Example: for a coin with 8 decimals, "150000000"
        /// means 1.5; fee follows the same rule.
        /// </summary>
        [ProtoMember(10)] public string amount { get; set; }
        [ProtoMember(11)] public string fee { get; set; }
        [ProtoMember(12)] public int status { get; set; }
        [ProtoMember(13)] public int type { get; set; }
        [ProtoMember(14)] public int businessType { get; set; }
        /// <summary>
        /// planId defaults to "", so a record decoded without it keeps an empty string instead of
        /// null.
        /// </summary>
        [ProtoMember(15)] public string planId { get; set; } = "";
        [ProtoMember(16)] public string tradeId { get; set; }
        /// <summary>
        /// Both timestamps are millisecond counts held as text, unlike the long stamps of
        /// RspTsaApplicationFeild.
        /// </summary>
        [ProtoMember(17)] public string createTimestamp { get; set; }
        [ProtoMember(18)] public string updateTimestamp { get; set; }
        [ProtoMember(19)] public string blockHigh { get; set; }
        [ProtoMember(20)] public int isself { get; set; }
        [ProtoMember(21)] public string memo { get; set; }
        [ProtoMember(22)] public string note { get; set; }
    }

    /// <summary>
    /// 账单导出行（表格显示及导出）
    /// </summary>
    public class ExportTransactionData
    {
        public string coinName { get; set; }
        public string planId { get; set; }
        public string txid { get; set; }
        public string tradeId { get; set; }
        public string address { get; set; }
        public string amount { get; set; }
        public string fee { get; set; }
        public string createTime { get; set; }
        /// <summary>
        /// type and status are strings here, while GeneralTransaction holds them as ints, so the
        /// int codes must be mapped to text when rows are built.
        /// </summary>
        public string type { get; set; }
        public string noteStr { get; set; }
        public string memo { get; set; }
        public string status { get; set; }
    }

    /// <summary>
    /// 查询交易记录回执；无记录时resultData为币种
    /// </summary>
    [ProtoContract]
    public class RspGeneralTransactionFeild
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        /// <summary>
        /// When the reply has no records, resultData names the coin it belongs to, so the caller
        /// can still tell which query finished.
        /// </summary>
        [ProtoMember(2)] public string resultData { get; set; }
        /// <summary>
        /// Result has no initializer, so check it for null as well as for empty.
        /// </summary>
        [ProtoMember(3)] public List<GeneralTransaction> Result { get; set; }
    }

    /// <summary>
    /// 交易推送，status为2表示失败
    /// </summary>
    [ProtoContract]
    public class PushTransactionFeild
    {
        [ProtoMember(1)] public string apiCoinType { get; set; }
        [ProtoMember(2)] public string tradeId { get; set; }
        [ProtoMember(3)] public string txId { get; set; }
        /// <summary>
        /// Compare status with 2 to detect a failure; tradeId and txId identify the transaction
        /// concerned.
        /// </summary>
        [ProtoMember(4)] public int status { get; set; }
    }

    /// <summary>
    /// 归集交易回执，uid对应请求，resultData为txid
    /// </summary>
    [ProtoContract]
    public class RspCollectFeild
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public string resultMsg { get; set; }
        [ProtoMember(3)] public string resultData { get; set; }
        /// <summary>
        /// uid equals ReqTransactionFeild.uid of the request being answered, and resultData carries
        /// the txid.
        /// </summary>
        [ProtoMember(4)] public string uid { get; set; }
    }

    /// <summary>
    /// 发送交易失败信息（JSON）
    /// </summary>
    public class RspSignTransactionFeild
    {
        public int code { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// EOS错误信息（JSON）
    /// </summary>
    public class RspEosFeild
    {
        public int code { get; set; }
        public string name { get; set; }
        public string what { get; set; }
    }

    /// <summary>
    /// 提币申请，表tb_zallevan_applydata_position，主键tradeId
    /// </summary>
    [ProtoContract]
    public class RspTsaApplicationFeild
    {
        [ProtoMember(1)] public string tradeId { get; set; }
        [ProtoMember(2)] public long merchantId { get; set; }
        [ProtoMember(3)] public string apiCoinType { get; set; }
        [ProtoMember(4)] public string address { get; set; }
        [ProtoMember(5)] public int authStatus { get; set; }
        [ProtoMember(6)] public string txId { get; set; }
        /// <summary>
        /// The stamps are longs, spelled Tempstamp, unlike the text timestamps of
        /// GeneralTransaction.
        /// </summary>
        [ProtoMember(7)] public long authCreateTempstamp { get; set; }
        [ProtoMember(8)] public long authUpdateTempstamp { get; set; }
        [ProtoMember(9)] public string memo { get; set; }
        [ProtoMember(10)] public string note { get; set; }
    }

    /// <summary>
    /// 强制更正申请状态回执
    /// </summary>
    [ProtoContract]
    public class ForceTsaApplicationFeild
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public string tradeId { get; set; }
        [ProtoMember(3)] public string mainCoinType { get; set; }
        /// <summary>
        /// authStatus is an int here, while ReqForceUpdateApplyData sends it as text.
        /// </summary>
        [ProtoMember(4)] public int authStatus { get; set; }
    }

    /// <summary>
    /// 提币申请列表
    /// </summary>
    [ProtoContract]
    public class RspTsaApplicationDataFeild
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        /// <summary>
        /// notice has no initializer and decodes as null when no application is returned.
        /// </summary>
        [ProtoMember(2)] public List<RspTsaApplicationFeild> notice { get; set; }
    }

    /// <summary>
    /// 提币申请审核回执
    /// </summary>
    [ProtoContract]
    public class RspApplyRejectOperateFeild
    {
        /// <summary>
        /// The reply wraps one full application row, so the caller can replace its stored row by
        /// tradeId.
        /// </summary>
        [ProtoMember(1)] public RspTsaApplicationFeild rspTsaApplicationFeild { get; set; }
    }
}

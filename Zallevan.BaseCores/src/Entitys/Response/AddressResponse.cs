/*
 * Protobuf-net replies and pushes for addresses and their balances, plus plain classes for JSON
 * decoded from them and for reference blocks kept locally. The highest id and updateTime among
 * stored RspPathData rows are what ReqPathDataFeild asks from next. Balances are encoded twice:
 * RspAddressAmountFeild.data is JSON for RspAmountFeild, whose own data is JSON for a list of
 * UtxoAllData. RspUtxoDataFeild holds the result of that second parse.
 */
using System.Collections.Generic;
using ProtoBuf;
using Zallevan.BaseCores.Commons;

namespace Zallevan.BaseCores.Entitys.Response
{
    /// <summary>
    /// 地址（子路径），表tb_zallevan_address_position，主键id
    /// </summary>
    [ProtoContract]
    public class RspPathData
    {
        [ProtoMember(1)] public long id { get; set; }
        [ProtoMember(2)] public long merchantId { get; set; }
        [ProtoMember(3)] public string apiCoinType { get; set; }
        [ProtoMember(4)] public string mainCoinType { get; set; }
        [ProtoMember(5)] public string parentPubkey { get; set; }
        [ProtoMember(6)] public string address { get; set; }
        [ProtoMember(7)] public long addressIndex { get; set; }
        [ProtoMember(8)] public string alias { get; set; }
        [ProtoMember(9)] public string notes { get; set; }
        [ProtoMember(10)] public string noteStr { get; set; }
        /// <summary>
        /// updateTime is a long here but a string in ReqPathDataFeild, so it must be converted when
        /// the next incremental request is built.
        /// </summary>
        [ProtoMember(11)] public long updateTime { get; set; }
    }

    /// <summary>
    /// 获取地址回执
    /// </summary>
    [ProtoContract]
    public class RspPathDataFeild
    {
        /// <summary>
        /// There is no initializer, so a reply without rows decodes with address null; check before
        /// iterating.
        /// </summary>
        [ProtoMember(1)] public List<RspPathData> address { get; set; }
    }

    /// <summary>
    /// 创建子路径（地址）回执
    /// </summary>
    [ProtoContract]
    public class RspCreateAddressFeild
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        /// <summary>
        /// addressData is a full RspPathData row, so a newly created address can be stored the same
        /// way as a fetched one.
        /// </summary>
        [ProtoMember(2)] public RspPathData addressData { get; set; }
    }

    /// <summary>
    /// 同步币种公钥回执
    /// </summary>
    [ProtoContract]
    public class RspCreateRootPathFeild
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public string resultMsg { get; set; }
    }

    /// <summary>
    /// 地址余额，表tb_zallevan_address_amount，主键guid；金额为字符串
    /// </summary>
    [ProtoContract]
    public class AddressAmount
    {
        [ProtoMember(1)] public string guid { get; set; }
        [ProtoMember(2)] public string address { get; set; }
        [ProtoMember(3)] public string apiCoinType { get; set; }
        [ProtoMember(4)] public string mainCoinType { get; set; }
        [ProtoMember(5)] public string coinType { get; set; }
        /// <summary>
        /// totalAmount, frozenTotalAmount and totalAmountStr are all text, so any arithmetic has to
        /// parse them first.
        /// </summary>
        [ProtoMember(6)] public string totalAmount { get; set; }
        [ProtoMember(7)] public string frozenTotalAmount { get; set; }
        [ProtoMember(8)] public string totalAmountStr { get; set; }
        [ProtoMember(9)] public int frozen { get; set; }
        [ProtoMember(10)] public int hasAmount { get; set; }
        [ProtoMember(11)] public string nonce { get; set; }
        [ProtoMember(12)] public long updateTime { get; set; }
    }

    /// <summary>
    /// 查询余额回执，data为JSON（RspAmountFeild）
    /// </summary>
    [ProtoContract]
    public class RspAddressAmountFeild
    {
        [ProtoMember(1)] public string apiCoinType { get; set; }
        [ProtoMember(2)] public string mainCoinType { get; set; }
        [ProtoMember(3)] public string coinType { get; set; }
        /// <summary>
        /// data is a JSON string, not a nested protobuf message. protobuf-net leaves it as raw
        /// text, and the caller deserializes it into RspAmountFeild.
        /// </summary>
        [ProtoMember(4)] public string data { get; set; }
    }

    /// <summary>
    /// 地址余额变更推送
    /// </summary>
    [ProtoContract]
    public class PushAddressAmountFeild
    {
        [ProtoMember(1)] public string apiCoinType { get; set; }
        [ProtoMember(2)] public string data { get; set; }
    }

    /// <summary>
    /// 余额JSON，data为地址列表的JSON（List&lt;UtxoAllData&gt;）
    /// </summary>
    public class RspAmountFeild
    {
        /// <summary>
        /// This class has no protobuf attributes and is only a JSON target. Its data is another
        /// JSON string that needs a second parse.
        /// </summary>
        public int code { get; set; }
        public string message { get; set; }
        public string data { get; set; }
    }

    /// <summary>
    /// 解析后的地址余额
    /// </summary>
    public class RspUtxoDataFeild
    {
        public int code { get; set; }
        public string message { get; set; }
        /// <summary>
        /// code and message carry over from RspAmountFeild, while data replaces the JSON string
        /// with the parsed list.
        /// </summary>
        public List<UtxoAllData> data { get; set; }
    }

    /// <summary>
    /// 强制更正资金回执
    /// </summary>
    [ProtoContract]
    public class RspForceUpdateAddrAmt
    {
        /// <summary>
        /// notice holds the same AddressAmount rows that are stored locally, so each row can
        /// overwrite its stored row by guid.
        /// </summary>
        [ProtoMember(1)] public List<AddressAmount> notice { get; set; }
    }

    /// <summary>
    /// 引用区块
    /// </summary>
    [ProtoContract]
    public class RspRefBlock
    {
        [ProtoMember(1)] public int resultCode { get; set; }
        [ProtoMember(2)] public string apiCoinType { get; set; }
        /// <summary>
        /// blockHeight is a 32-bit int, whereas ids elsewhere in these messages are long.
        /// </summary>
        [ProtoMember(3)] public int blockHeight { get; set; }
        [ProtoMember(4)] public string blockId { get; set; }
    }

    /// <summary>
    /// 本地保存的引用区块
    /// </summary>
    public class RspRefBlockInfo
    {
        /// <summary>
        /// The initializer gives a new instance an empty list to add to, rather than null.
        /// </summary>
        public List<RspRefBlock> refBlockData { get; set; } = new List<RspRefBlock>();
    }
}

/*
 * Defines the data shapes exchanged for TRON operations: fee estimation, auto-collect queries and
 * results, balances, energy pool state, login and device info, transfer bodies and general
 * responses. The TRX and TRC20 transfer bodies share fields through inheritance, and the TRC20
 * form adds only contract_address. LargeDataReq wraps any payload under a single data property and
 * serialises itself, wrapper included, with Json.NET in ToString.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Zallevan.BaseCores.Commons
{
    /// <summary>
    /// 波场交易费用估算：estimatedTrx为预计消耗的TRX
    /// </summary>
    public class TronEnergyDTO
    {
        public long energyBase { get; set; }
        public long energyPenalty { get; set; }
        public long energyPrice { get; set; }
        public long energyUsed { get; set; }
        /// <summary>
        /// Held as text, while the energy figures are integers.
        /// </summary>
        public string estimatedTrx { get; set; }
        public int bandwidth { get; set; }
    }

    /// <summary>
    /// 待归集地址，balance为最小单位的整数文本
    /// </summary>
    public class TronAutoCollectBalanceVO
    {
        public string address { get; set; }
        public long addressIndex { get; set; }
        public string balance { get; set; }
    }

    public class TronAutoCollectBalanceQuery
    {
        public long merchantId { get; set; }
        public string publicKey { get; set; }
        public string addressType { get; set; }
        public string mainCoinType { get; set; }
        public string coinType { get; set; }
        public long amountStart { get; set; }
        public long amountEnd { get; set; }
    }

    /// <summary>
    /// 审批账户余额
    /// </summary>
    public class TronBalance
    {
        public string balance { get; set; }
    }

    /// <summary>
    /// 归集能量池：enough为能量是否充足
    /// </summary>
    public class TronEnergyPoolDTO
    {
        public bool enough { get; set; }
        /// <summary>
        /// Can arrive negative; read it through GetAvailable when a figure of at least zero is
        /// needed.
        /// </summary>
        public decimal available { get; set; }

        /// <summary>
        /// 可用能量，负数按0计
        /// </summary>
        public decimal GetAvailable()
        {
            // Example: -5 gives 0, and 12.5 stays 12.5.
            return available < 0 ? 0 : available;
        }
    }

    public class TrxResourceRsp
    {
        public string address { get; set; }
    }

    public class TronLoginDTO
    {
        public string merchantId { get; set; }
        public string userId { get; set; }
        public string deviceId { get; set; }
    }

    /// <summary>
    /// 商户归集权限，collectStatus为1可自动归集
    /// </summary>
    public class TronMerchantPriv
    {
        public int collectStatus { get; set; }
    }

    /// <summary>
    /// TRX转账（JSON交给CoinBase构造交易）
    /// </summary>
    public class TrxTransaction
    {
        public string from { get; set; }
        public string to { get; set; }
        public int ref_block_num { get; set; }
        public string ref_block_hash { get; set; }
        public string amount { get; set; }
        public int nonce { get; set; }
    }

    /// <summary>
    /// TRC20转账，contract_address为合约（币种编码）
    /// </summary>
    public class Trx20Transaction : TrxTransaction
    {
        /// <summary>
        /// The only field added to TrxTransaction, so a serialised Trx20Transaction holds all the
        /// TRX fields plus this one.
        /// </summary>
        public string contract_address { get; set; }
    }

    public class ApproveCoinInfo
    {
    }

    public class ApproveCoinInformation
    {
        public long merchantId { get; set; }
        public List<ApproveCoinInfo> approveCoinInfos { get; set; }
    }

    public class PackageInfoResponse
    {
        public int code { get; set; }
        /// <summary>
        /// Values are untyped; when read with Json.NET they arrive as JSON tokens or primitives and
        /// need converting before use.
        /// </summary>
        public Dictionary<string, object> data { get; set; }
    }

    public class RspGeneralFeild
    {
        public int code { get; set; }
        public string message { get; set; }
    }

    public class SendDeviceInfoReq
    {
        public long merchantId { get; set; }
        public long userId { get; set; }
        public string terminalType { get; set; }
        public string terminalId { get; set; }
    }

    /// <summary>
    /// 请求体包装：data为业务JSON，ToString给出发送的JSON
    /// </summary>
    public class LargeDataReq
    {
        /// <summary>
        /// The parameterless constructor lets a deserializer create an empty wrapper.
        /// </summary>
        public LargeDataReq() { }

        public LargeDataReq(object data) { this.data = data; }

        public object data { get; set; }

        public override string ToString()
        {
            // Serialises the wrapper itself, so the payload sits under one data key. Example: new
            // LargeDataReq(new { a = 1 }).ToString() gives {"data":{"a":1}}, and with no payload
            // it gives {"data":null}.
            return JsonConvert.SerializeObject(this);
        }
    }
}

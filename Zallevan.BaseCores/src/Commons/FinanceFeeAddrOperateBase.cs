/*
 * Describes one address in a fee operation: owner ids, the parent plan it belongs to, source and
 * target addresses, BigDecimal fee, balance and limit values, a gas limit, a transaction id and a
 * status.
 */
using Deveel.Math;

namespace Zallevan.BaseCores.Commons
{
    public class FinanceFeeAddrOperateBase
    {
        /// <summary>
        /// Computed on each read from mainPlanGuid and address, e.g. "p1@addrA", so it changes
        /// whenever either of them changes.
        /// </summary>
        public string guid { get { return mainPlanGuid + "@" + address; } }
        public long usrId { get; set; }
        public long merchantId { get; set; }
        /// <summary>
        /// 钱包公钥。 用于生成交易的钱包的公钥
        /// </summary>
        public string walletPubKey { get; set; }
        /// <summary>
        /// 上归集计划的标识
        /// </summary>
        public string mainPlanGuid { get; set; }
        public int id { get; set; }
        public string fromAddress { set; get; }
        public string address { get; set; }
        public int level { get; set; }

        public BigDecimal ethFee { get; set; }

        public BigDecimal tokenFee { get; set; }
        public BigDecimal endTokenFee { get; set; }

        public BigDecimal balance { get; set; }
        /// <summary>
        /// 能够提取的最高额度
        /// </summary>
        public BigDecimal bestCharge { get; set; }

        public BigDecimal baseValue { get; set; }
        public long gasLimit { set; get; }

        public string txid { set; get; }

        public int status { set; get; }
    }
}

/*
 * Models miner-fee data. RspServiceCharge is a code/message/data reply whose payload is a string,
 * and ServiceCharge holds a list of per-coin CoinCharge entries. CoinRealCharge keeps numeric
 * BigDecimal limits plus a CoinCharge reference. CoinCharge keeps only the recommended charge as
 * text and derives its minimum and maximum from it. Both coin classes name a coin by an
 * apiCoinType string of the form "main@token".
 */
using Deveel.Math;
using System;
using System.Collections.Generic;
using Zallevan.BaseCores.Globals;

namespace Zallevan.BaseCores.Commons
{
    /// <summary>
    /// 查询代付费响应
    /// </summary>
    public class RspServiceCharge
    {
        public string code { get; set; }

        public string message { get; set; }

        public string data { get; set; }
    }

    public class ServiceCharge
    {
        public ServiceCharge()
        {
            CoinChargeData = new List<CoinCharge>();
        }

        public List<CoinCharge> CoinChargeData { get; set; }
    }

    public class CoinRealCharge
    {
        public string apiCoinType
        {
            get { return MainCoinType + "@" + CoinType; }
            set
            {
                // The value must contain '@': without it vals has a single element and vals[1]
                // throws. Parts after a second '@' are dropped, so "a@b@c" gives MainCoinType "a"
                // and CoinType "b".
                string[] vals = value.Split('@');
                MainCoinType = vals[0];
                CoinType = vals[1];
            }
        }
        /// <summary>
        /// 主币类型
        /// </summary>
        public string MainCoinType { get; set; }

        /// <summary>
        /// 代币类型
        /// </summary>
        public string CoinType { get; set; }

        /// <summary>
        /// 推荐的矿工费
        /// </summary>
        public BigDecimal BestCharge
        {
            get { return _bestCharge; }
            set
            {
                // Only a value for which Methods.BigCompare(value, 0) is positive replaces the
                // stored one. Otherwise the setter does nothing and the previous value, initially
                // 0, stays; MinCharge and MaxCharge follow the same rule.
                if (Methods.BigCompare(value, 0) > 0)
                    _bestCharge = value;
            }
        }

        private BigDecimal _bestCharge = 0;

        /// <summary>
        /// 最小矿工费
        /// </summary>
        public BigDecimal MinCharge
        {
            get { return _minCharge; }
            set
            {
                if (Methods.BigCompare(value, 0) > 0)
                    _minCharge = value;
            }
        }

        private BigDecimal _minCharge = 0;

        /// <summary>
        /// 最大矿工费
        /// </summary>
        public BigDecimal MaxCharge
        {
            get { return _maxCharge; }
            set
            {
                if (Methods.BigCompare(value, 0) > 0)
                    _maxCharge = value;
            }
        }

        private BigDecimal _maxCharge = 0;


        public CoinCharge coinCharge { get; set; }

    }

    public class CoinCharge
    {
        public string apiCoinType
        {
            get { return MainCoinType + "@" + CoinType; }
            set
            {
                string[] vals = value.Split('@');
                MainCoinType = vals[0];
                CoinType = vals[1];
            }
        }
        /// <summary>
        /// 主币类型
        /// </summary>
        public string MainCoinType { get; set; }

        /// <summary>
        /// 代币类型 
        /// </summary>
        public string CoinType { get; set; }

        /// <summary>
        /// 推荐的矿工费 为空时保持原值
        /// </summary>
        public string BestCharge
        {
            get { return _bestCharge; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    _bestCharge = value;
            }
        }

        private string _bestCharge = "0";

        /// <summary>
        /// 最小矿工费
        /// </summary>
        public string MinCharge
        {
            // No separate minimum is stored; this returns the recommended charge itself.
            get { return BestCharge; }
        }

        /// <summary>
        /// 最大矿工费 推荐矿工费*10
        /// </summary>
        public string MaxCharge
        {
            // Parses BestCharge on every read, so a non-numeric string makes this getter throw.
            // For "0.0005" it gives "0.0050", in plain notation rather than with an exponent.
            get { return BigDecimal.Parse(BestCharge).Multiply(10).ToPlainString(); }
        }
    }

}

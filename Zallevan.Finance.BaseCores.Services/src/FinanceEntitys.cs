/*
 * Data shapes used by the collection service. Protobuf contracts cover plan pre-processing, plan
 * heartbeats and plan cancellation. Plain classes hold the JSON collection rules and the
 * monitoring counts. SingleFinancePreDeal lives in the MemportCold namespace and is imported so
 * that FinancePreDealReq can carry a list of them.
 */
using System.Collections.Generic;
using Deveel.Math;
using ProtoBuf;
using Zallevan.Finance.BaseCores.MemportCold;

namespace Zallevan.Finance.BaseCores.MemportCold
{
    /// <summary>
    /// 归集计划中的单个币种目标
    /// </summary>
    [ProtoContract]
    public class SingleFinancePreDeal
    {
        /// <summary>
        /// The ProtoMember numbers, not the property names, identify fields on the wire.
        /// Renumbering or reusing a number breaks exchange with peers built on the current numbers.
        /// </summary>
        [ProtoMember(1)] public string apiCoinType { get; set; }
        [ProtoMember(2)] public string toAddress { get; set; }
        [ProtoMember(3)] public int allGoalCount { get; set; }
        /// <summary>
        /// Goal amount and fee travel as text, so their precision is whatever the sender wrote.
        /// </summary>
        [ProtoMember(4)] public string allGoalAmount { get; set; }
        [ProtoMember(5)] public string allGoalFee { get; set; }
        [ProtoMember(6)] public int businessType { get; set; }
    }
}

namespace Zallevan.Finance.BaseCores.Services
{
    /// <summary>
    /// 归集规则（本地接口JSON）：status与autoStatus同为1时启用，金额区间为最小单位
    /// </summary>
    public class FinanceBaseEx
    {
        public string guid { get; set; }
        public string mainCoinType { get; set; }
        public string apiCoinType { get; set; }
        public string address { get; set; }
        /// <summary>
        /// The bounds are long values, so the range is limited to what a 64-bit signed integer can
        /// hold.
        /// </summary>
        public long amountStart { get; set; }
        public long amountEnd { get; set; }
        public int status { get; set; }
        public int autoStatus { get; set; }
    }

    /// <summary>
    /// 归集监控：计划下的笔数及金额
    /// </summary>
    public class FinanceMonitorBase
    {
        public FinanceMonitorBase() { }

        /// <summary>
        /// startTime is not set here and stays null until assigned.
        /// </summary>
        public FinanceMonitorBase(string planId, string guid, int count, BigDecimal amount)
        {
            this.planId = planId;
            this.guid = guid;
            this.count = count;
            this.amount = amount;
        }

        public string planId { get; set; }
        public string guid { get; set; }
        public int count { get; set; }
        /// <summary>
        /// BigDecimal keeps arbitrary precision, unlike the long bounds in FinanceBaseEx.
        /// </summary>
        public BigDecimal amount { get; set; }
        public string startTime { get; set; }
    }

    /// <summary>
    /// 归集计划预处理
    /// </summary>
    [ProtoContract]
    public class FinancePreDealReq
    {
        [ProtoMember(1)] public string mainPlanGuid { get; set; }
        [ProtoMember(2)] public long merchantId { get; set; }
        [ProtoMember(3)] public string walletPubKey { get; set; }
        /// <summary>
        /// In protobuf an empty list writes no entries, so a receiver cannot tell it from null.
        /// </summary>
        [ProtoMember(4)] public List<SingleFinancePreDeal> singleFinancePreDeals { get; set; }
    }

    /// <summary>
    /// 归集计划心跳
    /// </summary>
    [ProtoContract]
    public class FinanceHeartBeatReq
    {
        /// <summary>
        /// Identifies the plan that this heartbeat keeps alive.
        /// </summary>
        [ProtoMember(1)] public string planId { get; set; }
        [ProtoMember(2)] public int businessType { get; set; }
    }

    /// <summary>
    /// 取消归集计划
    /// </summary>
    [ProtoContract]
    public class DropFinanceReq
    {
        /// <summary>
        /// planId and apiCoinType name the plan and coin to cancel, and merchantId and userId name
        /// who cancels it.
        /// </summary>
        [ProtoMember(1)] public string planId { get; set; }
        [ProtoMember(2)] public string apiCoinType { get; set; }
        [ProtoMember(3)] public long merchantId { get; set; }
        [ProtoMember(4)] public long userId { get; set; }
    }
}

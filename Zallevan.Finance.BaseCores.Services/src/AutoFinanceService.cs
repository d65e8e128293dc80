/*
 * Collects token balances into configured target addresses on a timer. InitFinanceData adds,
 * replaces or removes rules in a per-coin cache. Each service-timer tick runs a series of
 * readiness checks and may then start a pass. A pass creates a plan and monitor entry for each
 * rule the first time it is needed, then queries the balances in the rule's range. It then budgets
 * energy for those balances and signs and submits one transfer per balance. A separate balance
 * timer refreshes the balance and energy state at most once a minute. Rule, monitor, setting and
 * log changes all go out through AfterItemValueChanged. Start must be called for either timer to
 * tick, and no pass runs until a password is set.
 */
using Deveel.Math;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Commons;
using Zallevan.Finance.BaseCores.MemportCold;

using System.Timers;
using Newtonsoft.Json;
using Zallevan.BaseCores.Entitys.Response;

using Zallevan.BaseCores.Entitys.Request;

namespace Zallevan.Finance.BaseCores.Services
{
    public class AutoFinanceService
    {
        /// <summary>
        /// Subscribers get the changed object and a PublicItemType that says what changed, such as
        /// a rule, a monitor, the account balance or the joined log text.
        /// </summary>
        public delegate EventHandler AfterItemChanged(object newItem, PublicItemType itemType);
        public AfterItemChanged AfterItemValueChanged;

        /// <summary>
        /// The service timer skips every pass while this is null or empty, and DoFinance passes it
        /// to the signer.
        /// </summary>
        public string password = "";

        /// <summary>
        /// Coin data keyed by ApiCoinType, filled by InitFinanceData from the current wallet;
        /// DoFinance sends nothing for a coin type that was never cached here.
        /// </summary>
        private ConcurrentDictionary<string, CoinData> operateCoinDatas = new ConcurrentDictionary<string, CoinData>();
        /// <summary>
        /// Enabled rules, keyed first by apiCoinType and then by rule guid; a pass walks both
        /// levels in this order.
        /// </summary>
        private ConcurrentDictionary<string, ConcurrentDictionary<string, FinanceBaseEx>> cashFinanceBaseDatas = new ConcurrentDictionary<string, ConcurrentDictionary<string, FinanceBaseEx>>();

        /// <summary>
        /// Monitors keyed by rule guid; AddMonitor locks this dictionary while it reads and updates
        /// it.
        /// </summary>
        public Dictionary<string, FinanceMonitorBase> financeMonitorBases = new Dictionary<string, FinanceMonitorBase>();

        /// <summary>
        /// Checked at the start of each pass and again before each rule, so setting it stops a
        /// running pass at the next rule.
        /// </summary>
        public bool suspend = false;
        public bool NeedFreshLogsToUI = false;


        /// <summary>
        /// Flattens the per-coin cache into one list of every enabled rule; the order follows the
        /// dictionary enumeration.
        /// </summary>
        public List<FinanceBaseEx> GetFinanceBaseIces()
        {
            List<FinanceBaseEx> list = new List<FinanceBaseEx>();

            foreach (var item in cashFinanceBaseDatas)
            {
                foreach (var d in item.Value)
                {
                    list.Add(d.Value);
                }
            }

            return list;
        }

        public void SetPassword(string password)
        {
            this.password = password;
        }

        private int financeInterval = 10;
        /// <summary>
        /// Measured in minutes by serviceTimer_Elapsed; with the default 10, a pass can start at
        /// most once every ten minutes.
        /// </summary>
        public int FinanceInterval
        {
            get
            {
                return financeInterval;
            }
            set
            {
                financeInterval = value;
                // Changing the interval is reported as a rule change, so listeners refresh the
                // same way they do for rule edits.
                AfterItemValueChanged(true, PublicItemType.AutoFinanceItemChanged);
            }
        }

        /// <summary>
        /// Adds or replaces a rule while it is enabled, and removes it with its plan otherwise. The
        /// finally block raises AutoFinanceItemChanged on every exit, including the early returns.
        /// </summary>
        public void InitFinanceData(FinanceBaseEx cashFinanceBase)
        {
            try
            {
                // An empty coin type skips the coin-data cache but still goes through the enable
                // or disable branch below.
                if (cashFinanceBase.apiCoinType != "")
                {
                    if (!operateCoinDatas.ContainsKey(cashFinanceBase.apiCoinType))
                    {
                        CoinData coinData = DynamicItems.CurrentWallet.CoinDatas.Find(p => p.ApiCoinType == cashFinanceBase.apiCoinType);
                        // A coin type missing from the current wallet ends the call here, so that
                        // rule is never cached or removed by this call.
                        if (coinData == null)
                            return;
                        operateCoinDatas.TryAdd(coinData.ApiCoinType, coinData);
                    }
                }
                ////如果币种为这自动充提币种，并且状态为可用，开始
                if (cashFinanceBase.status == 1 && cashFinanceBase.autoStatus == 1)//如果被打开，则添加
                {
                    ////添加缓存
                    if (!cashFinanceBaseDatas.ContainsKey(cashFinanceBase.apiCoinType))
                        cashFinanceBaseDatas.TryAdd(cashFinanceBase.apiCoinType, new ConcurrentDictionary<string, FinanceBaseEx>());

                    // First sighting of this guid adds it. A repeat call replaces the stored
                    // object in place, so later passes see the new amount range and address.
                    if (!cashFinanceBaseDatas[cashFinanceBase.apiCoinType].ContainsKey(cashFinanceBase.guid))
                    {
                        cashFinanceBaseDatas[cashFinanceBase.apiCoinType].TryAdd(cashFinanceBase.guid, cashFinanceBase);
                        ////重启后不需要输入密码就开始
                        if (String.IsNullOrEmpty(AutoFinanceGlobals.AutoFinanceService.password))
                        {
                            AfterItemValueChanged(true, PublicItemType.AutoFinanceItemChanged);
                            AfterItemValueChanged(true, PublicItemType.FreshAccountBalance);
                        }
                    }
                    else
                    {
                        cashFinanceBaseDatas[cashFinanceBase.apiCoinType][cashFinanceBase.guid] = cashFinanceBase;
                    }
                }
                else//关闭或删除之后，还需要取消监控
                {
                    // A rule that was never cached has nothing to remove. Its coin's inner
                    // dictionary stays in place even after its last rule is removed.
                    if (!cashFinanceBaseDatas.ContainsKey(cashFinanceBase.apiCoinType))
                    {
                        return;
                    }

                    if (!cashFinanceBaseDatas[cashFinanceBase.apiCoinType].ContainsKey(cashFinanceBase.guid))
                    {
                        return;
                    }
                    cashFinanceBaseDatas[cashFinanceBase.apiCoinType].TryRemove(cashFinanceBase.guid, out _);
                    // Dropping the plan makes the next enable of this guid build a new plan
                    // through CreateFinancePlan.
                    if (cashFinanceBasePlans.ContainsKey(cashFinanceBase.guid))
                        cashFinanceBasePlans.TryRemove(cashFinanceBase.guid, out _);
                }
            }
            finally
            {
                AfterItemValueChanged(true, PublicItemType.AutoFinanceItemChanged);
            }
        }

        /// <summary>
        /// 创建充币计划
        /// </summary>
        /// <param name="cashFinanceBase"></param>
        /// <returns></returns>
        private bool CreateFinancePlan(FinanceBaseEx cashFinanceBase)
        {
            // An existing plan counts as success, so each rule guid gets at most one plan in this
            // dictionary.
            if (cashFinanceBasePlans.ContainsKey(cashFinanceBase.guid))
                return true;

            Random random = new Random();
            int rd = random.Next();

            CoinData coinData = DynamicItems.CurrentWallet.CoinDatas.Find(p => p.ApiCoinType == cashFinanceBase.apiCoinType);
            if (coinData == null)
                return false;

            //生成充币计划以及相应的钱包地址
            string tempPlanGuid = "AU-" + DynamicItems.CurrentUser.merchantId.ToString() + "-" + DynamicItems.CurrentUser.userId.ToString() + "-" + coinData.EnName + "-" + DateTime.Now.ToString("yyyyMMddHHmmss") + rd.ToString();
            FinancePreDealReq financePreDeal = new FinancePreDealReq()
            {
                mainPlanGuid = tempPlanGuid,
                merchantId = DynamicItems.CurrentUser.merchantId,
                walletPubKey = DynamicItems.CurrentWallet.WalletMasterPubKey,
                singleFinancePreDeals = new List<SingleFinancePreDeal>()
            };
            financePreDeal.singleFinancePreDeals.Add(new SingleFinancePreDeal()
            {
                apiCoinType = coinData.ApiCoinType,
                toAddress = cashFinanceBase.address,
                allGoalCount = 10000000,
                allGoalAmount = "1000000000000000000",
                allGoalFee = "0",
                businessType = 7
            });
            // If the manager service rejects the plan, nothing is stored, the rule is skipped this
            // pass and the next pass tries again.
            if (!AutoFinanceGlobals.AutoFinanceManagerService.PrepareDealFinanceInfo(financePreDeal))
            {
                return false;
            }
            try
            {
                // TryAdd leaves an existing plan for the guid in place.
                cashFinanceBasePlans.TryAdd(cashFinanceBase.guid, financePreDeal);
            }
            catch { }

            //开始监控
            try
            {
                // Each new plan starts its monitor with a count of 0 and a zero amount, keyed by
                // the rule guid.
                FinanceMonitorBase financeMonitorBase = new FinanceMonitorBase(financePreDeal.mainPlanGuid, cashFinanceBase.guid, 0, BigDecimal.Zero);

                AddMonitor(financeMonitorBase);
            }
            catch
            {

            }

            // Reports success only if the plan is really stored, whether or not the monitor step
            // threw.
            return cashFinanceBasePlans.ContainsKey(cashFinanceBase.guid);
        }

        /// <summary>
        /// The first call for a guid stores a copy stamped with the current start time. Later calls
        /// add their amount and count to the stored entry. For example, a stored count of 2 plus an
        /// incoming count of 3 becomes 5.
        /// </summary>
        internal void AddMonitor(FinanceMonitorBase financeMonitorBase)
        {
            lock (financeMonitorBases)
            {
                if (!financeMonitorBases.ContainsKey(financeMonitorBase.guid))
                {
                    FinanceMonitorBase newFinanceMonitorBase = new FinanceMonitorBase(financeMonitorBase.planId, financeMonitorBase.guid, financeMonitorBase.count, financeMonitorBase.amount);
                    newFinanceMonitorBase.startTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    financeMonitorBases.Add(financeMonitorBase.guid, newFinanceMonitorBase);
                }
                else
                {
                    financeMonitorBases[financeMonitorBase.guid].amount = financeMonitorBases[financeMonitorBase.guid].amount.Add(financeMonitorBase.amount);
                    financeMonitorBases[financeMonitorBase.guid].count += financeMonitorBase.count;
                }
            }

            // The event carries the object passed in, not the stored copy holding the running
            // totals.
            AfterItemValueChanged?.Invoke(financeMonitorBase, PublicItemType.FinanceMonitorItemChanged);
        }


        DateTime lastQueryTime = DateTime.MinValue;
        /// <summary>
        /// Fires every 5 s, but the elapsed check lets the two queries run only when more than a
        /// minute has passed. The first tick always runs, because lastQueryTime starts at
        /// DateTime.MinValue.
        /// </summary>
        private void balanceTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            DateTime now = DateTime.Now;
            if (now.Subtract(lastQueryTime).TotalMinutes > 1)
            {
                lastQueryTime = now;
                AutoFinanceGlobals.AutoFinanceHttpService.GetTronBalance();
                AutoFinanceGlobals.AutoFinanceHttpService.QueryTronEnergyEnough();
            }
        }

        bool financing = false;
        DateTime lastTime = DateTime.MinValue;
        /// <summary>
        /// Gate order matters. Login, suspend, interval, the running flag and the password return
        /// without moving lastTime. The later readiness checks come after lastTime is set, so each
        /// of their log lines appears once per interval instead of on every 5 s tick.
        /// </summary>
        private void serviceTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!AutoFinanceGlobals.AutoFinanceManagerService.IsLogin)
                return;

            if (suspend)
                return;

            DateTime now = DateTime.Now;
            // Example with interval 10: a pass at 12:00:05 makes every tick before 12:10:05 return
            // here.
            if (now.Subtract(lastTime).TotalMinutes < FinanceInterval)
            {
                return;
            }

            // Keeps a tick from starting a second pass while the previous pass is still running on
            // another timer thread.
            if (financing)
                return;

            if (string.IsNullOrEmpty(password))
                return;

            lastTime = now;
            if (!AutoFinanceGlobals.AutoFinanceHttpService.trxCanAutoFinanceInited)
            {
                AddLog("MerchantOperateRightUnInit");
                return;
            }

            if (!DynamicItems.CanAutoFinance)
            {
                AddLog("MerchantHaveNullRightToOperate");
                return;
            }
            if (DynamicItems.TronBalance == null)
            {
                AddLog("ApproveAccountBalanceLoading");
                return;
            }
            if (Convert.ToDecimal(DynamicItems.TronBalance.balance) <= decimal.Zero)
            {
                AddLog("ApproveAccountBalanceShortage");
                return;
            }
            if (DynamicItems.ApproveFinancePledgeShortage == -1)
            {
                AddLog("ApprovePledgeLoading");
                return;
            }
            // A value of 1 ends the tick without writing a log line, unlike the loading state -1
            // above.
            if (DynamicItems.ApproveFinancePledgeShortage == 1)
            {
                return;
            }
            if (DynamicItems.UseRealHardWare)
            {
                AddLog("HardwareWalletCanNotUseYsModel");
                return;
            }

            // Every return inside the try goes through the finally, which clears this flag so the
            // next interval can run.
            financing = true;
            try
            {

                if (DynamicItems.ApproveFinancePledge == null)
                {
                    AddLog(Methods.GetLanguage("TotalEnergyPredictFailed"));
                    return;
                }


                // The available energy is read once per pass and shared by every rule in it; each
                // rule's budget is taken off it before that rule's transfers are sent.
                decimal canUseEnergyCount = DynamicItems.ApproveFinancePledge.GetAvailable();

                foreach (string coinType in cashFinanceBaseDatas.Keys)
                {
                    // Keys is enumerated while other calls may remove entries. A rule removed in
                    // between makes the indexer throw, and the catch turns that into a skip.
                    ConcurrentDictionary<string, FinanceBaseEx> coinRules = null;
                    try
                    {
                        coinRules = cashFinanceBaseDatas[coinType];
                    }
                    catch (Exception)
                    {
                    }
                    if (coinRules == null)
                        continue;

                    foreach (string financeBaseIceGuid in coinRules.Keys)
                    {
                        FinanceBaseEx financeBase = null;
                        try
                        {
                            financeBase = coinRules[financeBaseIceGuid];
                        }
                        catch (Exception)
                        {
                        }

                        if (financeBase == null)
                            continue;

                        // Only leaves the inner loop; each later coin type reaches this check on
                        // its first rule and leaves at once.
                        if (suspend)
                            break;

                        // The stored object can be replaced by InitFinanceData during a pass, so
                        // its status is checked again here.
                        if (financeBase.status != 1 || financeBase.autoStatus != 1)
                            continue;

                        //访问内存中的充币服务
                        if (!cashFinanceBasePlans.ContainsKey(financeBase.guid))
                        {
                            if (!CreateFinancePlan(financeBase))
                            {
                                continue;
                            }
                        }

                        FinancePreDealReq cashPlan = null;
                        try
                        {
                            cashPlan = cashFinanceBasePlans[financeBase.guid];
                        }
                        catch { }
                        if (cashPlan == null)
                        {
                            // A plan missing at this point ends the whole pass, not only this
                            // rule.
                            return;
                        }
                        //心跳检查
                        AutoFinanceGlobals.AutoFinanceManagerService.FinanceHeatBeat(new FinanceHeartBeatReq() { planId = cashPlan.mainPlanGuid, businessType = 7 });

                        //充币采集****************************************************************
                        //开始获取充币并发送给后台服务
                        List<TronAutoCollectBalanceVO> needFinanceBalanceVOs = AutoFinanceGlobals.AutoFinanceHttpService.QueryFinanceAmountInfo(
                            financeBase.apiCoinType, financeBase.amountStart, financeBase.amountEnd);

                        // An empty result only logs a line; no energy is taken and nothing is sent
                        // for this rule.
                        if (needFinanceBalanceVOs == null || needFinanceBalanceVOs.Count == 0)
                        {
                            AddLog(Methods.GetLanguage("NullDataCanFinance"));
                        }

                        if (needFinanceBalanceVOs != null && needFinanceBalanceVOs.Count > 0)
                        {
                            // Each balance is budgeted 30000 energy before sending. Example:
                            // 100000 available and 3 balances leaves 10000. A next rule with one
                            // balance needs 30000, so it logs the shortage and ends the pass;
                            // remaining rules wait for the next interval.
                            int needEnergyCount = needFinanceBalanceVOs.Count * 30000;
                            if (canUseEnergyCount < needEnergyCount)
                            {
                                AddLog("ApprovePledgeShortage");
                                return;
                            }
                            canUseEnergyCount -= needEnergyCount;

                            foreach (TronAutoCollectBalanceVO tronAutoCollectBalanceVO in needFinanceBalanceVOs)
                            {
                                DoFinance(cashPlan, tronAutoCollectBalanceVO, financeBase, null);
                            }
                        }
                    }
                }
                return;
            }
            catch (Exception exception)
            {
                // Any exception ends the pass with the message logged; already submitted transfers
                // are not undone.
                AddLog(Methods.GetLanguage("Exception") + "\r\n" + exception.Message);
                return;
            }
            finally
            {
                financing = false;
            }
        }


        /// <summary>
        /// Log entries oldest first, shared with transKeyLogs and guarded by a lock on this list.
        /// </summary>
        public List<string> transLogs = new List<string>();
        public Dictionary<string, string> transKeyLogs = new Dictionary<string, string>();
        /// <summary>
        /// Writes a translated, time-stamped line and can also drop an earlier keyed line. A
        /// removeKey deletes that key's first matching text from the list. An addKey records only
        /// the first line for that key. The whole list is then sent newest first.
        /// </summary>
        public void AddLog(string log, string addKey = "", string removeKey = "")
        {
            lock (transLogs)
            {
                if (removeKey != "")
                {
                    try
                    {
                        if (transKeyLogs.ContainsKey(removeKey))
                        {
                            transLogs.Remove(transKeyLogs[removeKey]);
                        }
                    }
                    catch { }
                    try
                    {
                        if (transKeyLogs.ContainsKey(removeKey))
                        {
                            transKeyLogs.Remove(removeKey);
                        }
                    }
                    catch { }
                }
                log = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n" + Methods.GetLanguage(log);


                // Trimming happens before the add, so the list holds at most 201 entries.
                if (transLogs.Count > 200)
                {
                    transLogs.RemoveAt(0);
                }
                transLogs.Add(log);
                if (addKey != "")
                {
                    try
                    {
                        if (!transKeyLogs.ContainsKey(addKey))
                        {
                            transKeyLogs.Add(addKey, log);
                        }
                    }
                    catch { }
                }

                string logs = "";
                // Each later entry is put in front of the text built so far, so the newest line
                // comes out on top with a blank line between entries.
                transLogs.ForEach(p =>
                {
                    if (logs == "")
                    {
                        logs = p;
                        return;
                    }
                    logs = p + "\r\n\r\n" + logs;

                });

                AfterItemValueChanged?.Invoke(logs, PublicItemType.FlushFileLogToUI);
            }
        }

        /// <summary>
        /// Builds, signs and submits one transfer from a balance address to the rule's target
        /// address. Any missing input returns before anything is signed.
        /// </summary>
        private void DoFinance(FinancePreDealReq plan, TronAutoCollectBalanceVO tronAutoCollectBalanceVO, FinanceBaseEx financeBase, Zallevan.BaseCores.Commons.TronEnergyDTO tronEnergy)
        {
            RspRefBlock refBlock = null;

            if (!operateCoinDatas.ContainsKey(financeBase.apiCoinType))
                return;
            CoinData operateCoinData = operateCoinDatas[financeBase.apiCoinType];

            // The reference block key joins mainCoinType with itself around "@", not apiCoinType.
            if (DynamicItems.RspRefBlockDictionary.ContainsKey(financeBase.mainCoinType + "@" + financeBase.mainCoinType))
            {
                try
                {
                    refBlock = DynamicItems.RspRefBlockDictionary[(financeBase.mainCoinType + "@" + financeBase.mainCoinType)];
                }
                catch { }
            }
            // A missing reference block requests one for the coin and skips this transfer; a later
            // pass retries it after the block arrives.
            if (refBlock == null)
            {
                AutoFinanceGlobals.AutoFinanceManagerService.GetRefBlock(financeBase.apiCoinType);
                AddLog(Methods.GetLanguage("RefDataMissing1"));
                return;//后台服务中可能刚建立连接，没有数据返回
            }

            // The raw balance string is divided by Methods.GetPower(10, Decimals) and rounded down
            // to Decimals places, so the amount is never more than the balance.
            BigDecimal amount = BigDecimal.Parse(tronAutoCollectBalanceVO.balance).Divide(Methods.GetPower(10, operateCoinData.Decimals)).SetScale(operateCoinData.Decimals, RoundingMode.Down);

            ////开始交易
            SendBuilder sendBuilder = new SendBuilder()
            {
                amount = amount.ToPlainString()
            };
            // The only call in this class passes null, so these transfers go out with fee "0" and
            // zero energy in the send record.
            if (tronEnergy != null)
            {
                sendBuilder.fee = tronEnergy.estimatedTrx;
                sendBuilder.net = 0;
                sendBuilder.energy = tronEnergy.energyUsed;
            }
            else
            {
                sendBuilder.fee = "0";
                sendBuilder.net = 0;
                sendBuilder.energy = 0;
            }

            ExchangeAssress exchangeAssress = new ExchangeAssress(operateCoinData.ApiCoinType);
            exchangeAssress.addresses.Add(tronAutoCollectBalanceVO.address);

            Trx20Transaction trc20Transaction = new Trx20Transaction();
            trc20Transaction.from = tronAutoCollectBalanceVO.address;
            trc20Transaction.to = financeBase.address;
            trc20Transaction.ref_block_num = refBlock.blockHeight;
            trc20Transaction.ref_block_hash = refBlock.blockId;
            trc20Transaction.contract_address = operateCoinData.CoinType;
            // Reverses the division above by multiplying by the same factor and cutting the result
            // to a whole number. The transaction therefore carries the integer amount that matches
            // the displayed amount.
            string txAmount = amount.SetScale(operateCoinData.Decimals, RoundingMode.Down).Multiply(Methods.GetPower(10, operateCoinData.Decimals)).SetScale(0, RoundingMode.Down).ToPlainString();
            trc20Transaction.amount = txAmount;


            string txContent = JsonConvert.SerializeObject(trc20Transaction);
            string txRaw = CoinBase.NewTransactionByJson(txContent, operateCoinData.ApiCoinType);

            List<long> indexes = new List<long>();
            // The signer gets the balance address's index, so the key at that index signs the
            // transaction.
            indexes.Add(tronAutoCollectBalanceVO.addressIndex);
            string signTxRaw = DynamicItems.HardWareWalletService.SignatureTransaction(txRaw, AutoFinanceGlobals.AutoFinanceService.password, indexes, operateCoinData.ApiCoinType, "", 2,
                                                        Methods.GetLanguage("HereAreSomeTransNeedConfirm", amount, operateCoinData.CoinName, Methods.GetLanguage("Finance")));
            string remark = Methods.GetLanguage("AutoFinanceFromToAmount", trc20Transaction.from, trc20Transaction.to, amount.ToPlainString() + " " + operateCoinData.CoinName);

            // A false result only writes a failure log line; there is no retry here, so the same
            // balance can be picked up again on a later pass.
            if (!AutoFinanceGlobals.AutoFinanceManagerService.TransactionOpetate(financeBase.guid, exchangeAssress, signTxRaw, operateCoinData,
                trc20Transaction.from, sendBuilder, new List<string>() { trc20Transaction.to },
                1, plan.mainPlanGuid, true, remark))
            {
                AddLog(Methods.GetLanguage("AutoFinanceSendServiceFailed", trc20Transaction.from, trc20Transaction.to, amount.ToPlainString() + " " + operateCoinData.CoinName));
            }
        }



        /// <summary>
        /// Created on first access with a 5 s interval. The 5 s only sets how often the gates run;
        /// FinanceInterval decides when a pass starts.
        /// </summary>
        public Timer ServiceTimer
        {
            get
            {
                if (serviceTimer == null)
                {
                    serviceTimer = new Timer();
                    serviceTimer.Interval = 5000;
                    serviceTimer.Elapsed += new ElapsedEventHandler(serviceTimer_Elapsed);
                }
                return serviceTimer;
            }
        }


        public Timer BalanceTimer
        {
            get
            {
                if (balanceTimer == null)
                {
                    balanceTimer = new Timer();
                    balanceTimer.Interval = 5000;
                    balanceTimer.Elapsed += new ElapsedEventHandler(balanceTimer_Elapsed);
                }
                return balanceTimer;
            }
        }


        /// <summary>
        /// Both timers start ticking only after this call; building the service does not start
        /// them.
        /// </summary>
        public void Start()
        {
            ServiceTimer.Start();
            BalanceTimer.Start();
        }


        Timer serviceTimer;
        Timer balanceTimer;

        /// <summary>
        /// Plans keyed by rule guid. They are made by CreateFinancePlan, read during each pass and
        /// removed when a rule is turned off.
        /// </summary>
        private ConcurrentDictionary<string, FinancePreDealReq> cashFinanceBasePlans = new ConcurrentDictionary<string, FinancePreDealReq>();
    }
}

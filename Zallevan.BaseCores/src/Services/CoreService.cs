/*
 * Keeps shared fee and market data current by polling an HTTP core service from background
 * threads, and fetches single transactions on demand. A timer started in the constructor takes
 * turns between two jobs. One refreshes the fee for every used main coin. The other refreshes the
 * real-time market quote. Each refresh runs on its own background thread, so the timer callback
 * returns at once. Fee results go into DynamicItems.ServiceCharge under a lock, market results
 * replace DynamicItems.RealTimeMarket, and each parsed transaction is passed to
 * onRspExchangeDataHandler with the caller's guid. Worker threads are tracked per coin, per guid
 * or singly, so a newer request can abort the older one.
 */
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Https;
using Zallevan.BaseCores.Globals;

using Newtonsoft.Json;
using System;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Timers;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace Zallevan.BaseCores.Services
{
    public class CoreService
    {
        /// <summary>
        /// 前置一次交易处理+事件
        /// </summary>
        /// <param name="rspExchangeData"></param>
        /// <returns></returns>
        public delegate EventHandler OnRspExchangeDataHandler(NormalTransaction rspExchangeData, string guid);
        /// <summary>
        /// Backing field for ServiceTimer, created on the first read of that property.
        /// </summary>
        System.Timers.Timer serviceTimer;
        /// <summary>
        /// Receives each transaction parsed by GetExchangeData; it is invoked on that lookup's
        /// background thread, so a subscriber that touches WinForms controls has to marshal to the
        /// UI thread itself.
        /// </summary>
        public OnRspExchangeDataHandler onRspExchangeDataHandler;
        Thread GetRealTimeMarketThread;//实时行情线程
        /// <summary>
        /// Counts timer ticks; its remainder modulo 3 picks the job for the tick.
        /// </summary>
        int tickCount = 0;
        /// <summary>
        /// Keyed by api coin type; holds the latest fee thread per coin so GetServiceCharge can
        /// abort the previous one before starting another.
        /// </summary>
        Dictionary<string, Thread> GetServiceChargeThread = new Dictionary<string, Thread>();//开辟线程获取币种矿工费线程
        /// <summary>
        /// Keyed by the caller's guid; KillAllExDataThread aborts and empties it.
        /// </summary>
        Dictionary<string, Thread> ExDataThreadList = new Dictionary<string, Thread>();//开辟线程获取交易数据线程

        public CoreService()
        {
            // The first read of ServiceTimer builds and wires the timer, so polling begins as soon
            // as the service is created, with the first tick one interval later.
            ServiceTimer.Start();
        }
        /// <summary>
        /// 服务计时器 半分钟执行一次 
        /// </summary>
        System.Timers.Timer ServiceTimer
        {
            get
            {
                if (serviceTimer == null)
                {
                    serviceTimer = new System.Timers.Timer();
                    // System.Timers.Timer starts with a 100 ms Interval, so adding 30000 gives
                    // 30100 ms between ticks.
                    serviceTimer.Interval += 30000;//间隔时间，单位：毫秒
                    // AutoReset keeps its default of true, so Elapsed fires repeatedly until the
                    // timer is stopped.
                    serviceTimer.Elapsed += new System.Timers.ElapsedEventHandler(serviceTimer_Elapsed);
                }
                return serviceTimer;
            }
        }
        /// <summary>
        /// 定时器事件
        /// 线程方式执行矿工费和实时行情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void serviceTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            /*矿工费和实时行情这两个服务不清楚Elapsed事件是否会重叠 ，因此暂时使用线程方式执行，不影响其他UI操作*/
            tickCount++;
            // Ticks cycle in threes: tick 1 refreshes fees, tick 2 the market, and tick 3
            // (remainder 0) does nothing, so each job runs on every third tick, roughly every 90
            // seconds.
            if (tickCount % 3 == 1)
                DelegateGetServiceCharge();
            else if (tickCount % 3 == 2)
                DelegateGetRealTimeMarket();
        }

        #region 矿工费
        /// <summary>
        /// 委托获取矿工费
        /// </summary>
        public void DelegateGetServiceCharge()
        {
            // Keeps used coins that are their own main coin (MainCoinType equals CoinType as
            // text), which leaves out tokens, and skips api type "0@31".
            List<CoinData> coinList = DynamicItems.AllSupportCoinData.FindAll(p => p.Used && p.MainCoinType == p.CoinType.ToString() && p.ApiCoinType != "0@31");
            if (coinList.Count > 0)
            {
                coinList.ForEach(p =>
                {
                    // Coins with main type "5" query the dash endpoint instead of their own name,
                    // matching the routing in GetExchangeData.
                    if (p.MainCoinType == "5")
                        GetServiceCharge(p.ApiCoinType, "dash");
                    else
                        GetServiceCharge(p.ApiCoinType, p.EnName);
                });
            }
        }
        /// <summary>
        /// 获取矿工费
        /// </summary>
        /// <param name="apiCoinType"></param>
        /// <param name="coinName"></param>
        public void GetServiceCharge(string apiCoinType, string coinName)
        {
            // For these listed api coin types no request is made: a fee of "0" is stored at once,
            // replacing any earlier entry for the type.
            if (apiCoinType == "506@506" || apiCoinType == "194@194" || apiCoinType == "520@520" || apiCoinType == "2500@2500" || apiCoinType == "2501@2501" || apiCoinType == "2502@2502")
            {//xrp,xmr不需要获取矿工费
                CoinCharge coinCharge = new CoinCharge();
                coinCharge.apiCoinType = apiCoinType;
                coinCharge.BestCharge = "0";
                lock (DynamicItems.ServiceCharge)
                {
                    // Removing before adding keeps a single CoinCharge per api coin type.
                    DynamicItems.ServiceCharge.CoinChargeData.RemoveAll(p => p.apiCoinType == apiCoinType);
                    DynamicItems.ServiceCharge.CoinChargeData.Add(coinCharge);
                    DynamicItems.ServiceCharge = DynamicItems.ServiceCharge;
                }
                return;
            }
            // An earlier fee thread still tracked for this coin is aborted and dropped, so a slow
            // response from a previous round does not run beside the new one; errors from Abort or
            // Remove are swallowed.
            if (GetServiceChargeThread.ContainsKey(apiCoinType))
            {

                try
                {
                    GetServiceChargeThread[apiCoinType].Abort();
                    GetServiceChargeThread.Remove(apiCoinType);
                }
                catch
                {
                    try
                    {
                        GetServiceChargeThread.Remove(apiCoinType);
                    }
                    catch
                    {
                    }
                }
            }
            // The captured apiCoinType and coinName fix which coin this thread fetches and
            // updates.
            Thread thread = new Thread(() =>
            {
                if (apiCoinType == "0@31")
                    return;
                // Example: coinName "BTC" gives host + "btc/raw/get/service-charge".
                string url = StaticItems.CoreServiceHostUrl + coinName.ToLower() + "/raw/get/service-charge";
                Dictionary<string, string> header = new Dictionary<string, string>();//请求头参数 
                Dictionary<string, string> body = new Dictionary<string, string>();//请求体参数

                try
                {
                    HttpResponseParameter hrp = HttpProvider.HttpExcute(new HttpRequestParameter
                    {
                        Url = url,//请求地址
                        IsPost = true,
                        Encoding = Encoding.UTF8,
                        Parameters = body
                    }, header);
                    string result = hrp.Body;
                    RspServiceCharge rsp = JsonConvert.DeserializeObject<RspServiceCharge>(result);
                    // An empty data field leaves the coin's stored fee unchanged; a body that
                    // fails to parse, or parses to null, ends in the catch and is only logged.
                    if (!string.IsNullOrEmpty(rsp.data))
                    {
                        CoinCharge coinCharge = new CoinCharge();
                        coinCharge.apiCoinType = apiCoinType;
                        coinCharge.BestCharge = rsp.data.Trim();
                        // Each coin's fee thread writes here; one at a time, so no entry is lost.
                        lock (DynamicItems.ServiceCharge)
                        {
                            DynamicItems.ServiceCharge.CoinChargeData.RemoveAll(p => p.apiCoinType == apiCoinType);
                            DynamicItems.ServiceCharge.CoinChargeData.Add(coinCharge);
                            DynamicItems.ServiceCharge = DynamicItems.ServiceCharge;
                        }
                    }
                }
                catch (Exception ex)
                {
                    DynamicItems.Logger.ErrorFormat("获取币种矿工费比异常，币种：{0}，应用：{1}，异常消息：{2}", apiCoinType, ex.Source, ex.Message);
                }
            });
            // Background threads do not keep the process alive when the application exits.
            thread.IsBackground = true;
            GetServiceChargeThread.Add(apiCoinType, thread);
            thread.Start();
        }
        #endregion
        #region 交易数据
        //移除未支付前所有线程
        public void KillAllExDataThread()
        {
            // Aborts every tracked lookup, ignoring any error from Abort.
            foreach (KeyValuePair<string, Thread> p in ExDataThreadList)
            {
                try
                {
                    ExDataThreadList[p.Key].Abort();
                }
                catch { }
            }
            // A new dictionary replaces the old one instead of removing entries inside the
            // foreach, which would invalidate the enumerator.
            ExDataThreadList = new Dictionary<string, Thread>();
        }

        /// <param name="coinName">币种英文名称</param>
        /// <param name="coinType">币种类型</param>
        /// <param name="txid"></param>
        public void DelegateGetExchangeData(string coinName, string mainCoinType, string coinType, int coinGroup, string txid, string guid)
        {
            // Each lookup gets its own thread, kept under its guid so that KillAllExDataThread
            // can abort it.
            Thread thread = new Thread(() =>
            {
                GetExchangeData(coinName, mainCoinType, coinType, coinGroup, txid, guid);
            });
            thread.IsBackground = true;
            // The indexer overwrites an entry with the same guid instead of throwing, so reusing a
            // guid replaces the tracked thread without aborting the old one.
            ExDataThreadList[guid] = thread;
            thread.Start();
        }
        /// <summary>
        /// 获取交易数据
        /// </summary>
        /// <param name="coinName">币种英文名称</param>
        /// <param name="coinType">币种类型</param>
        /// <param name="txid"></param>
        public void GetExchangeData(string coinName, string mainCoinType, string coinType, int coinGroup, string txid, string guid)
        {
            NormalTransaction tran;
            // The default route uses the coin's own name: coinName "LTC" and txid "t1" give host +
            // "ltc/transaction/t1". The checks below override it in order, so main type "5" wins
            // over both group tests.
            string url = StaticItems.CoreServiceHostUrl + coinName.ToLower() + "/transaction/" + txid;
            if (mainCoinType == "5")//主币类型 是dash/xmr 走dash/xmr 服务 erc20合约走eth服务 普通币走自己币种服务
                url = StaticItems.CoreServiceHostUrl + "dash/transaction/" + txid;
            else if (mainCoinType != coinType && coinGroup == CoinGroupBase.ETH)
                url = StaticItems.CoreServiceHostUrl + "eth/transaction/" + txid;
            else if (coinGroup == CoinGroupBase.USDT)//ERC-BTC 交易统一走BTC
                url = StaticItems.CoreServiceHostUrl + "btc/transaction/" + txid;
            Dictionary<string, string> header = new Dictionary<string, string>();//请求头参数 
            Dictionary<string, string> body = new Dictionary<string, string>();//请求体参数

            try
            {
                HttpResponseParameter hrp = HttpProvider.HttpExcute(new HttpRequestParameter
                {
                    Url = url,//请求地址
                    IsPost = true,
                    Encoding = Encoding.UTF8,
                    Parameters = body
                }, header);
                string result = hrp.Body;
                tran = JsonConvert.DeserializeObject<NormalTransaction>(result);
                // A body that deserializes to null raises no event, and errors are only logged, so
                // the subscriber hears nothing for a failed lookup.
                if (tran != null)
                {
                    onRspExchangeDataHandler?.Invoke(tran, guid);
                }
            }
            catch (Exception ex)
            {
                DynamicItems.Logger.ErrorFormat("获取交易记录异常，币种：{0}，交易编号：{1}，应用：{2}，异常消息：{3}", mainCoinType + "@" + coinType, txid, ex.Source, ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// 委托获取实时行情
        /// </summary>
        public void DelegateGetRealTimeMarket()
        {
            // A single market thread is tracked: one still running from an earlier tick is aborted
            // before the new one starts.
            if (GetRealTimeMarketThread != null)
            {
                try
                {
                    GetRealTimeMarketThread.Abort();
                }
                catch { }
            }
            GetRealTimeMarketThread = new Thread(() =>
            {
                GetRealTimeMarket();
            });
            GetRealTimeMarketThread.IsBackground = true;
            GetRealTimeMarketThread.Start();
        }
        /// <summary>
        /// 获取实时行情
        /// </summary>
        public void GetRealTimeMarket()
        {
            string url = StaticItems.CommonSetting.marketUrl;
            Dictionary<string, string> header = new Dictionary<string, string>();//请求头参数 
            Dictionary<string, string> body = new Dictionary<string, string>();//请求体参数

            try
            {
                HttpResponseParameter hrp = HttpProvider.HttpExcute(new HttpRequestParameter
                {
                    Url = url,//请求地址
                    IsPost = true,
                    Encoding = Encoding.UTF8,
                    Parameters = body
                }, header);
                string result = hrp.Body;
                // A body is parsed only if it contains the literal text "code":"0". Any other
                // body, or a null or empty data list, leaves the previous
                // DynamicItems.RealTimeMarket in place.
                if (result.Contains("\"code\":\"0\""))
                {
                    RealTimeMarket rsp = JsonConvert.DeserializeObject<RealTimeMarket>(result);
                    if (rsp.data != null && rsp.data.Count > 0)
                        DynamicItems.RealTimeMarket = rsp;
                }
            }
            catch (Exception ex)
            {
                DynamicItems.Logger.ErrorFormat("获取实时行情异常，应用：{0}，异常消息：{1}", ex.Source, ex.Message);
            }
        }
    }
}

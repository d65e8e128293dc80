/*
 * Talks to a remote management host over HTTP for TRON auto-collection: it obtains a bearer token,
 * then fetches the collect permission, the approved-contract list, the account balance, the
 * energy-pool status, discounts and the collection interval, and publishes the results into the
 * shared static DynamicItems fields. A 2000 ms System.Timers timer, started by Start, drives
 * managerServiceTimer_Elapsed. On each tick it first makes sure a token exists, then re-issues
 * each initialisation query until that query's success flag is set. Most queries run on a Task or
 * a background Thread and swallow exceptions, so callers see the outcome only through flags and
 * DynamicItems. Synchronous helpers estimate bandwidth, fetch fee and energy data, compute
 * discounted fees and request energy charges, caching per-coin results in dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Https;
using Newtonsoft.Json;
using Zallevan.BaseCores.Commons;
using Newtonsoft.Json.Serialization;
using System.Threading;
using System.Timers;
using System.Threading.Tasks;
using Deveel.Math;
using System.Diagnostics;
using System.Net.Sockets;

namespace Zallevan.Finance.BaseCores.Services
{
    public class AutoFinanceHttpService
    {
        #region 声明变量
        /// <summary>
        /// Base URL given to Start. Every request normalises it to end with "/" before appending a
        /// path.
        /// </summary>
        public string hostStr = "";
        /// <summary>
        /// Empty until GetToken gets a 200 response. The timer treats an empty value as not logged
        /// in and then does nothing but call GetToken.
        /// </summary>
        public string token = "";
        /// <summary>
        /// Set only after the collect-permission endpoint answers with code 200. From then on
        /// GetCanAutoFinance returns at once and the timer stops calling it.
        /// </summary>
        public bool trxCanAutoFinanceInited = false;
        /// <summary>
        /// 缓存最近费率查询api能量值字典
        /// </summary>
        private Dictionary<string, int> estimateBandwidthDics = new Dictionary<string, int>();
        /// <summary>
        /// 当前TRX和TRC资金归集折扣
        /// </summary>
        private Dictionary<string, decimal> discounts = new Dictionary<string, decimal>();
        /// <summary>
        /// Timestamp of the last successful discount query, in the units of Methods.GetTimeStamp.
        /// It is compared against the 600000 threshold in QueryFinanceDiscount.
        /// </summary>
        private long latestQueryFinanceDiscountTime = 0;
        /// <summary>
        /// True once any discount query has succeeded. Together with the timestamp, it lets
        /// QueryFinanceDiscount skip requests.
        /// </summary>
        private bool queryFinanceDiscountSuc = false;
        /// <summary>
        /// In-flight guard so that only one QueryFinanceDiscountImmediately request runs at a time.
        /// It is cleared in that method's finally block.
        /// </summary>
        private bool queryingFinanceDiscount = false;
        /// <summary>
        /// Only adjusted in GetPackage: it is reduced by 240000 when the response is not successful
        /// and by 200000 when an exception is thrown.
        /// </summary>
        private long lastPackageTime = 0;
        /// <summary>
        /// Set after the approved-contract list has been loaded into
        /// DynamicItems.ApproveCoinInformation. The timer keeps calling GetApproveInformation until
        /// this is true.
        /// </summary>
        public bool trxApproveInited = false;
        /// <summary>
        /// In-flight guard for GetApproveInformation. It is set before the task starts, so a later
        /// tick that arrives while a request is pending returns immediately.
        /// </summary>
        private bool gettingApprove = false;
        /// <summary>
        /// In-flight guard for QueryFinanceInterval. It is needed because that method runs
        /// synchronously on the timer thread and ticks can overlap.
        /// </summary>
        private bool queryingFinanceInterval = false;
        /// <summary>
        /// Set once the config response contained the interval key. After that the timer stops
        /// querying the interval.
        /// </summary>
        private bool queryFinanceIntervalSuc = false;
        /// <summary>
        /// 管理服务器定时器
        /// </summary>
        private System.Timers.Timer managerServiceTimer = null;
        /// <summary>
        /// Set when GetPackage stores a package into DynamicItems.PackageInfo.
        /// </summary>
        private bool packageSuc;
        /// <summary>
        /// In-flight guard that keeps GetToken from starting a second login thread while one is
        /// pending.
        /// </summary>
        private bool gettingToken;
        #endregion
        /// <summary>
        /// 管理服务器定时器时间到后执行事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void managerServiceTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Without a logged-in user, every request would dereference CurrentUser, so the tick
            // does nothing.
            if (Zallevan.BaseCores.Globals.DynamicItems.CurrentUser == null)
                return;

            // Every other query sends the token. Until one exists, the tick only starts a login
            // and returns. A successful GetToken starts the follow-up queries itself instead of
            // waiting for the next tick.
            if (token == "")
            {
                GetToken();
                return;
            }
            // Each init-style query below is re-issued every 2 seconds until its own success flag
            // is set. Failures are silent, so this retry is the only recovery path.
            if (!trxCanAutoFinanceInited)
                GetCanAutoFinance();

            if (!trxApproveInited)
                GetApproveInformation();

            if (!trxApproveAccountInited)
                GetTronBalance();

            // Called on every tick. QueryTronEnergyEnough applies its own 60000 throttle, so after
            // a success the pool status refreshes at most once per that interval.
            QueryTronEnergyEnough();
            if (!queryFinanceDiscountSuc)
                QueryFinanceDiscount();
            // This call is synchronous, unlike the others here, so a slow config request holds
            // this tick's thread. Overlapping ticks are turned away by queryingFinanceInterval.
            if (!queryFinanceIntervalSuc)
                QueryFinanceInterval();
        }

        public void GetCanAutoFinance()
        {
            // Once the permission has been read, it is never re-queried by this instance.
            if (trxCanAutoFinanceInited)
                return;
            // Fire-and-forget. The caller returns before the request completes, and the result
            // arrives only via DynamicItems.CanAutoFinance.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    var url = hostStr.EndsWith("/") ? hostStr : hostStr + "/";
                    var headerDic = new Dictionary<string, string>();
                    headerDic.Add("Bearer", token);
                    // GET with an empty body. HttpPostRaw takes the HTTP method as its last
                    // argument.
                    var res = JsonConvert.DeserializeObject<CommonResultRespone<TronMerchantPriv>>(HttpProvider.HttpPostRaw(url + "tron/priv/collect", "", headerDic, "GET"));
                    if (res != null && res.code == 200)
                    {
                        // A 200 response with no data means no permission record exists, so
                        // auto-collection is disabled. Otherwise collectStatus must equal 1 to
                        // enable it.
                        if (res.data == null)
                            DynamicItems.CanAutoFinance = false;
                        else
                            DynamicItems.CanAutoFinance = res.data.collectStatus == 1;
                        // Only a 200 response marks the flag. Any other code or an exception
                        // leaves it false, and the timer retries on its next tick.
                        trxCanAutoFinanceInited = true;
                    }
                }
                catch (Exception ex)
                {

                }
            });
        }

        public void QueryFinanceDiscount()
        {
            // Skips the request if a previous query succeeded within the last 600000 units. For
            // example, a success at 1,000,000 and a call at 1,500,000 gives a difference of
            // 500,000, so the call returns; a call at 1,700,000 queries again. Before the first
            // success it always queries.
            if (queryFinanceDiscountSuc && Methods.GetTimeStamp() - latestQueryFinanceDiscountTime < 600000)//600*1000
                return;
            Task.Factory.StartNew(() =>
            {
                QueryFinanceDiscountImmediately();
            });
        }
        public void QueryFinanceDiscountImmediately()
        {
            // Returns without querying if another discount request is still running. Because of
            // this, a caller of this method cannot rely on a fresh value afterwards.
            if (queryingFinanceDiscount)
                return;
            queryingFinanceDiscount = true;
            try
            {

                var url = hostStr.EndsWith("/") ? hostStr : hostStr + "/";
                var headerDic = new Dictionary<string, string>();
                headerDic.Add("Bearer", token);
                var res = JsonConvert.DeserializeObject<CommonResultRespone<decimal>>(HttpProvider.HttpPostRaw(url + "/tron/account/collect/discount", "", headerDic, "GET"));
                if (res != null && res.code == 200)
                {
                    // The timestamp, the published discount and the success flag are all written
                    // only on code 200. A failed refresh therefore leaves the previous discount in
                    // place.
                    latestQueryFinanceDiscountTime = Methods.GetTimeStamp();
                    DynamicItems.FinanceDiscount = res.data;
                    queryFinanceDiscountSuc = true;
                }
            }
            catch (Exception ex)
            {

            }
            finally { queryingFinanceDiscount = false; }
        }

        public void GetApproveInformation()
        {
            // Check and set happen on the caller's thread before the task is queued, so repeated
            // timer ticks do not stack requests.
            if (gettingApprove) return;
            gettingApprove = true;
            Task.Factory.StartNew(() =>
            {
                try
                {

                    var url = hostStr.EndsWith("/") ? hostStr : hostStr + "/";
                    var headerDic = new Dictionary<string, string>();
                    headerDic.Add("Bearer", token);
                    var res = JsonConvert.DeserializeObject<CommonResultRespone<List<ApproveCoinInfo>>>(HttpProvider.HttpPostRaw(url + "tron/contract/list", "", headerDic, "GET"));
                    if (res != null && res.code == 200)
                    {
                        // Replaces the whole ApproveCoinInformation object, pairing the returned
                        // contract list with the current merchant id.
                        DynamicItems.ApproveCoinInformation = new ApproveCoinInformation()
                        {
                            merchantId = DynamicItems.CurrentUser.merchantId,
                            approveCoinInfos = res.data,
                        };
                        trxApproveInited = true;
                    }
                }
                catch (Exception ex)
                {
                    // Errors are ignored. trxApproveInited stays false, so the timer asks again.
                    ;
                }
                finally { gettingApprove = false; }//审批授权的获取请求
            });
        }

        /// <summary>
        /// Synchronous. It returns the server's list of auto-collect balances for one coin within
        /// [amountStart, amountEnd], or an empty list on any failure, never null.
        /// </summary>
        public List<TronAutoCollectBalanceVO> QueryFinanceAmountInfo(string apiCoinType, long amountStart, long amountEnd)
        {

            List<TronAutoCollectBalanceVO> datas = new List<TronAutoCollectBalanceVO>();
            try
            {

                // apiCoinType has the form "main@coin", for example "195@195" gives main "195" and
                // coin "195". A value without "@" makes coinInfos[1] throw; the catch turns that
                // into an empty result.
                string[] coinInfos = apiCoinType.Split('@');
                TronAutoCollectBalanceQuery query = new TronAutoCollectBalanceQuery()
                {
                    addressType = "1",
                    amountStart = amountStart,
                    amountEnd = amountEnd,
                    mainCoinType = coinInfos[0],
                    coinType = coinInfos[1],
                    merchantId = DynamicItems.CurrentUser.merchantId,
                    publicKey = DynamicItems.CurrentWallet.WalletMasterPubKey,
                };
                var url = hostStr.EndsWith("/") ? hostStr : hostStr + "/";
                var headerDic = new Dictionary<string, string>();
                headerDic.Add("Bearer", token);
                var bodyStr = Newtonsoft.Json.JsonConvert.SerializeObject(query);
                // The query is sent as a JSON POST body, unlike most calls here, which are GETs
                // with query strings.
                var res = JsonConvert.DeserializeObject<CommonResultRespone<List<TronAutoCollectBalanceVO>>>(HttpProvider.HttpPostRaw(url + "tron/ac", bodyStr, headerDic, "POST"));
                if (res != null && res.code == 200 && res.data != null)
                {
                    datas = res.data;
                }
            }
            catch (Exception exc)
            {
            }
            return datas;
        }
        /// <summary>
        /// Runs synchronously on the calling thread. It is called from the timer until the interval
        /// has been read once.
        /// </summary>
        public void QueryFinanceInterval()
        {
            if (queryingFinanceInterval)
                return;
            queryingFinanceInterval = true;
            try
            {

                var url = hostStr.EndsWith("/") ? hostStr : hostStr + "/";
                var headerDic = new Dictionary<string, string>();
                headerDic.Add("Bearer", token);
                var res = JsonConvert.DeserializeObject<CommonResultRespone<Dictionary<string, int>>>(HttpProvider.HttpPostRaw(url + "tron/ac/config", "", headerDic, "GET"));
                // Success requires that the config map contains the interval key. A 200 response
                // without it leaves queryFinanceIntervalSuc false, so the query repeats on every
                // tick.
                if (res != null && res.code == 200 && res.data != null && res.data.ContainsKey("tron_auto_collect_minutes_interval"))
                {
                    queryFinanceIntervalSuc = true;
                    // The interval goes to the global AutoFinanceService rather than to
                    // DynamicItems.
                    Zallevan.Finance.BaseCores.AutoFinanceGlobals.AutoFinanceService.FinanceInterval = res.data["tron_auto_collect_minutes_interval"];
                }
            }
            catch (Exception ex)
            {
                ;
            }
            finally { queryingFinanceInterval = false; }
        }

        /// <summary>
        /// 管理服务器定时器
        /// </summary>
        private System.Timers.Timer ManagerServiceTimer
        {
            get
            {
                // Created lazily on first access, and its Elapsed handler is attached only here.
                // Repeated Start and Stop calls therefore reuse one timer and never attach the
                // handler twice.
                if (managerServiceTimer == null)
                {
                    managerServiceTimer = new System.Timers.Timer();
                    // AutoReset stays at its default of true, so the handler fires every 2 seconds
                    // until Stop is called.
                    managerServiceTimer.Interval = 2000;//执行间隔时间,单位为毫秒; 此时时间间隔为2秒
                    managerServiceTimer.Elapsed += new System.Timers.ElapsedEventHandler(managerServiceTimer_Elapsed);
                }
                return managerServiceTimer;
            }
        }

        internal void Stop()
        {
            ManagerServiceTimer.Stop();
        }

        internal void Start(string host)
        {
            // hostStr is assigned before the timer starts, so the first tick already sees the
            // host.
            hostStr = host;
            ManagerServiceTimer.Start();
        }

        public void GetPackage()
        {
            // Background thread, so a pending package request does not keep the process alive at
            // shutdown.
            new Thread(() =>
            {
                try
                {
                    // The return inside try still runs the finally block, so ClearMemory is called
                    // on this path too.
                    if (hostStr == "")
                        return;
                    // Builds the package URL directly, without going through the trailing-slash
                    // form that other methods use.
                    var url = hostStr.EndsWith("/") ? hostStr + "app/package" : hostStr + "/app/package";

                    var headerDic = new Dictionary<string, string>();
                    headerDic.Add("merchantId", DynamicItems.CurrentUser.merchantId.ToString());
                    headerDic.Add("username", DynamicItems.CurrentUser.userName.ToString());
                    headerDic.Add("terminalId", DynamicItems.MacDevice.deviceGuid);
                    headerDic.Add("terminalType", "3");
                    // The signature input concatenates userName, deviceGuid and merchantId in that
                    // order. It must match the values sent in the headers above for the server to
                    // verify it.
                    var sign = Methods.Md5Sign(DynamicItems.CurrentUser.userName + DynamicItems.MacDevice.deviceGuid + DynamicItems.CurrentUser.merchantId.ToString(), Methods.mskey);
                    headerDic.Add("sign", sign);
                    var postData = new { merchantId = DynamicItems.CurrentUser.merchantId, userName = DynamicItems.CurrentUser.userName };
                    var postJson = JsonConvert.SerializeObject(postData);
                    var results = JsonConvert.DeserializeObject<PackageInfoResponse>(HttpProvider.HttpPostRaw(url, postJson, headerDic, "POST"));

                    // If the response deserialises to null, this line throws. The catch then
                    // applies the 200000 adjustment instead of the 240000 one.
                    if (results.code == 200 && results.data != null)
                    {
                        DynamicItems.PackageInfo = results.data;
                        packageSuc = true;
                    }
                    else
                    {
                        lastPackageTime = lastPackageTime - 240 * 1000;
                    }
                }
                catch (Exception ex)
                {
                    lastPackageTime = lastPackageTime - 200 * 1000;

                }
                finally
                {
                    Methods.ClearMemory();
                }
            })
            { IsBackground = true }.Start();
        }

        public void SendDeviceInfo()
        {
            // Synchronous and sent without the Bearer header. It reports which device the current
            // user logged in from.
            string url = hostStr.EndsWith("/") ? hostStr : hostStr + "/";
            // The serialised request is wrapped in LargeDataReq, and its ToString output is what
            // goes on the wire.
            LargeDataReq param = new LargeDataReq(JsonConvert.SerializeObject(new SendDeviceInfoReq
            {
                merchantId = DynamicItems.CurrentUser.merchantId,
                userId = DynamicItems.CurrentUser.userId,
                terminalType = "windows",
                terminalId = DynamicItems.MacDevice.deviceGuid,
            }));
            string strUrl = url + "/pc/login/info";
            // url has already been normalised to end with "/", so the form without the extra slash
            // is the one that gets used.
            if (url.EndsWith("/"))
                strUrl = url + "pc/login/info";
            try
            {
                HttpProvider.HttpPostRaw(strUrl, param.ToString(), "POST");
            }
            catch (Exception exc)
            {
                // The only method here that logs its failures instead of discarding them.
                DynamicItems.Logger.ErrorFormat("发送设备信息，应用：{0}，异常消息：{1}", exc.Source, exc.Message + exc.StackTrace);
            }
        }

        public void GetToken()
        {
            // Check and set on the caller's thread before the thread starts, so timer ticks during
            // a pending login return at once.
            if (gettingToken)
                return;
            gettingToken = true;
            new Thread(() =>
            {
                try
                {
                    var loginReq = new TronLoginDTO
                    {
                        merchantId = DynamicItems.CurrentUser.merchantId.ToString(),
                        userId = DynamicItems.CurrentUser.userId.ToString(),
                        deviceId = DynamicItems.MacDevice.deviceGuid,
                    };

                    string url = hostStr.EndsWith("/") ? hostStr : hostStr + "/";
                    LargeDataReq param = new LargeDataReq(JsonConvert.SerializeObject(loginReq));
                    // The login request goes without a token header. The new token comes back in
                    // the response's message field.
                    var exResult = JsonConvert.DeserializeObject<RspGeneralFeild>(HttpProvider.HttpPostRaw(url + "/tron/user/token", param.ToString(), "POST"));
                    if (exResult.code == 200)
                    {
                        token = exResult.message;
                        // Starts the dependent queries as soon as the token exists.
                        // QueryFinanceInterval is not among them, so the interval is fetched only
                        // by the timer.
                        GetCanAutoFinance();
                        GetApproveInformation();
                        GetTronBalance();
                        QueryTronEnergyEnough();
                        QueryFinanceDiscount();
                        return;
                    }
                }
                catch (Exception e)
                {

                }
                finally
                {
                    // Reset in every outcome. A non-200 login leaves token empty, so the next tick
                    // tries again.
                    gettingToken = false;
                }
            })
            { IsBackground = true }.Start();

        }

        /// <summary>
        /// Returns a bandwidth estimate for a transfer of the given coin, or 0 if none is
        /// available. Token transfers (main part different from coin part) are cached per
        /// apiCoinType whatever the amount. Same-coin transfers are cached only for the default
        /// amount string: "195@195" with amount "1000" always recomputes, while the default amount
        /// can be served from the cache.
        /// </summary>
        public int EstimateBandwidth(string apiCoinType, string amount = "72057594037927936")
        {
            // Split happens outside the try, so a value without "@" throws to the caller.
            string[] coinInfos = apiCoinType.Split('@');
            if (coinInfos[0] != coinInfos[1])
            {
                if (estimateBandwidthDics.ContainsKey(apiCoinType))
                    return estimateBandwidthDics[apiCoinType];
            }
            else
            {
                if (amount == "72057594037927936" && estimateBandwidthDics.ContainsKey(apiCoinType))
                    return estimateBandwidthDics[apiCoinType];
            }
            try
            {
                string parameter = "";
                // Only the exact string "195@195" builds a TrxTransaction. Every other type,
                // including other same-part pairs, builds a Trx20Transaction with coinInfos[1] as
                // the contract address.
                if (apiCoinType == "195@195")
                {
                    // The from/to addresses, reference block and nonce are fixed. Only the amount,
                    // and for tokens the contract, vary between estimates.
                    parameter = JsonConvert.SerializeObject(new TrxTransaction()
                    {
                        from = "TYn6xn1aY3hrsDfLzpyPQtDiKjHEU8Hsxm",
                        to = "TG7jQ7eGsns6nmQNfcKNgZKyKBFkx7CvXr",
                        ref_block_num = 43785827,
                        ref_block_hash = "00000000029c1e638dc7c7c2800e88bb20b8f57adfc4c9f417df8d86c2e8537b",
                        amount = amount,
                        nonce = 10000,
                    });
                }
                else
                {
                    parameter = JsonConvert.SerializeObject(new Trx20Transaction()
                    {
                        from = "TYn6xn1aY3hrsDfLzpyPQtDiKjHEU8Hsxm",
                        to = "TG7jQ7eGsns6nmQNfcKNgZKyKBFkx7CvXr",
                        ref_block_num = 43785827,
                        ref_block_hash = "00000000029c1e638dc7c7c2800e88bb20b8f57adfc4c9f417df8d86c2e8537b",
                        contract_address = coinInfos[1],
                        amount = amount,
                        nonce = 10000,
                    });
                }

                // Only positive estimates are cached and returned. A zero or negative estimate
                // yields 0 without touching the cache.
                int res = CoinBase.EstimateBandwidth(parameter, apiCoinType);
                if (res > 0)
                {
                    if (coinInfos[0] != coinInfos[1])
                    {
                        estimateBandwidthDics.Add(apiCoinType, res);
                    }
                    else
                    {
                        if (amount == "72057594037927936" && !estimateBandwidthDics.ContainsKey(apiCoinType))
                            estimateBandwidthDics.Add(apiCoinType, res);
                    }
                    return res;
                }
                else
                    return 0;
            }
            catch
            {
                // If the estimate throws, it falls back to a cached value under the same rules as
                // the lookup at the top, else returns 0.
                if (coinInfos[0] != coinInfos[1])
                {
                    if (estimateBandwidthDics.ContainsKey(apiCoinType))
                        return estimateBandwidthDics[apiCoinType];
                }
                else
                    if (amount == "72057594037927936" && estimateBandwidthDics.ContainsKey(apiCoinType))
                    return estimateBandwidthDics[apiCoinType];
                return 0;
            }
        }

        /// <summary>
        /// 获取交易费率
        /// </summary>
        /// <param name="apiCoinType"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        public TronEnergyDTO GetTronEnergy(string fromAddress, string apiCoinType, string toAddress, string amount)
        {
            try
            {
                // The transfer parameters are ABI-encoded with a fixed amount of "1", not with the
                // amount argument.
                string transferParams = CoinBase.TransferParamsAbi(toAddress, "1", apiCoinType);
                string[] coinInfos = apiCoinType.Split('@');
                var url = hostStr.EndsWith("/") ? hostStr : hostStr + "/";
                var headerDic = new Dictionary<string, string>();
                headerDic.Add("Bearer", token);
                // When fromAddress is null or empty, a fixed owner address is sent instead, so the
                // fee can still be estimated before a sender is known.
                var res = JsonConvert.DeserializeObject<CommonResultRespone<TronEnergyDTO>>(HttpProvider.HttpPostRaw(url + "/tron/resource/fee" + string.Format("?ownerAddress={0}&&contractAddress={1}&&parameter={2}", string.IsNullOrEmpty(fromAddress) ? "TSaRZDiBPD8Rd5vrvX8a4zgunHczM9mj8S" : fromAddress, coinInfos[1], transferParams), "", headerDic, "GET"));
                if (res != null && res.code == 200 && res.data != null)
                {
                    // For a same-coin transfer, every energy field is zeroed and estimatedTrx is
                    // set to "0", so QueryRealFee and QueryCanSaves yield 0 for it.
                    if (coinInfos[0] == coinInfos[1])
                    {
                        res.data.energyBase = 0;
                        res.data.energyPenalty = 0;
                        res.data.energyPrice = 0;
                        res.data.energyUsed = 0;
                        res.data.estimatedTrx = "0";
                    }
                    // Bandwidth always comes from EstimateBandwidth with the default amount, so
                    // repeated calls hit its cache.
                    res.data.bandwidth = EstimateBandwidth(apiCoinType);
                    return res.data;
                }
            }
            catch (Exception e)
            { }
            // Any failure, a non-200 code or missing data returns null. Callers must handle null.
            return null;
        }


        /// <summary>
        /// 获取地址资源详情
        /// </summary>
        /// <returns></returns>
        public TrxResourceRsp GetTrxResource(string apiCoinType, string address)
        {
            var url = hostStr.EndsWith("/") ? hostStr : hostStr + "/";
            try
            {
                var headerDic = new Dictionary<string, string>();
                headerDic.Add("Bearer", token);
                // The response code is not checked; any non-null data is accepted. The address
                // goes both in the query string and as the raw body.
                var res = JsonConvert.DeserializeObject<CommonResultRespone<TrxResourceRsp>>(HttpProvider.HttpPostRaw(url + "/tron/resource/address" + string.Format("?address={0}", address), address, headerDic, "GET"));
                if (res != null && res.data != null)
                {
                    // The returned object is stamped with the requested address.
                    res.data.address = address;
                    return res.data;
                }
            }
            catch (Exception e)
            { }
            return null;
        }

        /// <summary>
        /// Time of the last successful energy-pool query, checked against the 60000 throttle.
        /// </summary>
        private long latestQueryEnergyEnoughTime = 0;
        private bool queryEnergyEnoughSuc = false;
        private bool queryApproveDiscountSuc = false;
        private long latestQueryApproveDiscountTime = 0;
        private bool queryingApproveDiscount;
        /// <summary>
        /// Set when GetTronBalance stores a balance. The timer keeps calling GetTronBalance until
        /// it is true.
        /// </summary>
        private bool trxApproveAccountInited = false;

        public void QueryTronEnergyEnough()
        {
            // Skips the request if the last success was less than 60000 units ago. For example, a
            // success at 5,000,000 and a call at 5,030,000 returns at once; a call at 5,070,000
            // queries again.
            if (queryEnergyEnoughSuc && Methods.GetTimeStamp() - latestQueryEnergyEnoughTime < 60000)//60*1000
                return;
            Task.Factory.StartNew(() =>
            {
                QueryTronEnergyEnoughImmediately();
            });
        }

        public void QueryApproveDiscount()
        {
            // Same throttle pattern as QueryFinanceDiscount, with a 600000 window, for the approve
            // discount.
            if (queryApproveDiscountSuc && Methods.GetTimeStamp() - latestQueryApproveDiscountTime < 600000)//600*1000
                return;
            Task.Factory.StartNew(() =>
            {
                QueryApproveDiscountImmediately();
            });
        }

        public void QueryApproveDiscountImmediately()
        {
            // The guard is checked before the flag is set. The finally block releases it after
            // every attempt.
            if (queryingApproveDiscount)
                return;
            var url = hostStr.EndsWith("/") ? hostStr : hostStr + "/";

            queryingApproveDiscount = true;
            try
            {
                var headerDic = new Dictionary<string, string>();
                headerDic.Add("Bearer", token);
                var res = JsonConvert.DeserializeObject<CommonResultRespone<decimal>>(HttpProvider.HttpPostRaw(url + "/tron/account/discount", "", headerDic, "GET"));
                // Only a 200 response updates the timestamp, DynamicItems.ApproveDiscount and the
                // success flag.
                if (res != null && res.code == 200)
                {
                    latestQueryApproveDiscountTime = Methods.GetTimeStamp();
                    DynamicItems.ApproveDiscount = res.data;
                    queryApproveDiscountSuc = true;
                }
            }
            catch (Exception ex)
            {

            }
            finally { queryingApproveDiscount = false; }
        }

        /// <summary>
        /// In-flight guard for QueryTronEnergyEnoughImmediately, released in its finally block.
        /// </summary>
        private bool queryingEnergyEnough;
        public void QueryTronEnergyEnoughImmediately()
        {
            if (queryingEnergyEnough)
                return;
            var url = hostStr.EndsWith("/") ? hostStr : hostStr + "/";

            queryingEnergyEnough = true;
            try
            {
                var headerDic = new Dictionary<string, string>();
                headerDic.Add("Bearer", token);
                var res = JsonConvert.DeserializeObject<CommonResultRespone<TronEnergyPoolDTO>>(HttpProvider.HttpPostRaw(url + "/tron/resource/collect/energy/enough", "", headerDic, "GET"));
                if (res != null && res.code == 200 && res.data != null)
                {
                    latestQueryEnergyEnoughTime = Methods.GetTimeStamp();
                    // The shortage flag is derived from the same response as the pledge object: 0
                    // when enough is true, 1 otherwise.
                    DynamicItems.ApproveFinancePledgeShortage = res.data.enough ? 0 : 1;
                    DynamicItems.ApproveFinancePledge = res.data;
                    queryEnergyEnoughSuc = true;
                }
            }
            catch (Exception ex)
            {

            }
            finally { queryingEnergyEnough = false; }
        }

        /// <summary>
        /// 计算费用借用的能量或质押的trx数量
        /// </summary>
        /// <param name="tronEnergyDTO"></param>
        /// <returns></returns>
        public decimal QueryRealFee(string apiCoinType, TronEnergyDTO tronEnergyDTO)
        {
            try
            {
                // The discount is fetched before the null check, so a null DTO can still trigger a
                // discount request.
                var discount = QueryDiscount(apiCoinType);
                if (tronEnergyDTO == null)
                    return 0m;
                // Fee equals estimatedTrx times the discount. For example, "10" with a discount of
                // 0.8 gives 8. An unparsable estimatedTrx is caught and gives 0.
                return Convert.ToDecimal(tronEnergyDTO.estimatedTrx) * discount;
            }
            catch
            {
                return 0m;
            }
        }

        /// <summary>
        /// 剩余的trx存储金额，如果为0则无法买折扣
        /// </summary>
        /// <param name="tronEnergyDTO"></param>
        /// <returns></returns>
        public decimal QueryCanSaves(string apiCoinType, TronEnergyDTO tronEnergyDTO)
        {
            try
            {
                var discount = QueryDiscount(apiCoinType);
                // A discount of exactly 1 means nothing is saved. QueryDiscount also returns 1 on
                // any failure, so failures end up here as 0.
                if (tronEnergyDTO == null || discount == 1m)
                    return 0m;
                // Saving equals estimatedTrx times (1 − discount). For example, "10" with 0.8
                // gives 10 × 0.2 = 2.
                return Convert.ToDecimal(tronEnergyDTO.estimatedTrx) * (1 - discount);
            }
            catch
            {
                return 0m;
            }
        }

        /// <summary>
        /// 能量充值
        /// </summary>
        /// <param name="apiCoinType"></param>
        /// <param name="receiveAddress"></param>
        /// <param name="amount"></param>
        /// <param name="failMsg"></param>
        /// <returns></returns>
        public bool EnergyCharge(string apiCoinType, string receiveAddress, string amount, out string failMsg)
        {
            // The out parameter is set before anything can fail, so it is empty on success.
            failMsg = "";
            var url = hostStr.EndsWith("/") ? hostStr : hostStr + "/";

            // Captured before the request so that the failure message can report both the start
            // and end times.
            var beginTime = DateTime.Now;
            try
            {
                var headerDic = new Dictionary<string, string>();
                headerDic.Add("Bearer", token);
                string param = string.Format("?receiveAddress={0}&&amount={1}", receiveAddress, amount);
                var res = JsonConvert.DeserializeObject<CommonResultRespone<bool>>(HttpProvider.HttpPostRaw(url + "/tron/resource/fee/pay" + param, "", headerDic, "GET"));
                // Success needs code 200 and a data value of true. Any other combination falls
                // through to the failure message.
                if (res != null && res.code == 200 && res.data)
                {
                    return true;
                }
                else
                {
                    failMsg = "能量充值失败" + "\r\n地址：" + receiveAddress + "\r\n开始时间：" + beginTime.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n结束时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            catch (Exception e)
            {
                failMsg = "能量充值异常" + "\r\n地址：" + receiveAddress + "\r\n开始时间：" + beginTime.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n结束时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n" + e.Message;
            }
            return false;
        }

        public void GetTronBalance()
        {
            // No in-flight guard here, so each timer tick before the first success starts another
            // balance thread.
            new Thread(() =>
            {
                try
                {
                    if (hostStr == "")
                        return;
                    var url = hostStr.EndsWith("/") ? hostStr + "tron/account/info" : hostStr + "/tron/account/info";

                    var headerDic = new Dictionary<string, string>();
                    headerDic.Add("Bearer", token);
                    var results = JsonConvert.DeserializeObject<HttpBaseResponse<TronBalance>>(HttpProvider.HttpPostRaw(url, "", headerDic, "GET"));

                    // A null deserialisation throws here and is swallowed by the catch.
                    // trxApproveAccountInited stays false and the timer retries.
                    if (results.code == 200 && results.data != null)
                    {
                        DynamicItems.TronBalance = results.data;
                        trxApproveAccountInited = true;
                    }


                }
                catch (Exception e)
                {

                }
                finally
                {
                    Methods.ClearMemory();
                }
            }
            )
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// 归集机器心跳
        /// </summary>
        public void AutoFinanceHeartBeat()
        {

            // Fire-and-forget heartbeat. The response is read but not acted on.
            Task.Factory.StartNew(() =>
            {
                var url = hostStr.EndsWith("/") ? hostStr : hostStr + "/";
                try
                {
                    var headerDic = new Dictionary<string, string>();
                    headerDic.Add("Bearer", token);
                    var res = JsonConvert.DeserializeObject<CommonResultRespone<bool>>(HttpProvider.HttpPostRaw(url + "tron/collect/heartbeat", "", headerDic, "GET"));
                    if (res == null) return;
                }
                catch (Exception ex)
                {
                    ;
                }
            });
        }
        public decimal QueryDiscount(string apiCoinType)
        {
            // A discount is cached permanently per apiCoinType once fetched. Later changes on the
            // server are not seen by this instance.
            if (discounts.ContainsKey(apiCoinType))
                return discounts[apiCoinType];
            string[] coinInfos = apiCoinType.Split('@');
            string mainCoinType = coinInfos[0];
            string coinType = coinInfos[1];
            try
            {
                var url = hostStr.EndsWith("/") ? hostStr : hostStr + "/";
                var headerDic = new Dictionary<string, string>();
                headerDic.Add("Bearer", token);
                var param = string.Format("?mainCoinType={0}&&coinType={1}", mainCoinType, coinType);
                var realUrl = url + "tron/account/discount"+param;
                // The discount arrives as a string, for example "0.8", and is converted to decimal
                // before caching.
                var res = JsonConvert.DeserializeObject<CommonResultRespone<string>>(HttpProvider.HttpPostRaw(realUrl, "", headerDic, "GET"));
                // A failed or empty response returns 1, meaning no discount, and caches nothing,
                // so the next call asks again.
                if (res == null || res.code != 200 || res.data == null)
                    return 1m;
                // An unconvertible string throws here. The catch turns it into 1 without caching.
                discounts.Add(apiCoinType, Convert.ToDecimal(res.data));
                return discounts[apiCoinType];
            }
            catch (Exception ex)
            {
                ;
            }
            return 1m;
        }

        /// <summary>
        /// Asks an arbitrary host for the caller's public IP. It accepts either a plain-text IP
        /// body or JSON carrying an ip field, and returns "" if neither validates.
        /// </summary>
        public string GetCurrentIpByThirds(string host)
        {
            var url = host;
            var headerDic = new Dictionary<string, string>();
            var paramDic = new Dictionary<string, string>();
            try
            {
                var response = HttpProvider.HttpExcute(new HttpRequestParameter()
                {
                    Url = url,
                    IsPost = false,
                    Encoding = Encoding.UTF8,
                    Parameters = paramDic
                }, headerDic);
                var body = response.Body;

                // A body that is already a valid IP address is returned as is, without JSON
                // parsing.
                if (!string.IsNullOrEmpty(body) && StrRegex.ValidateIPAddress(body))
                {
                    return body;
                }
                else
                {
                    // A body that is neither a valid IP nor JSON makes this throw. The catch then
                    // yields "".
                    var ipinfo = JsonConvert.DeserializeObject<IpInfo>(body);
                    if (ipinfo != null && !string.IsNullOrEmpty(ipinfo.ip) && StrRegex.ValidateIPAddress(ipinfo.ip))
                        return ipinfo.ip;
                }
            }
            catch (Exception e)
            { }
            return "";
        }


        public string GetCurrentIp()
        {
            // No slash is inserted, so apiHostUrl is expected to end with "/".
            var url = StaticItems.CommonSetting.apiHostUrl + "ip";
            var headerDic = new Dictionary<string, string>();
            var paramDic = new Dictionary<string, string>();
            try
            {
                var exResult = JsonConvert.DeserializeObject<CommonResultRespone>(HttpProvider.HttpExcute(new HttpRequestParameter()
                {
                    Url = url,
                    IsPost = false,
                    Encoding = Encoding.UTF8,
                    Parameters = paramDic
                }, headerDic).Body);
                // This endpoint returns the IP in the message field of a code-200 result. Any
                // other shape gives "".
                if (exResult.code == 200 && !string.IsNullOrEmpty(exResult.message))
                {
                    return exResult.message;
                }
            }
            catch (Exception e)
            { }
            return "";
        }

        /// <summary>
        /// Minimal shape for JSON IP responses; only the ip property is read, by
        /// GetCurrentIpByThirds.
        /// </summary>
        public class IpInfo
        {
            public string ip { get; set; }
        }
    }
}

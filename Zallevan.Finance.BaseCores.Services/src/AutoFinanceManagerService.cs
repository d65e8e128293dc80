/*
 * Sends collection ("finance") requests from the logged-in client over the base service's
 * connection and handles the server's replies and pushes. A collection send is recorded by a fresh
 * uid in FinanceOperate, FinanceOperateTime and FinanceMonitorBases. The pullFinance receipt moves
 * it, now keyed by txid, into FinanceMonitorStr and FinanceMonitorTime. The final pushTx result
 * logs the outcome and drops the txid entries. A timer refreshes reference-block data and purges
 * entries older than an hour. PrepareDealFinanceInfo blocks, polling financePreparePairs until
 * ParseCall records the reply, and several reply and push types end in setting
 * DynamicItems.ForceQuit.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.DataUtils;
using Zallevan.BaseCores.Entitys;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Entitys.TcpEntity;
using Zallevan.BaseCores.Enums;
using Zallevan.BaseCores.Globals;

namespace Zallevan.Finance.BaseCores.Services
{
    /// <summary>
    /// Finance service that adds a periodic timer task, the collection request senders and a
    /// response dispatcher on top of AutoFinanceBaseService.
    /// </summary>
    public class AutoFinanceManagerService : AutoFinanceBaseService
    {
        /// <summary>
        /// Counts timer ticks that happened while logged in, so periodic work can run every 240th
        /// tick.
        /// </summary>
        int serviceTimerTicks = 0;//提币记录刷置表次数
        /// <summary>
        /// Maps a pre-processing request id to its state: 0 while waiting, 1 after a 200 reply, -1
        /// after any other reply.
        /// </summary>
        Dictionary<int, int> financePreparePairs = new Dictionary<int, int>();

        /// <summary>
        /// Keyed by txid: the time the txid arrived, which is used to expire entries whose final
        /// pushTx result never comes.
        /// </summary>
        Dictionary<string, DateTime> FinanceMonitorTime = new Dictionary<string, DateTime>();

        /// <summary>
        /// Keyed by txid: the operation text with the txid appended, which is logged again when the
        /// pushTx result arrives.
        /// </summary>
        Dictionary<string, String> FinanceMonitorStr = new Dictionary<string, String>();

        /// <summary>
        /// Keyed by request uid: the send time, which is used to expire operations whose
        /// pullFinance receipt never comes.
        /// </summary>
        Dictionary<string, DateTime> FinanceOperateTime = new Dictionary<string, DateTime>();

        /// <summary>
        /// Keyed by request uid: the caller's message text for a collection that is waiting for its
        /// receipt.
        /// </summary>
        Dictionary<string, String> FinanceOperate = new Dictionary<string, String>();
        /// <summary>
        /// Keyed by request uid: the monitor record handed to AddMonitor once the receipt carries a
        /// txid.
        /// </summary>
        Dictionary<string, FinanceMonitorBase> FinanceMonitorBases = new Dictionary<string, FinanceMonitorBase>();

        public AutoFinanceManagerService()
        {
            // Ties the periodic work to the base service's timer; nothing here starts the timer.
            this.ServiceTimer.Elapsed += ServiceTimer_Elapsed;
        }

        protected override void SetCallBack()
        {
            base.SetBaseCallback();
        }

        /// <summary>
        /// Does nothing until logged in, so the tick count and the 240-tick schedule only advance
        /// after login.
        /// </summary>
        private void ServiceTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!HasLogin) return;
            serviceTimerTicks++;
            // Both calls pass true, which refreshes the cached today and yesterday timestamps on
            // every tick.
            Util.GetTodayTimeStamp(true);
            Util.GetYesterdayTimeStamp(true);
            // Runs on ticks 240, 480 and so on. While NeedRefreshRefBlock is set, it runs on every
            // tick until a successful refblock reply clears the flag.
            if (serviceTimerTicks % 240 == 0 || NeedRefreshRefBlock)
            {
                //定时刷新提币Block等参数
                GetRefBlockInfo();
            }
            // Shares the 240-tick period with the ref-block refresh, so on ticks 240, 480 and so
            // on both run in the same handler call.
            if (serviceTimerTicks % 240 == 0)
            {
                //定时清除超时无Txid的监控记录
                RemoveOutOfTimeMonitor();
            }
        }

        /// <summary>
        /// Purges the uid-keyed operation pair first, then the txid-keyed monitor pair.
        /// </summary>
        public void RemoveOutOfTimeMonitor()
        {
            RemoveOutOfTimeMonitor(FinanceOperate, FinanceOperateTime);//操作记录
            RemoveOutOfTimeMonitor(FinanceMonitorStr, FinanceMonitorTime);//监控记录
        }

        /// <summary>
        /// Expired keys are read only from the time dictionary. An entry in the text dictionary
        /// that has no time entry is never purged here.
        /// </summary>
        public void RemoveOutOfTimeMonitor(Dictionary<string, String> financeOperate, Dictionary<string, DateTime> financeOperateTime)
        {
            try
            {
                DateTime dtNow = DateTime.Now;
                // Keys are gathered first and removed afterwards, because removing from a
                // Dictionary while enumerating it throws InvalidOperationException.
                List<string> delKeys = new List<string>();

                //查找过期Key
                foreach (var item in financeOperateTime)
                {

                    // The cutoff is strictly more than one hour. An entry stamped 10:00 is kept at
                    // exactly 11:00 and removed at 11:00:01.
                    if (dtNow.Subtract(item.Value).TotalHours > 1)
                    {
                        delKeys.Add(item.Key);
                    }
                }
                //删除过期key
                delKeys.ForEach(p =>
                {
                    // Each removal has its own try, so a failure in one dictionary does not stop
                    // the removal from the others.
                    try
                    {
                        if (financeOperate.ContainsKey(p))
                        {
                            financeOperate.Remove(p);
                        }
                    }
                    catch { }

                    try
                    {
                        if (financeOperateTime.ContainsKey(p))
                        {
                            financeOperateTime.Remove(p);
                        }
                    }
                    catch { }

                    try
                    {
                        // The same key is also dropped from the shared service's transKeyLogs,
                        // whether it is a uid or a txid.
                        if (AutoFinanceGlobals.AutoFinanceService.transKeyLogs.ContainsKey(p))
                        {
                            AutoFinanceGlobals.AutoFinanceService.transKeyLogs.Remove(p);
                        }
                    }
                    catch { }
                });
            }
            catch
            {

            }

        }

        /// <summary>
        /// Returns false without sending when not logged in. Otherwise it returns only whether the
        /// dropFinance frame was sent, not whether the server accepted it.
        /// </summary>
        public bool DropFinance(string mainPlanGuid, string apiCoinType)
        {
            if (!IsLogin)
            {
                return false;
            }

            var cmd = (short)RequestCommand.dropFinance;
            var requestId = this.GetRequestId(true);

            var dropFinanceReq = new DropFinanceReq()
            {
                planId = mainPlanGuid,
                apiCoinType = apiCoinType,
                merchantId = DynamicItems.CurrentUser.merchantId,
                userId = DynamicItems.CurrentUser.userId
            };
            var dataBytes = dropFinanceReq.ToBytes();
            // Frames the request with the same header arguments as every other sender here,
            // differing only in command and request id.
            var req_data = Parse.Req(cmd, 0, 1, requestId, dataBytes, "wins");
            bool sendSucceed = Send(req_data);
            var logText = string.Format("取消归集请求{0}，商户号：{1}", sendSucceed ? "发送成功" : "发送失败", DynamicItems.CurrentUser.merchantId.ToString());

            logger.Info(logText);

            return sendSucceed;
        }

        /// <summary>
        /// Dispatches one server frame by command. Every branch inside the try has its exceptions
        /// logged and swallowed, so one bad frame does not stop later frames from being handled.
        /// </summary>
        protected override void ParseCall(byte[] bytes, ResponsePacket response)
        {
            CommonResult result;
            CommonInfoFeild info = new CommonInfoFeild
            {
                ErrorID = 0
            };
            logger.DebugFormat("packCmd:{0}=>{1}", response.pack.Cmd, response.pack.Code);
            // An error frame is decoded as CommonResult and logged, then the method returns before
            // the switch. This decode is outside the try, so its exceptions reach the caller.
            if (response.pack.Code == ResponseCode.REQUEST_ERROR.responseCode)
            {
                //这里能解出来必须是解析的固定4个参数
                result = bytes.ToObject<CommonResult>();
                logger.ErrorFormat("packCmd:{0},packCode:{1},packMsg:{2}", response.pack.Cmd, result.resultCode, result.resultMsg);
                info.ErrorID = result.resultCode;
                info.ErrorMsg = result.resultMsg;
                // info is local and is dropped on return. Past this point info.ErrorID stays 0, so
                // the ErrorID == 0 checks below pass every time they are reached.
                return;
            }
            try
            {
                logger.InfoFormat("packCmd:{0},packCode:{1},data processing start!", response.pack.Cmd, response.pack.Code);

                switch ((ResponseCommand)response.pack.Cmd)
                {


                    // A receipt is matched by uid, and only uids recorded by TransactionOpetate
                    // with trancType 1 or 2 produce a log entry here.
                    case ResponseCommand.pullFinance:
                    case ResponseCommand.pullFinanceResult:
                        {
                            //main回执
                            RspCollectFeild collectFeild;
                            collectFeild = bytes.ToObject<RspCollectFeild>();
                            if (this.FinanceOperate.ContainsKey(collectFeild.uid))
                            {
                                // resultData carries the txid. An empty value or the literal text
                                // "null" is logged as a failed send.
                                if (!string.IsNullOrEmpty(collectFeild.resultData))
                                {
                                    if (collectFeild.resultData != "null")
                                    {
                                        // Add throws on a txid that is already present. The outer
                                        // catch then logs the exception, and the uid cleanup below
                                        // is skipped.
                                        this.FinanceMonitorTime.Add(collectFeild.resultData, DateTime.Now);
                                        this.FinanceMonitorStr.Add(collectFeild.resultData, FinanceOperate[collectFeild.uid] + "\r\nTXID：" + collectFeild.resultData);
                                        AutoFinanceGlobals.AutoFinanceService.AddLog(Methods.GetLanguage("AutoFinanceSendSucceed") + "\r\n" + FinanceOperate[collectFeild.uid] + "\r\nTXID：" + collectFeild.resultData, collectFeild.resultData, "");

                                        if (FinanceMonitorBases.ContainsKey(collectFeild.uid))
                                        {
                                            // The monitor record is passed on only when a txid
                                            // arrived, so failed sends are never monitored.
                                            AutoFinanceGlobals.AutoFinanceService.AddMonitor(FinanceMonitorBases[collectFeild.uid]);
                                        }
                                    }
                                    else
                                    {
                                        AutoFinanceGlobals.AutoFinanceService.AddLog(Methods.GetLanguage("AutoFinanceSendFailed") + "\r\n" + FinanceOperate[collectFeild.uid], "", "");
                                    }
                                }
                                else
                                {
                                    AutoFinanceGlobals.AutoFinanceService.AddLog(Methods.GetLanguage("AutoFinanceSendFailed") + "\r\n" + FinanceOperate[collectFeild.uid], "", "");
                                }
                            }
                            // The uid entries are removed whatever the outcome, which ends waiting
                            // for this operation even when resultData was empty.
                            if (this.FinanceOperate.ContainsKey(collectFeild.uid))
                            {
                                this.FinanceOperate.Remove(collectFeild.uid);
                            }
                            if (this.FinanceOperateTime.ContainsKey(collectFeild.uid))
                            {
                                this.FinanceOperateTime.Remove(collectFeild.uid);
                            }

                            if (FinanceMonitorBases.ContainsKey(collectFeild.uid))
                            {
                                FinanceMonitorBases.Remove(collectFeild.uid);
                            }
                        }
                        break;

                    // The final transaction result, matched by txid against entries added by the
                    // pullFinance receipt.
                    case ResponseCommand.pushTx:
                        {
                            //push回执
                            PushTransactionFeild pushFeild;
                            pushFeild = bytes.ToObject<PushTransactionFeild>();
                            if (pushFeild != null)
                            {
                                if (FinanceMonitorStr.ContainsKey(pushFeild.txId))
                                {
                                    string info_str;
                                    // Only status 2 counts as failure. Every other status is
                                    // logged as success.
                                    if (pushFeild.status == 2)
                                    {
                                        info_str = Methods.GetLanguage("AutoFinanceTransferFailed") + "\r\n" + FinanceMonitorStr[pushFeild.txId];
                                    }
                                    else
                                    {
                                        info_str = Methods.GetLanguage("AutoFinanceTransferSucceed") + "\r\n" + FinanceMonitorStr[pushFeild.txId];
                                    }
                                    AutoFinanceGlobals.AutoFinanceService.AddLog(info_str, "", pushFeild.txId);
                                }

                                // The txid entries are removed even when no text was stored, so a
                                // repeated push for the same txid logs nothing.
                                if (this.FinanceMonitorTime.ContainsKey(pushFeild.txId))
                                {
                                    this.FinanceMonitorTime.Remove(pushFeild.txId);

                                }
                                if (this.FinanceMonitorStr.ContainsKey(pushFeild.txId))
                                {
                                    this.FinanceMonitorStr.Remove(pushFeild.txId);

                                }

                            }
                        }
                        break;

                    // Replaces the stored collection thresholds for one wallet with the rows in
                    // this reply.
                    case ResponseCommand.financeSetting:
                        if (info.ErrorID == 0)
                        {
                            RspCashFinanceRechargeFeild financeSettingRsp;
                            financeSettingRsp = bytes.ToObject<RspCashFinanceRechargeFeild>();
                            if (financeSettingRsp != null)
                            {
                                // Rows for the wallet key in the reply are deleted. If that key is
                                // empty, rows for the current wallet's master key are deleted
                                // instead. Single quotes are doubled so the key stays a single SQL
                                // string literal.
                                if (!String.IsNullOrEmpty(financeSettingRsp.walletPubKey))
                                {
                                    var delSql = string.Format("delete from tb_zallevan_finance_address where walletPubKey = '{0}'", financeSettingRsp.walletPubKey.Replace("'", "''"));
                                    DynamicItems.SqliteDbService.OperateDataBase(delSql);
                                }
                                else if (DynamicItems.CurrentWallet != null)
                                {
                                    var delSql = string.Format("delete from tb_zallevan_finance_address where walletPubKey = '{0}'", (DynamicItems.CurrentWallet.WalletMasterPubKey ?? "").Replace("'", "''"));
                                    DynamicItems.SqliteDbService.OperateDataBase(delSql);
                                }

                                List<CashFinanceBase> cashFinanceBaseData = new List<CashFinanceBase>();
                                // Rows missing mainCoinType or coinType are dropped, and the rest
                                // get default limits before they are inserted.
                                financeSettingRsp.CashFinanceBaseData.ForEach(p =>
                                {
                                    if (!String.IsNullOrEmpty(p.mainCoinType) && !String.IsNullOrEmpty(p.coinType))
                                    {
                                        // An empty amountMax becomes "-1". Because of the else,
                                        // amountMin is defaulted to "0" only when amountMax was
                                        // present. For example, max "" with min "" gives max "-1"
                                        // and min still "".
                                        if (String.IsNullOrEmpty(p.amountMax))
                                        {
                                            p.amountMax = "-1";//无计算阈值
                                        }
                                        else if (String.IsNullOrEmpty(p.amountMin))
                                        {
                                            p.amountMin = "0";
                                            //无计算阈值
                                        }
                                        cashFinanceBaseData.Add(p);
                                    }
                                });
                                // Inserts all rows in one database transaction, and skips the
                                // insert when no row passed the filter. The delete above has
                                // already run either way.
                                if (cashFinanceBaseData.Count > 0)
                                {
                                    DynamicItems.SqliteDbService.InsertDataByTransaction(cashFinanceBaseData);
                                }
                            }

                        }
                        logger.InfoFormat("指令:{0},代码:{1},查询归集币种阈值回执处理完成！", response.pack.Cmd, response.pack.Code);

                        break;

                    case ResponseCommand.pushMessage:
                        //消息推送
                        if (info.ErrorID == 0)
                        {
                            PushMessage pushMessage;
                            pushMessage = bytes.ToObject<PushMessage>();
                            if (pushMessage != null)
                            {
                                // Only pushes with resultCode 200 are acted on, and DealNewMsg
                                // decides what each push type does.
                                if (pushMessage.resultCode == 200)
                                {
                                    DealNewMsg(pushMessage);
                                }
                            }

                        }
                        break;
                    case ResponseCommand.refblock:
                        if (info.ErrorID == 0)
                        {
                            RspRefBlock refFeild;
                            refFeild = bytes.ToObject<RspRefBlock>();
                            if (refFeild != null && refFeild.resultCode == 200)
                            {
                                // Replaces the cached reply for the reply's own apiCoinType, which
                                // is the main-coin form built by GetRefBlock.
                                if (DynamicItems.RspRefBlockDictionary.ContainsKey(refFeild.apiCoinType))
                                {
                                    DynamicItems.RspRefBlockDictionary.Remove(refFeild.apiCoinType);
                                }
                                DynamicItems.RspRefBlockDictionary.Add(refFeild.apiCoinType, refFeild);
                                DynamicItems.RspRefBlockDictionary = DynamicItems.RspRefBlockDictionary;
                                // Clearing the flag stops the every-tick refresh after the first
                                // successful reply for any one coin.
                                NeedRefreshRefBlock = false;
                            }
                        }
                        break;
                    case ResponseCommand.commonResult:
                        //通用，目前心跳包返回
                        break;
                    case ResponseCommand.reqFinancePre:
                        //归集预处理
                        {
                            var res = bytes.ToObject<RspCommonFeild>();
                            if (res != null && res.resultCode == 200)
                            {
                                // The state is set only while PrepareDealFinanceInfo still holds
                                // this request id. A reply arriving after the wait ended is
                                // ignored.
                                if (this.financePreparePairs.ContainsKey(response.pack.RequestId))
                                {
                                    this.financePreparePairs[response.pack.RequestId] = 1;
                                }
                            }
                            else
                            {
                                if (this.financePreparePairs.ContainsKey(response.pack.RequestId))
                                {
                                    this.financePreparePairs[response.pack.RequestId] = -1;
                                }
                            }
                        }
                        break;

                    case ResponseCommand.pushPermissionChanged:
                        //用户权限调整推送
                        GetFinanceRechargeSetting();
                        break;

                    case ResponseCommand.resOutLogin:
                        //强制退出 
                        if (info.ErrorID == 0)
                        {
                            var res = bytes.ToObject<RspCommonFeild>();
                            // Reports the result of a request to log out another terminal, then
                            // refreshes the online-device list whatever the result.
                            if (res.resultCode == 200)
                            {
                                this.MessageBoxEvent?.Invoke("ForceLoginoutTerminalSucceed", MessageFrmType.ccreate, MessageType.Info);
                            }
                            else
                            {
                                this.MessageBoxEvent?.Invoke("ForceLoginoutTerminalFailed", MessageFrmType.ccreate, MessageType.Error);
                            }

                            DynamicItems.LargeDataService.GetOnlineDevices();
                        }
                        break;
                    case ResponseCommand.resLoginout:
                        //被踢出 
                        if (info.ErrorID == 0)
                        {
                            var res = bytes.ToObject<RspCommonFeild>();
                            // Any result other than 200 or 404 sets ForceQuit, unless a forced
                            // quit is already pending.
                            if (res.resultCode != 200 && res.resultCode != 404 && !DynamicItems.GetForceQuit())
                            {
                                DynamicItems.ForceQuit = true;
                            }
                        }
                        break;



                    default:
                        break;
                }
                logger.InfoFormat("packCmd:{0},packCode:{1},data processing end!", response.pack.Cmd, response.pack.Code);

            }
            catch (Exception ex)
            {
                logger.InfoFormat("packCmd:{0},packCode:{1},data processing exception!exception message:{2}", response.pack.Cmd, response.pack.Code, ex.Message + ex.StackTrace);
                logger.ErrorFormat("packCmd:{0},packCode:{1},data processing exception!exception message:{2}", response.pack.Cmd, response.pack.Code, ex.Message + ex.StackTrace);

            }
        }

        /// <summary>
        /// Acts on a server push. Every handled type can only set ForceQuit, and each first checks
        /// that the push targets the current session.
        /// </summary>
        private void DealNewMsg(Zallevan.BaseCores.Commons.PushMessage pushMessage)
        {
            switch (pushMessage.type)
            {
                case (int)PushType.PUSH_TYPE_LOGOUT:
                    // A logout push must name the current merchant and user, and its resultData
                    // must equal this device's guid exactly.
                    if (DynamicItems.CurrentUser == null || DynamicItems.CurrentUser.merchantId != pushMessage.merchantId || DynamicItems.CurrentUser.userId != pushMessage.userId || pushMessage.resultData != DynamicItems.MacDevice.deviceGuid)
                    {
                        //强制退出接收
                        break;
                    }
                    if (!DynamicItems.GetForceQuit())
                    {
                        DynamicItems.ForceQuit = true;
                    }
                    break;
                case (int)PushType.PUSH_TYPE_FORCELOGOUT:
                    // Unlike the plain logout, an empty resultData here applies to every device of
                    // the user.
                    if (DynamicItems.CurrentUser == null || DynamicItems.CurrentUser.merchantId != pushMessage.merchantId || DynamicItems.CurrentUser.userId != pushMessage.userId || (!string.IsNullOrEmpty(pushMessage.resultData) && pushMessage.resultData != DynamicItems.MacDevice.deviceGuid))
                    {
                        //被强制退出接收
                        break;
                    }
                    if (!DynamicItems.GetForceQuit())
                    {
                        DynamicItems.ForceQuit = true;
                    }
                    break;
                case (int)PushType.PUSH_TYPE_FREECHANGEDEVICE:
                    // No device check is made, so any push of this type for the current merchant
                    // and user sets ForceQuit.
                    if (DynamicItems.CurrentUser == null || DynamicItems.CurrentUser.merchantId != pushMessage.merchantId || DynamicItems.CurrentUser.userId != pushMessage.userId || DynamicItems.GetForceQuit())
                    {
                        break;
                    }
                    if (!DynamicItems.GetForceQuit())
                    {
                        DynamicItems.ForceQuit = true;
                    }
                    break;

                case (int)PushType.PUSH_TYPE_MERCHANT_DELETED:
                    // Only the merchant id is compared, so every user of a deleted merchant is
                    // made to quit.
                    if (DynamicItems.CurrentUser != null && DynamicItems.CurrentUser.merchantId == pushMessage.merchantId && !DynamicItems.GetForceQuit())
                    {
                        //商户账户被删除时重启客户端被挤开
                        DynamicItems.ForceQuit = true;
                    }

                    break;

                case (int)PushType.PUSH_TYPE_USER_NOTAUTH:
                    // Uses the same merchant, user and device matching as the forced logout. A
                    // matching push sets ForceQuit.
                    if (DynamicItems.CurrentUser == null || DynamicItems.CurrentUser.merchantId != pushMessage.merchantId || DynamicItems.CurrentUser.userId != pushMessage.userId || (!string.IsNullOrEmpty(pushMessage.resultData) && pushMessage.resultData != DynamicItems.MacDevice.deviceGuid) || DynamicItems.GetForceQuit())
                    {
                        //商户账户被紧急冻结
                        break;
                    }
                    if (!DynamicItems.GetForceQuit())
                    {
                        DynamicItems.ForceQuit = true;
                    }
                    break;
                case (int)PushType.PUSH_TYPE_USER_AUTH:
                    // Both the freeze and unfreeze pushes end the session the same way once they
                    // match.
                    if (DynamicItems.CurrentUser == null || DynamicItems.CurrentUser.merchantId != pushMessage.merchantId || DynamicItems.CurrentUser.userId != pushMessage.userId || (!string.IsNullOrEmpty(pushMessage.resultData) && pushMessage.resultData != DynamicItems.MacDevice.deviceGuid) || DynamicItems.GetForceQuit())
                    {
                        //商户账户被解除紧急冻结
                        break;
                    }
                    if (!DynamicItems.GetForceQuit())
                    {
                        DynamicItems.ForceQuit = true;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sends a pre-processing request and blocks the calling thread until its reply is recorded
        /// or the wait runs out.
        /// </summary>
        public bool PrepareDealFinanceInfo(FinancePreDealReq financePreData)
        {
            if (!this.IsLogin)
            {
                return false;
            }
            var dataBytes = financePreData.ToBytes();
            var requestId = this.GetRequestId(true);
            var req_data = Parse.Req((short)RequestCommand.reqFinancePre, 0, 1, requestId, dataBytes, "wins");
            // The entry is added before sending, so a fast reply already finds its request id in
            // ParseCall.
            this.financePreparePairs.Add(requestId, 0);
            bool sendSucceed = this.Send(req_data);
            logger.Info("归集计划预处理请求" + (sendSucceed ? "发送成功" : "发送失败") + "，商户号：" + DynamicItems.CurrentUser.merchantId.ToString() + "，账户名：，指令：" + (short)RequestCommand.reqFinancePre);
            if (!sendSucceed)
            {
                this.financePreparePairs.Remove(requestId);
                return sendSucceed;
            }
            var timeout = 0;
            // Polls up to 100 times at 100 ms, which gives a wait of about ten seconds.
            while (this.financePreparePairs[requestId] == 0 && timeout < 100)
            {
                timeout++;
                Thread.Sleep(100);
            }
            // Only a 200 reply gives true. A failure reply or a timeout still at 0 gives false,
            // and the entry is removed on every path.
            if (this.financePreparePairs[requestId] == 1)
            {
                this.financePreparePairs.Remove(requestId);
                return true;
            }
            this.financePreparePairs.Remove(requestId);
            return false;
        }

        /// <summary>
        /// Sends one collection heartbeat and reports only whether the frame was sent. No reply is
        /// waited for here.
        /// </summary>
        public bool FinanceHeatBeat(FinanceHeartBeatReq financeHeart)
        {
            if (!this.IsLogin)
            {
                return false;
            }
            var dataBytes = financeHeart.ToBytes();
            var requestId = this.GetRequestId(true);
            var req_data = Parse.Req((short)RequestCommand.financeHeartBeat, 0, 1, requestId, dataBytes, "wins");
            bool sendSucceed = this.Send(req_data);
            logger.Info("归集心跳请求" + (sendSucceed ? "发送成功" : "发送失败") + "，商户号：" + DynamicItems.CurrentUser.merchantId.ToString() + "，账户名：，指令：" + (short)RequestCommand.financeHeartBeat);
            return sendSucceed;
        }


        /// <summary>
        /// Needs both a current wallet and a login. The reply is handled by the financeSetting case
        /// of ParseCall.
        /// </summary>
        public bool GetFinanceRechargeSetting()
        {
            RequestCommand cmd = RequestCommand.financeSetting;
            if (DynamicItems.CurrentWallet == null)
            {
                return false;
            }
            if (!IsLogin)
            {
                return false;
            }

            var rechargeSettingReq = new ReqFinanceRechargeFeild()
            {
                merchantId = DynamicItems.CurrentUser.merchantId,
                walletPubKey = DynamicItems.CurrentWallet.WalletMasterPubKey,
            };
            return SendDataToService(rechargeSettingReq, (short)cmd, this, "QueryColletionSetting");
        }

        /// <summary>
        /// Requests reference-block data for each wallet coin that matches. Because &amp;&amp;
        /// binds tighter than ||, the Used and Checked flags are required only for CoinGroup 10004,
        /// 10005 and 10006.
        /// </summary>
        public void GetRefBlockInfo()
        {
            if (!IsLogin)
            {
                return;
            }
            if (DynamicItems.CurrentWallet != null && DynamicItems.CurrentWallet.CoinDatas != null)
            {
                DynamicItems.CurrentWallet.CoinDatas.ForEach(s =>
                {
                    // Any coin with CoinGroup 10010, with ApiCoinType "133@133", or whose
                    // AutoCoinSettings entry has reserved == 3 is requested regardless of Used or
                    // Checked.
                    if (s.Used && s.Checked && (s.CoinGroup == 10004 || s.CoinGroup == 10005 || s.CoinGroup == 10006) || (s.CoinGroup == 10010 || s.ApiCoinType == "133@133" || DynamicItems.AutoCoinSettings.ContainsKey(s.ApiCoinType) && DynamicItems.AutoCoinSettings[s.ApiCoinType].reserved == 3))
                    {
                        GetRefBlock(s.ApiCoinType);//币种类型
                    }
                });
            }
        }

        /// <summary>
        /// Requests data for the coin's main chain. For example, "A@B" is sent as "A@A", and a
        /// value with no '@' is used twice as it stands.
        /// </summary>
        public bool GetRefBlock(string apiCoinType)
        {
            string mainCoinType = apiCoinType.Split('@')[0];
            RequestCommand cmd = RequestCommand.refblock;
            if (!IsLogin)
            {
                return false;
            }

            var refBlockReq = new ReqRefBlock()
            {
                merchantId = DynamicItems.CurrentUser.merchantId,
                apiCoinType = mainCoinType + "@" + mainCoinType
            };
            var requestId = GetRequestId(true);
            return SendDataToService(refBlockReq, (short)cmd, this, "QueryRefInfo", requestId);
        }

        /// <summary>
        /// Builds and sends a collection transaction. For trancType 1 or 2, it records the
        /// operation so ParseCall can match the receipt and later the txid result.
        /// </summary>
        public bool TransactionOpetate(string settingGuid, ExchangeAssress ExchangeAssressData, string signTxStr, CoinData coinData, string fromAddress, SendBuilder sendBuilder, List<string> ToAddress = null, int trancType = 0, string mainPlanGuid = "", bool transferBySmart = false, string message = "")
        {
            RequestCommand cmd = RequestCommand.pullFinance;
            // The request id is taken before the login check, so a call that is not logged in
            // still uses up an id.
            var requestId = GetRequestId(true);
            string planId = mainPlanGuid;

            if (!IsLogin)
            {
                return false;
            }

            SendTag sendTag = new SendTag();
            string send_build;

            // Only the two token groups get the source address and coin types set and added to the
            // build list. Other groups serialize the list as SendTag creates it.
            if (coinData.CoinGroup == (int)MainCoinGroup.TRC_TOKEN_20 || coinData.CoinGroup == (int)MainCoinGroup.ERC_TOKEN_20)//合约币种
            {
                sendBuilder.address = fromAddress; //这里补充上输入的源地址 设置费用
                sendBuilder.mainCoinType = coinData.MainCoinType;
                sendBuilder.coinType = coinData.CoinType;

                sendTag.sendBuilders.Add(sendBuilder);
            }
            send_build = Newtonsoft.Json.JsonConvert.SerializeObject(sendTag.sendBuilders);

            ReqTransactionFeild request = new ReqTransactionFeild(planId);
            request.transferBySmartContract = (transferBySmart ? 2 : 0);//添加智能合约归集
            request.trxSourceOrderId = "";
            // The amount is also parsed as a BigDecimal below for the monitor record, so an amount
            // that does not parse throws before anything is sent.
            request.tradeAmount = sendBuilder.amount;//内容需重复不能改动
            request.sendBuild = send_build;
            request.apiCoinType = coinData.ApiCoinType;
            request.tradeFlag = signTxStr;//待签名base64 提交 signTxStr;
            request.merchantId = DynamicItems.CurrentUser.merchantId;
            request.userId = DynamicItems.CurrentUser.userId;
            request.walletPubKey = DynamicItems.CurrentWallet.WalletMasterPubKey;
            request.businessType = (int)TransactionType.collect;
            request.tradeMemo = "";
            // trancType selects the prefix of tradeApplyData, and any other value leaves it as the
            // constructor set it.
            if (trancType == 0)
            {
                request.tradeApplyData = "000000";
            }
            else if (trancType == 1)
            {
                request.tradeApplyData = "111111";
            }
            else if (trancType == 2)
            {
                request.tradeApplyData = "222222";
            }

            // Each destination is appended after an '@'. For example, trancType 1 with ["a", "b"]
            // gives "111111@a@b".
            if (ToAddress != null && ToAddress.Count > 0)
            {
                ToAddress.ForEach(p =>
                {
                    request.tradeApplyData = request.tradeApplyData + "@" + p;
                });
            }

            string addresses = "";
            // Joins the exchange addresses with '@', so ["x", "y", "z"] becomes "x@y@z".
            ExchangeAssressData.addresses.ForEach(p =>
            {
                addresses += (addresses == "" ? p : "@" + p);
            });
            request.addresses = addresses;
            // The uid must stay set before SendDataToService serializes the request, because the
            // receipt is matched on it.
            request.uid = Guid.NewGuid().ToString();
            // trancType 0 records nothing, so ParseCall ignores the receipt of such a send because
            // its uid is not found.
            if (trancType == 1 || trancType == 2)//非线下归集时记录交易状态
            {
                // The uid is a new Guid, so these ContainsKey checks do not match in practice, and
                // each Add records a new entry.
                if (FinanceOperate.ContainsKey(request.uid))
                {

                }
                else
                {
                    FinanceOperate.Add(request.uid, message);
                }
                if (FinanceOperateTime.ContainsKey(request.uid))
                {

                }
                else
                {
                    FinanceOperateTime.Add(request.uid, DateTime.Now);
                }
                // The record starts in the wait-for-confirmation state with the plan, setting and
                // amount. It is handed to AddMonitor only once a txid arrives.
                FinanceMonitorBase operateLog = new FinanceMonitorBase(planId, settingGuid, (int)FinanceStatus.FINANCE_WAIT_CONFIRM, Deveel.Math.BigDecimal.Parse(sendBuilder.amount));
                if (FinanceMonitorBases.ContainsKey(request.uid))
                {
                }
                else
                {
                    FinanceMonitorBases.Add(request.uid, operateLog);
                }
            }

            bool sendSucceed = this.SendDataToService(request, (short)cmd, this, "SendTransactionData", requestId);

            // A failed send drops the records, so nothing is left waiting for a receipt until the
            // hourly purge.
            if (!sendSucceed)
            {
                if (FinanceOperate.ContainsKey(request.uid))
                {
                    FinanceOperate.Remove(request.uid);
                }
                if (FinanceOperateTime.ContainsKey(request.uid))
                {
                    FinanceOperateTime.Remove(request.uid);
                }
                if (FinanceMonitorBases.ContainsKey(request.uid))
                {
                    FinanceMonitorBases.Remove(request.uid);
                }
            }

            return sendSucceed;
        }


        /// <summary>
        /// Shared sender: serializes the request, frames it, sends it through baseService, then
        /// reports the result both as a state text and in the log.
        /// </summary>
        private bool SendDataToService<T>(T request, short cmd, AutoFinanceBaseService baseService, string key, int reqId = -1)
        {
            string requestName = Methods.GetLanguage(key);
            {
                int requestId = reqId;
                // -1 means no id was supplied, so a new one is taken from the same service that
                // will send the frame.
                if (reqId == -1)
                {
                    requestId = baseService.GetRequestId(true);
                }
                var dataBytes = request.ToBytes();
                var req_data = Parse.Req(cmd, 0, 1, requestId, dataBytes, "wins");
                bool sendSucceed = baseService.Send(req_data);

                // Both outcomes use the same localized request name, which is why key is resolved
                // once before sending.
                if (sendSucceed)
                {
                    baseService.BaseServiceStateStrChanged?.Invoke(Methods.GetLanguage("RequestSenducceed", requestName));
                    baseService.logger.Info(Methods.GetLanguage("RequestSenducceed", requestName) + " ，mechantId：" + DynamicItems.CurrentUser.merchantId.ToString() + "，cmd：" + cmd.ToString());
                }
                else
                {

                    baseService.BaseServiceStateStrChanged?.Invoke(Methods.GetLanguage("RequestSendFailed", requestName));
                    baseService.logger.Info(Methods.GetLanguage("RequestSendFailed", requestName) + " ，mechantId：" + DynamicItems.CurrentUser.merchantId.ToString() + "，cmd：" + cmd.ToString());
                }

                return sendSucceed;
            }
        }
    }
}

/*
 * Runs the admin-side client service for a merchant wallet. It builds request packets for user,
 * wallet, address, balance, proxy, finance and transaction operations, sends them, and handles the
 * server replies in one ParseCall switch keyed by command. Two timers drive polling: the inherited
 * ServiceTimer handler picks work by a tick counter, and a private 30-second timer refreshes proxy
 * addresses and retries the base user and wallet queries. Requests that need follow-up store state
 * in private dictionaries keyed by request id, and the matching reply reads and removes it. Flags
 * on DynamicItems.WalletOperateBase pass control between senders, replies and polls. Results are
 * written to SQLite and to DynamicItems collections, and those collections are reassigned to
 * themselves to notify listeners.
 */
using Deveel.Math;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.DataUtils;
using Zallevan.BaseCores.DeEncrypt;
using Zallevan.BaseCores.Entitys;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Entitys.TcpEntity;
using Zallevan.BaseCores.Globals;

namespace Zallevan.BaseCores.Services
{
    /// <summary>
    /// 管理后台 业务
    /// </summary>
    public class ManagerService : BaseService
    {
        /// <summary>
        /// Backing field for ManagerServiceTimer. It stays null until the property is first read,
        /// which happens in the constructor. It is the only timer this class creates itself.
        /// </summary>
        private System.Timers.Timer managerServiceTimer;
        /// <summary>
        /// Counts ServiceTimer ticks, but only those that arrive after login. It starts at zero and
        /// only grows, and nothing in this class resets it. After a logout and a new login the
        /// 20/2/5 schedule continues from the old count rather than starting over.
        /// </summary>
        private int serviceTimerTicks = 0;
        /// <summary>
        /// Set to true by an OK contract-info reply, even when that reply lists no coins. This
        /// class sets the flag but never clears it.
        /// </summary>
        public bool hasGetSupportCoin = false;
        /// <summary>
        /// Set when a user-details reply about the logged-in user succeeds. While it is false,
        /// every fifth ServiceTimer tick asks for that user's details again. This class never
        /// resets it, so after one success the details are refreshed only by explicit calls.
        /// </summary>
        public bool hasGetCurrentUserSupportCoin = false;
        /// <summary>
        /// Cleared by QueryUserInfo before each send and set only by an OK resQueryUserInfo reply.
        /// The 30-second timer keeps calling QueryUserInfo while it is false.
        /// </summary>
        private bool queryBaseUserSucceed = false;//是否已查询用户基础信息
        /// <summary>
        /// Works like queryBaseUserSucceed, for QueryWalletBaseInfo and the resQueryWallet reply.
        /// The two flags are independent, so one query can keep retrying after the other has
        /// succeeded.
        /// </summary>
        private bool queryBaseWalletSucceed = false;//是否已查询钱包基础信息

        /// <summary>
        /// Signature of the export callback. The argument carries the coin type, the caller's guid,
        /// the address index and the address that the server confirmed.
        /// </summary>
        public delegate void OnExportChildEventHandler(ExportPrivateKey exportPrivateKey);
        /// <summary>
        /// Raised from the resCreateChildPath case only when the locally derived address equals the
        /// server's address. A mismatch shows a message instead, and the event is not raised.
        /// </summary>
        public OnExportChildEventHandler OnExportChildEvent;
        /// <summary>
        /// Pending child-address requests. CreateChildPath adds them and the reply handler removes
        /// them. Each entry ties a request id to the coin data and the caller's guid.
        /// </summary>
        private List<CoinDataEx> createChildPathOperation;

        /// <summary>
        /// Counts ticks of the 30-second timer from the moment the service is created, whether or
        /// not anyone is logged in. Only its remainder by 4 is used.
        /// </summary>
        private int managerTimerTicks = 0;
        /// <summary>
        /// Maps a request id to the operateType passed to AddOrAlterUserInfo or OperateWalletInfo.
        /// The reply reads 0 as an add and any other value as an alter, then removes the entry.
        /// Both the user and wallet replies share this dictionary, which is safe only because
        /// request ids are not reused.
        /// </summary>
        private Dictionary<int, int> AddOrAlterTypeDictionary = new Dictionary<int, int>();
        /// <summary>
        /// Maps a request id to the wallet-binding text "masterKey@walletPubKey". OperateWalletInfo
        /// fills it for the current user's own wallet. QueryUserDatails fills it when it is given a
        /// keyStore, and a successful detail reply about the current user consumes it.
        /// </summary>
        private Dictionary<int, string> AddAlterWalletDictionary = new Dictionary<int, string>();

        /// <summary>
        /// A set of request ids for collection and recharge sends. Key and value are the same id,
        /// and only membership is tested. TransactionOpetate adds an entry, and the resTransaction
        /// reply or a failed local send removes it.
        /// </summary>
        private Dictionary<int, int> FinanceOperate = new Dictionary<int, int>();

        /// <summary>
        /// The withdrawal applications covered by each pending transaction request. On success the
        /// reply writes the txid onto them. On failure it returns them to Pending and clears their
        /// check entries.
        /// </summary>
        private Dictionary<int, List<RspTsaApplicationFeild>> RspTsaApplicationDictionary =
            new Dictionary<int, List<RspTsaApplicationFeild>>();

        /// <summary>
        /// The local history rows of each pending send. On success they receive the txid and are
        /// inserted into SQLite. On failure they are discarded without being stored.
        /// </summary>
        private Dictionary<int, List<GeneralTransaction>> RspGeneralTransactionDictionary =
            new Dictionary<int, List<GeneralTransaction>>();

        /// <summary>
        /// Outputs locked by a pending BTC or XRP send, keyed by request id. The failure path uses
        /// them to rebuild the "txid@indexNo" keys it must unlock.
        /// </summary>
        private Dictionary<int, List<LockedUtxo>> PreliminaryUtxosDictionary = new Dictionary<int, List<LockedUtxo>>();

        /// <summary>
        /// Coin type and source address of a pending EOS send. No lock is involved. The entry only
        /// steers the failure reply into the EOS-specific error message.
        /// </summary>
        private Dictionary<int, EosExchange> PreliminaryEosDictionary = new Dictionary<int, EosExchange>();

        /// <summary>
        /// The single account lock of a pending ETH or BCH send, keyed by request id. The failure
        /// path rebuilds the "address@nonce" key from it.
        /// </summary>
        private Dictionary<int, LockedAmount> EthPreliminaryUtxosDictionary = new Dictionary<int, LockedAmount>();

        /// <summary>
        /// 构造
        /// </summary>
        public ManagerService()
        {
            // Attaches the tick schedule in ServiceTimer_Elapsed to the inherited ServiceTimer.
            // This constructor does not start that timer or set its interval.
            ServiceTimer.Elapsed += ServiceTimer_Elapsed;
            // Reading ManagerServiceTimer creates the 30-second timer and attaches its handler on
            // first access. Start then runs it from construction onward, even before any login.
            ManagerServiceTimer.Start();
        }

        /// <summary>
        /// Handles ticks of the inherited ServiceTimer. The signature matches
        /// System.Timers.Timer.Elapsed, which is raised on a thread-pool thread rather than the
        /// thread that created the service.
        /// </summary>
        private void ServiceTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Nothing runs until login, and serviceTimerTicks does not advance before then.
            if (!HasLogin) return;
            // Each tick picks its work by serviceTimerTicks's remainder. Every 20th tick retries the
            // failed root-key syncs. Other even ticks refresh amounts and the finance settings.
            // Every 5th tick, including the 20th, polls addresses, balances, applications and
            // history.
            serviceTimerTicks++;
            // Because of the else-if, a tick divisible by 20 skips the even-tick work. For
            // example, tick 20 runs the root retry and the mod-5 block, but not InitAddressAmount.
            if (serviceTimerTicks % 20 == 0)
            {
                // Each FailedRootDictionary entry carries what a root-key sync needs: the wallet
                // public key, the coin public key and the apiCoinType. A null or empty dictionary
                // skips this block.
                if (DynamicItems.FailedRootDictionary != null && DynamicItems.FailedRootDictionary.Count > 0)
                {
                    // Keys collected here are removed only after the foreach has finished.
                    List<string> failedRootDictionary = new List<string>();
                    foreach (var coin in DynamicItems.FailedRootDictionary)
                    {
                        // If the address table already holds rows under this parent key, the key
                        // reached the server. The entry is then dropped instead of being resent.
                        var sql = @"select count(*) from tb_zallevan_address_position where parentPubkey = '" +
                                  EscapeSql(coin.Value.CoinPubKey) + "' and apiCoinType = '" + EscapeSql(coin.Value.apiCoinType) + "'";
                        // GetExistsOrNotData is asked whether the count query finds any row. A
                        // false answer means no child address is stored yet under this parent key,
                        // so the sync is resent and the entry kept for the next twentieth tick.
                        if (!DynamicItems.SqliteDbService.GetExistsOrNotData(sql))
                        {
                            // The entry is not removed after resending. It stays until a later
                            // check finds address rows for the key, so an unanswered sync is
                            // resent every twenty ticks.
                            UpdateCoinPubKeyToService(coin.Value.WalletPubKey, coin.Value.CoinPubKey, coin.Value.apiCoinType);
                        }
                        else
                        {
                            failedRootDictionary.Add(coin.Key);
                        }
                    }
                    // Keys are removed after the loop, because removing from FailedRootDictionary
                    // while enumerating it would throw.
                    failedRootDictionary.ForEach(q =>
                    {
                        DynamicItems.FailedRootDictionary.Remove(q);
                    });
                }
            }
            else if (serviceTimerTicks % 2 == 0)
            {
                // needInitAmount asks for the in-memory address amounts to be rebuilt. The
                // resGetWalletPath case clears it when it runs InitAddressAmount itself, which
                // prevents a second rebuild here.
                if (DynamicItems.WalletOperateBase.needInitAmount)
                {
                    Methods.InitAddressAmount("");
                }
                // The resSynProxyRecharge reply clears needQueryFinance, so this request is
                // repeated on every even tick (except multiples of 20) until that reply has been
                // handled.
                if (DynamicItems.WalletOperateBase.needQueryFinance)
                {
                    GetFinanceRechargeSetting();
                }
            }
            if (serviceTimerTicks % 5 == 0)
            {
                // GetWalletAddress and GetApplyData return at once unless their own flags are set.
                // GetWalletAmount and GetAllTransactionData send only for coins whose per-coin
                // flags are set. On an idle tick most of these calls therefore send nothing.
                GetWalletAddress();
                GetWalletAmount();
                GetApplyData();
                GetAllTransactionData();
                // Retried on every fifth tick until a details reply about the logged-in user
                // succeeds.
                if (!hasGetCurrentUserSupportCoin)
                    QueryUserDatails(DynamicItems.CurrentUser.userId);
            }
        }

        /// <summary>
        /// SQL 字符串转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubling single quotes keeps a value inside its SQL string literal. For example,
            // ab'c becomes ab''c. Null is turned into an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 管理服务后台线程
        /// </summary>
        private System.Timers.Timer ManagerServiceTimer
        {
            get
            {
                // Lazy creation happens once, so repeated reads of the property return the same
                // timer. Its Elapsed handler is attached only at creation and never twice.
                if (managerServiceTimer == null)
                {
                    managerServiceTimer = new System.Timers.Timer();
                    // The interval is 30 seconds, and it is independent of ServiceTimer, which
                    // drives ServiceTimer_Elapsed.
                    managerServiceTimer.Interval = 30 * 1000;
                    managerServiceTimer.Elapsed += managerServiceTimer_Elapsed;
                }
                return managerServiceTimer;
            }
        }

        /// <summary>
        /// 生成新地址的提示信息
        /// </summary>
        public List<CoinDataEx> CreateChildPathOperation
        {
            get
            {
                // The getter never returns null. Assigning null through the setter is allowed, and
                // the next read then creates a fresh empty list, which drops any pending entries.
                if (createChildPathOperation == null)
                    createChildPathOperation = new List<CoinDataEx>();
                return createChildPathOperation;
            }
            set { createChildPathOperation = value; }
        }

        /// <summary>
        /// 创建地址
        /// </summary>
        /// <param name="coinData">币种地址</param>
        /// <param name="guid">报文guid</param>
        /// <param name="alias">别名</param>
        /// <returns></returns>
        public bool CreateChildPath(CoinData coinData, string guid = "", string alias = "")
        {
            // When not logged in, nothing is recorded and false is returned. No pending entry is
            // created for a request that was never sent.
            if (!IsLogin) return false;
            // The request names the chain by MainCoinType and identifies the parent key by
            // coinPubKey. The reply carries the new index, and the reply handler derives the
            // address again from that index and the same parent key.
            ReqCreateChildPathFeild req = new ReqCreateChildPathFeild
            {
                coinType = coinData.MainCoinType,
                alias = alias,
                walletPublicKey = DynamicItems.CurrentWallet.WalletMasterPubKey,
                merchantId = DynamicItems.CurrentUser.merchantId,
                coinPubKey = coinData.CoinPubKey,
            };
            byte[] bytes = Serializer<ReqCreateChildPathFeild>.ToBytes(req);
            // This requestId is used both as the packet id and as the key of the pending entry.
            // The reply's RequestId finds the entry through it.
            int requestId = GetRequestId(true);
            // The pending entry is recorded before sending, so the resCreateChildPath reply can
            // match it by requestId. The entry stays in the list even if Send returns false.
            CreateChildPathOperation.Add(new CoinDataEx() { RequestId = requestId, OpCoinData = coinData, Guid = guid });
            // The packet is built with the resCreateChildPath command, so the reply is handled in
            // the resCreateChildPath case of ParseCall.
            byte[] package = Parse.Req((short)TransactionCmd.resCreateChildPath, 0, 1, requestId, bytes, "wins");

            // The send result is logged and returned. No retry happens here, and a pending entry
            // for a failed send stays in CreateChildPathOperation.
            bool result = Send(package);
            logger.Info("请求新子路径（地址）信息" + (result ? "发送成功" : "发送失败") +
                        "，商户号：" + DynamicItems.CurrentUser.merchantId + "，币种：" + coinData.ApiCoinType + "，钱包公钥：" +
                        coinData.CoinPubKey + "，指令：" + (short)TransactionCmd.resCreateChildPath);
            return result;
        }

        /// <summary>
        /// 请求修改地址别名
        /// </summary>
        /// <param name="mainCoinType"></param>
        /// <param name="address"></param>
        /// <param name="alias"></param>
        /// <returns></returns>
        public bool AlterPathAlias(string mainCoinType, string address, string alias)
        {
            if (!IsLogin) return false;

            // No pending state is stored for an alias change. The reqAlterPathAlias reply needs no
            // request id: on success it refetches addresses and shows a message.
            ReqAlterPathAliasFeild req = new ReqAlterPathAliasFeild();
            req.coinType = mainCoinType;
            req.alias = alias;
            req.address = address;
            req.merchantId = DynamicItems.CurrentUser.merchantId;

            byte[] bytes = Serializer<ReqAlterPathAliasFeild>.ToBytes(req);
            int requestId = GetRequestId(true);
            // The command code is reqAlterPathAlias, the same code the reply case switches on.
            byte[] package = Parse.Req((short)TransactionCmd.reqAlterPathAlias, 0, 1, requestId, bytes, "wins");

            bool result = Send(package);
            logger.Info("修改地址别名" + (result ? "发送成功" : "发送失败") +
                        "，商户号：" + DynamicItems.CurrentUser.merchantId + "，币种：" + mainCoinType + "，地址：" +
                        address + "，指令：" + (short)TransactionCmd.reqAlterPathAlias);
            return result;
        }

        /// <summary>
        /// Handles the private 30-second timer. It runs from construction onward, so it also ticks
        /// while logged out.
        /// </summary>
        private void managerServiceTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The counter advances even before login. Every 4th tick (about 2 minutes at 30 s)
            // refreshes proxy addresses, and that call checks login itself.
            managerTimerTicks++;

            if (managerTimerTicks % 4 == 0)
            {
                // Sends one GetProxyAddress request for each Used coin of the current wallet. With
                // no current wallet nothing is sent.
                GetAllProxyAddressData();
            }
            if (!HasLogin) return;
            // The base user and wallet info are queried again on every tick until a successful
            // reply sets these flags.
            if (!queryBaseUserSucceed) QueryUserInfo();
            // The two retries are independent. For example, if only the wallet reply succeeded,
            // the next tick sends QueryUserInfo alone.
            if (!queryBaseWalletSucceed) QueryWalletBaseInfo();
        }

        /// <summary>
        /// 设置归集地址
        /// </summary>
        /// <param name="cashFinance"></param>
        /// <returns></returns>
        public bool SetFinanceAddress(CashFinanceBase cashFinance)
        {
            short opCmd = (short)TransactionCmd.resSynProxyFinance;
            if (!IsLogin) return false;
            // The reply arrives under resSynProxyFinance. On success it stores the returned
            // collection setting in SQLite and sets needQueryFinance, so the next even
            // ServiceTimer tick fetches the full list.
            return Methods.SendDataToService<CashFinanceBase>(cashFinance, opCmd, this, "向服务器发起归集地址配置", "", -1);
        }

        /// <summary>
        /// Handles one reply. bytes is the payload, and response.pack holds the command, response
        /// code and request id. Each case deserializes the payload into its own reply type, and the
        /// request id links it back to state stored by the sending method.
        /// </summary>
        protected override void ParseCall(byte[] bytes, ResponsePacket response)
        {
            CommonResult commResult;
            // opRes holds an error id and message for this reply. A nonzero ErrorID means the
            // server reported REQUEST_ERROR.
            CommonInfoFeild opRes = new CommonInfoFeild() { ErrorID = 0 };
            logger.DebugFormat("packCmd:{0}=>{1}", response.pack.Cmd, response.pack.Code);
            // A REQUEST_ERROR reply carries a CommonResult payload. Its code and message are
            // copied into opRes and no command handler runs.
            if (response.pack.Code == ResponseCode.REQUEST_ERROR.responseCode)
            {
                commResult = Serializer<CommonResult>.ToObject(bytes);
                logger.ErrorFormat("packCmd:{0},packCode:{1},packMsg:{2}", response.pack.Cmd, commResult.resultCode, commResult.resultMsg);
                opRes.ErrorID = commResult.resultCode;
                opRes.ErrorMsg = commResult.resultMsg;
            }
            else
            {
                // The try covers the whole switch. An exception in any case is logged with the
                // command and code, and the rest of that case is skipped. Nothing is retried, and
                // any pending entries it did not reach stay in their dictionaries.
                try
                {
                    logger.InfoFormat("packCmd:{0},packCode:{1},data processing start!", response.pack.Cmd,
                        response.pack.Code);
                    // Commands without a case pass through with only the start and end log lines.
                    switch ((TransactionCmd)response.pack.Cmd)
                    {
                        case TransactionCmd.resCreateUserInfo: //处理用户管理添加或修改返回信息
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    // The payload is read as RspCommonFeild, and only resultCode
                                    // decides success. resultMsg and resultData are only shown on
                                    // failure.
                                    var commonFeild = Serializer<RspCommonFeild>.ToObject(bytes);
                                    if (commonFeild != null)
                                    {
                                        string AddOrAlterStr = "新增";
                                        // The add/alter flag stored by AddOrAlterUserInfo is
                                        // consumed once. Without a stored entry the message
                                        // defaults to "新增".
                                        if (AddOrAlterTypeDictionary.ContainsKey(response.pack.RequestId))
                                        {
                                            AddOrAlterStr = AddOrAlterTypeDictionary[response.pack.RequestId] == 0 ? "新增" : "修改";
                                            AddOrAlterTypeDictionary.Remove(response.pack.RequestId);
                                        }

                                        // On success the user list, the wallet list and the
                                        // current user's details are all queried again, so the
                                        // stored copies reflect the change.
                                        if (commonFeild.resultCode == (int)ApiResCode.Ok)
                                        {
                                            QueryUserInfo();
                                            QueryWalletBaseInfo();
                                            QueryUserDatails(DynamicItems.CurrentUser.userId);
                                            // The localized text contains "新增或修改", which is
                                            // replaced by the add or alter word chosen above. An
                                            // add therefore shows the add wording and an alter the
                                            // alter wording.
                                            MessageBoxEvent?.Invoke(Methods
                                                .GetBaseMessageStr(StaticItems.LanguageCmd
                                                    .AddOrAlterUserInfoSucceed).Replace("新增或修改", AddOrAlterStr));
                                            logger.InfoFormat(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.AddOrAlterUserInfoSucceed));
                                        }
                                        else
                                        {
                                            logger.InfoFormat(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.AddOrAlterUserInfoFailed) +
                                                              string.Format("resutCode:{0}，resutMsg：{1}，resultData:{2}",
                                                                  commonFeild.resultCode, commonFeild.resultMsg,
                                                                  commonFeild.resultData));
                                            MessageBoxEvent?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd
                                                    .AddOrAlterUserInfoFailed).Replace("新增或修改", AddOrAlterStr) +
                                                                    string.Format(
                                                                        "resutCode:{0}，resutMsg：{1}，resultData:{2}",
                                                                        commonFeild.resultCode, commonFeild.resultMsg,
                                                                        commonFeild.resultData));
                                        }
                                    }
                                }
                            }
                            break;
                        case TransactionCmd.resQueryUserInfo://处理查询用户信息返回
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var queryFeild = Serializer<RspGetUserInfoFeild>.ToObject(bytes);
                                    if (queryFeild != null)
                                    {
                                        if (queryFeild.resultCode == (int)ApiResCode.Ok)
                                        {
                                            // The whole reply replaces ManagerUserInfo. A failed
                                            // reply leaves the old value and queryBaseUserSucceed
                                            // false, so the 30-second timer asks again.
                                            DynamicItems.ManagerUserInfo = queryFeild;
                                            queryBaseUserSucceed = true;
                                            logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.QueryUserInfoSucceed));
                                        }
                                        else
                                            logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.QueryUserInfoFailed) +
                                                        string.Format("resutCode:{0}，resutMsg：{1}",
                                                            queryFeild.resultCode, queryFeild.resultMsg));
                                    }
                                }
                            }
                            break;
                        // Both the request and the reply command codes are handled here, so a
                        // details payload tagged with either code takes this path.
                        case TransactionCmd.reqQueryUserDetails:
                        case TransactionCmd.resQueryUserDetails://处理查询用户详情返回
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var queryFeild = Serializer<RspUserDetailsFeild>.ToObject(bytes);
                                    if (queryFeild != null)
                                    {
                                        if (queryFeild.resultCode == (int)ApiResCode.Ok)
                                        {
                                            // Only a reply about the logged-in user updates
                                            // CurrentUserSupportCoin and triggers the
                                            // wallet-binding callback.
                                            if (queryFeild.userId == DynamicItems.CurrentUser.userId)
                                            {
                                                hasGetCurrentUserSupportCoin = true;
                                                if (queryFeild.LimimtData != null)
                                                {
                                                    // A new dictionary is filled and then assigned
                                                    // whole, rather than editing the previous
                                                    // CurrentUserSupportCoin in place.
                                                    Dictionary<string, CoinLimit> CurrentUserSupportCoin =
                                                        new Dictionary<string, CoinLimit>();
                                                    queryFeild.LimimtData.ForEach(p =>
                                                    {
                                                        // Dictionary.Add throws on a duplicate apiCoinType
                                                        // in LimimtData. The outer catch would then abort
                                                        // the rest of this handler.
                                                        CurrentUserSupportCoin.Add(p.apiCoinType, p);
                                                    });
                                                    DynamicItems.CurrentUserSupportCoin = CurrentUserSupportCoin;
                                                }
                                                // AfterItemValueChanged is raised for the current
                                                // user even when LimimtData is null. In that case
                                                // CurrentUserSupportCoin keeps its previous value.
                                                DynamicItems.AfterItemValueChanged?.Invoke(queryFeild, PublicItemType.CurrentUserDetails);
                                                if (AddAlterWalletDictionary.ContainsKey(response.pack.RequestId))
                                                {
                                                    // The stored value is "masterKey@walletPubKey", as
                                                    // built in OperateWalletInfo. It is split on "@"
                                                    // into those two parts.
                                                    string[] arr = AddAlterWalletDictionary[response.pack.RequestId].Split('@');
                                                    // NewWalletByBind receives the master key first and
                                                    // the wallet public key second, in the order they
                                                    // were joined.
                                                    NewWalletByBind?.Invoke(arr[0], arr[1]);
                                                    AddAlterWalletDictionary.Remove(response.pack.RequestId);
                                                }
                                            }

                                            // Details for any user, not only the current one, are
                                            // kept in ManagerUserDetails keyed by userId. A new
                                            // reply replaces the old entry.
                                            if (DynamicItems.ManagerUserDetails.ContainsKey(queryFeild.userId))
                                                DynamicItems.ManagerUserDetails[queryFeild.userId] = queryFeild;
                                            else
                                                DynamicItems.ManagerUserDetails.Add(queryFeild.userId, queryFeild);
                                            // The property is assigned to itself to fire its
                                            // setter's change notification after the in-place
                                            // edit. The same pattern appears for the other
                                            // DynamicItems collections below.
                                            DynamicItems.ManagerUserDetails = DynamicItems.ManagerUserDetails;
                                            logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.QueryUserDetailsSucceed));
                                        }
                                        else
                                            logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.QueryUserDetailsFailed) +
                                                        string.Format("resutCode:{0}，resutMsg：{1}",
                                                            queryFeild.resultCode, queryFeild.resultMsg));
                                    }
                                }
                            }
                            break;
                        case TransactionCmd.resQueryPermission://处理查询权限返回
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var permissionInfo = Serializer<RspQueryPermission>.ToObject(bytes);
                                    if (permissionInfo != null)
                                    {
                                        if (permissionInfo.resultCode == (int)ApiResCode.Ok)
                                        {
                                            // Permissions are matched by userId. An existing
                                            // record is passed to CtoDParser together with the new
                                            // reply instead of being replaced in the list. A user
                                            // seen for the first time is appended.
                                            var info = DynamicItems.BasePermissions.Find(p =>
                                                p.userId == permissionInfo.userId);
                                            if (info == null)
                                                DynamicItems.BasePermissions.Add(permissionInfo);
                                            else
                                                Methods
                                                    .CtoDParser<RspQueryPermission, RspQueryPermission>(permissionInfo,
                                                        info);

                                            logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.QueryPermissionInfoSucceed));
                                        }
                                        else
                                            logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.QueryPermissionInfoFailed) +
                                                        string.Format("resutCode:{0}，resutMsg：{1}",
                                                            permissionInfo.resultCode, permissionInfo.resultMsg));
                                    }
                                }
                            }
                            break;
                        case TransactionCmd.reqAlterUserStatus://处理修改用户状态回执信息
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var commonFeild = Serializer<RspCommonFeild>.ToObject(bytes);
                                    if (commonFeild != null)
                                    {
                                        if (commonFeild.resultCode == (int)ApiResCode.Ok)
                                        {
                                            // After a status change only the user list is queried
                                            // again. The wallet list and the details are left
                                            // alone.
                                            QueryUserInfo();
                                            logger.InfoFormat(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.AlterUserStatusSucceed));
                                            MessageBoxEvent?.Invoke(Methods
                                                .GetBaseMessageStr(StaticItems.LanguageCmd.AlterUserStatusSucceed));
                                        }
                                        else
                                        {
                                            logger.InfoFormat(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.AlterUserStatusFailed) +
                                                              string.Format("resutCode:{0}，resutMsg：{1}，resultData:{2}",
                                                                  commonFeild.resultCode, commonFeild.resultMsg,
                                                                  commonFeild.resultData));
                                            MessageBoxEvent?.Invoke(Methods
                                                .GetBaseMessageStr(StaticItems.LanguageCmd.AlterUserStatusFailed) +
                                                                    string.Format(
                                                                        "resutCode:{0}，resutMsg：{1}，resultData:{2}",
                                                                        commonFeild.resultCode, commonFeild.resultMsg,
                                                                        commonFeild.resultData));
                                        }
                                    }
                                }
                            }
                            break;
                        case TransactionCmd.resCreateWallet://处理钱包管理添加或修改返回信息
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    // Unlike the user case, the add/alter entry here is consumed
                                    // before the payload is parsed. It is removed even when
                                    // parsing yields null.
                                    string AddOrAlterStr = "新增";
                                    if (AddOrAlterTypeDictionary.ContainsKey(response.pack.RequestId))
                                    {
                                        AddOrAlterStr = AddOrAlterTypeDictionary[response.pack.RequestId] == 0 ? "新增" : "修改";
                                        AddOrAlterTypeDictionary.Remove(response.pack.RequestId);
                                    }
                                    var commonFeild = Serializer<RspCommonFeild>.ToObject(bytes);
                                    if (commonFeild != null)
                                    {
                                        if (commonFeild.resultCode == (int)ApiResCode.Ok)
                                        {
                                            // On success both base lists are queried again before
                                            // the wallet-binding decision below.
                                            QueryUserInfo();
                                            QueryWalletBaseInfo();
                                            logger.InfoFormat(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.OperateWalletSucceed));
                                            // When no wallet is current yet, the stored master key
                                            // is handed to QueryUserDatails. The detail reply then
                                            // raises NewWalletByBind. Otherwise the entry is
                                            // dropped and only the details are refreshed.
                                            if (AddAlterWalletDictionary.ContainsKey(response.pack.RequestId))
                                            {
                                                if (DynamicItems.CurrentWallet == null)
                                                    QueryUserDatails(DynamicItems.CurrentUser.userId,
                                                        AddAlterWalletDictionary[response.pack.RequestId]);
                                                else
                                                    QueryUserDatails(DynamicItems.CurrentUser.userId);
                                                AddAlterWalletDictionary.Remove(response.pack.RequestId);
                                                // With no current wallet the success message is left
                                                // to the binding flow.
                                                if (DynamicItems.CurrentWallet != null)
                                                    MessageBoxEvent?.Invoke(Methods
                                                        .GetBaseMessageStr(StaticItems.LanguageCmd.OperateWalletSucceed)
                                                        .Replace("新增或修改", AddOrAlterStr));
                                            }
                                            else
                                            {
                                                QueryUserDatails(DynamicItems.CurrentUser.userId);
                                                MessageBoxEvent?.Invoke(Methods
                                                    .GetBaseMessageStr(StaticItems.LanguageCmd.OperateWalletSucceed)
                                                    .Replace("新增或修改", AddOrAlterStr));
                                            }
                                        }
                                        else
                                        {
                                            // Two result codes get fixed explanations appended to
                                            // the message: RequestParamsError and Failure. Any
                                            // other failing code shows its raw code, message and
                                            // data.
                                            if (commonFeild.resultCode == (int)ApiResCode.RequestParamsError)
                                            {
                                                logger.InfoFormat(StaticItems.LanguageCmd.OperateWalletFailed +
                                                                  string.Format(
                                                                      "resutCode:{0}，resutMsg：{1}，resultData:{2}",
                                                                      commonFeild.resultCode, commonFeild.resultMsg,
                                                                      commonFeild.resultData));
                                                MessageBoxEvent?.Invoke(Methods
                                                        .GetBaseMessageStr(StaticItems.LanguageCmd.OperateWalletFailed)
                                                        .Replace("新增或修改", AddOrAlterStr) +
                                                                        "：商户未配置币种！");
                                            }
                                            else if (commonFeild.resultCode == (int)ApiResCode.Failure)
                                            {
                                                logger.InfoFormat(StaticItems.LanguageCmd.OperateWalletFailed +
                                                                  string.Format(
                                                                      "resutCode:{0}，resutMsg：{1}，resultData:{2}",
                                                                      commonFeild.resultCode, commonFeild.resultMsg,
                                                                      commonFeild.resultData));
                                                MessageBoxEvent?.Invoke(Methods
                                                        .GetBaseMessageStr(StaticItems.LanguageCmd.OperateWalletFailed)
                                                        .Replace("新增或修改", AddOrAlterStr) +
                                                                        "：该钱包为其他商户钱包，不允许使用！");
                                            }
                                            else
                                            {
                                                logger.InfoFormat(StaticItems.LanguageCmd.OperateWalletFailed +
                                                                  string.Format(
                                                                      "resutCode:{0}，resutMsg：{1}，resultData:{2}",
                                                                      commonFeild.resultCode, commonFeild.resultMsg,
                                                                      commonFeild.resultData));
                                                MessageBoxEvent?.Invoke(Methods
                                                        .GetBaseMessageStr(StaticItems.LanguageCmd.OperateWalletFailed)
                                                        .Replace("新增或修改", AddOrAlterStr) +
                                                                        string.Format(
                                                                            "resutCode:{0}，resutMsg：{1}，resultData:{2}",
                                                                            commonFeild.resultCode,
                                                                            commonFeild.resultMsg, commonFeild.resultData));
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case TransactionCmd.resQueryWallet:
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var queryFeild = Serializer<RspGetWalletBaseData>.ToObject(bytes);
                                    if (queryFeild != null)
                                    {
                                        if (queryFeild.resultCode == (int)ApiResCode.Ok)
                                        {
                                            // The whole reply replaces
                                            // ManagerWalletBaseInfomation, and
                                            // queryBaseWalletSucceed stops the timer's retries. A
                                            // failed reply only logs and leaves the retry running.
                                            DynamicItems.ManagerWalletBaseInfomation = queryFeild;
                                            queryBaseWalletSucceed = true;
                                            logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.QueryWalletInfoSucceed));
                                        }
                                        else
                                            logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.QueryWalletInfoFailed) +
                                                        string.Format("resutCode:{0}，resutMsg：{1}",
                                                            queryFeild.resultCode, queryFeild.resultMsg));
                                    }
                                }
                            }
                            break;
                        case TransactionCmd.reqQueryWalletDetails:
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var walletData = Serializer<WalletFeild>.ToObject(bytes);
                                    if (walletData != null && walletData.resultCode == (int)ApiResCode.Ok)
                                    {
                                        // Wallet details are matched by deviceGuid, so each device
                                        // has at most one entry in WalletInfos. A repeat reply for
                                        // a known device is merged through CtoDParser.
                                        var info = DynamicItems.ManagerWalletInfomation.WalletInfos.Find(s =>
                                            s.deviceGuid == walletData.deviceGuid);
                                        if (info == null)
                                            DynamicItems.ManagerWalletInfomation.WalletInfos.Add(walletData);
                                        else
                                            Methods.CtoDParser<WalletFeild, WalletFeild>(walletData, info);
                                        DynamicItems.ManagerWalletInfomation = DynamicItems.ManagerWalletInfomation;
                                        logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.QueryWalletDetailsSucceed));
                                    }
                                    else
                                        logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.QueryWalletDetailsFailed) +
                                                    string.Format("resutCode:{0}，resutMsg：{1}",
                                                        walletData.resultCode, walletData.resultMsg));
                                }
                            }
                            break;
                        case TransactionCmd.resQueryWalletBalanceFeild:
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var walletBalance = Serializer<RspQueryWalletBalanceFeild>.ToObject(bytes);
                                    if (walletBalance != null)
                                    {
                                        if (walletBalance.resultCode == (int)ApiResCode.Ok &&
                                            walletBalance.BalanceInfo != null)
                                        {
                                            // Balances are matched by walletPubKey. A reply with
                                            // an OK code but no BalanceInfo falls into the failure
                                            // log and changes nothing.
                                            var info = DynamicItems.ManagerWalletBalace.Find(s =>
                                                s.walletPubKey == walletBalance.walletPubKey);
                                            if (info == null)
                                                DynamicItems.ManagerWalletBalace.Add(walletBalance);
                                            else
                                                Methods.CtoDParser<RspQueryWalletBalanceFeild, RspQueryWalletBalanceFeild>(
                                                    walletBalance, info);
                                            DynamicItems.ManagerWalletBalace = DynamicItems.ManagerWalletBalace;
                                            logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.QueryWalletBalanceSucceed));
                                        }
                                        else
                                            logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.QueryWalletBalanceFailed) +
                                                        string.Format("resutCode:{0}，resutMsg：{1}",
                                                            walletBalance.resultCode, walletBalance.resultMsg));
                                    }
                                }
                            }
                            break;
                        case TransactionCmd.reqUntyingWalletInfo:
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var commonFeild = Serializer<RspCommonFeild>.ToObject(bytes);
                                    if (commonFeild != null)
                                    {
                                        if (commonFeild.resultCode == (int)ApiResCode.Ok)
                                        {
                                            // On success the user and wallet lists are both
                                            // queried again, since unbinding changes both.
                                            QueryUserInfo();
                                            QueryWalletBaseInfo();
                                            logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.WalletBindSucceed));
                                            MessageBoxEvent?.Invoke(Methods
                                                .GetBaseMessageStr(StaticItems.LanguageCmd.WalletBindSucceed));
                                        }
                                        else
                                        {
                                            logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.WalletBindFailed) +
                                                        string.Format("resutCode:{0}，resutMsg：{1}，resultData:{2}",
                                                            commonFeild.resultCode, commonFeild.resultMsg,
                                                            commonFeild.resultData));
                                            MessageBoxEvent?.Invoke(Methods
                                                    .GetBaseMessageStr(StaticItems.LanguageCmd.WalletBindFailed) +
                                                                    string.Format(
                                                                        "resutCode:{0}，resutMsg：{1}，resultData:{2}",
                                                                        commonFeild.resultCode, commonFeild.resultMsg,
                                                                        commonFeild.resultData));
                                        }
                                    }
                                }
                            }
                            break;
                        case TransactionCmd.resGetContractInfo://接收支持币种信息返回
                        case TransactionCmd.reqGetContractInfo:
                            {
                                // This case does not test opRes.ErrorID and accepts both the
                                // request and reply command codes.
                                var content = Serializer<RspContractDatas>.ToObject(bytes);
                                if (content != null)
                                {
                                    if (content.resultCode == (int)ApiResCode.Ok)
                                    {
                                        // The support list feeds later work:
                                        // UpdateCoinPubKeyToService skips chains not listed here,
                                        // and amount scaling reads each coin's decimals from it.
                                        List<ContractData> sContractData = content.support;
                                        if (sContractData != null)
                                        {
                                            // The list is replaced inside the existing
                                            // ContractDatas, and the self-assignment notifies
                                            // listeners. A null support list resets to an empty
                                            // ContractDatas.
                                            DynamicItems.ContractDatas.ContractDataList = sContractData;
                                            DynamicItems.ContractDatas = DynamicItems.ContractDatas;
                                        }
                                        else
                                        {
                                            DynamicItems.ContractDatas = new ContractDatas();
                                        }
                                        // This flag is set on any OK reply, even one with no
                                        // coins.
                                        hasGetSupportCoin = true;
                                        logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.QuerySupportCoinsSucceed));
                                    }
                                    else
                                        logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.QuerySupportCoinsFailed) +
                                                    string.Format("resutCode:{0}，resutMsg：{1}", content.resultCode,
                                                        content.resultMsg));
                                }
                            }
                            break;
                        case TransactionCmd.resQuit:
                            {
                                var content = Serializer<RspCommonFeild>.ToObject(bytes);
                                if (content != null)
                                {
                                    if (content.resultCode == (int)ApiResCode.Ok)
                                    {
                                        // ForceQuit is set before PasswordChanged is raised, so
                                        // handlers of that event already see it. A failed change
                                        // leaves ForceQuit untouched and only shows a message.
                                        DynamicItems.ForceQuit = true;
                                        logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.AlterPasswordSucceed));
                                        PasswordChanged?.Invoke();
                                    }
                                    else
                                    {
                                        logger.Info(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.AlterPasswordFailed) +
                                                    string.Format("resutCode:{0}，resutMsg：{1}", content.resultCode,
                                                        content.resultMsg));
                                        MessageBoxEvent?.Invoke(Methods
                                                .GetBaseMessageStr(StaticItems.LanguageCmd.AlterPasswordFailed) +
                                                                string.Format("resutCode:{0}，resutMsg：{1}",
                                                                    content.resultCode, content.resultMsg));
                                    }
                                }
                            }
                            break;
                        case TransactionCmd.resCreateRootPath://处理币种公钥同步到服务端返回
                            {
                                // This is the reply to UpdateCoinPubKeyToService. Success triggers
                                // an immediate address fetch, because the server can now return
                                // child addresses for the synced key.
                                var rspfeild = Serializer<RspCreateRootPathFeild>.ToObject(bytes);
                                if (rspfeild != null && rspfeild.resultCode == (int)ApiResCode.Ok)
                                {
                                    logger.Info("同步币种公钥成功");
                                    // needQueryAddress must be true before GetWalletAddress,
                                    // because that method returns early when the flag is false.
                                    DynamicItems.WalletOperateBase.needQueryAddress = true;
                                    GetWalletAddress();
                                }
                                else
                                {
                                    logger.Info("同步币种公钥失败" + string.Format("resutCode:{0}，resutMsg：{1}",
                                                    rspfeild.resultCode, rspfeild.resultMsg));
                                }
                            }
                            break;

                        case TransactionCmd.resGetWalletPath://处理获取钱包地址（子私钥）
                            {
                                var pathDatas = Serializer<RspPathDataFeild>.ToObject(bytes);
                                // pathDatas.address holds the address rows returned for the id and
                                // update time that GetWalletAddress sent. A null list skips
                                // storing but still reaches the flag reset below.
                                if (pathDatas != null && pathDatas.address != null)
                                {
                                    // Addresses are written to SQLite first. AddChildAddress then
                                    // merges them into memory and reports whether any were new.
                                    DynamicItems.SqliteDbService.InsertDataByTransaction(pathDatas.address);
                                    bool hasNewAddr;
                                    Methods.AddChildAddress(pathDatas.address, out hasNewAddr);
                                    // When no new address appeared, the in-memory proxy and amount
                                    // data are left as they are.
                                    if (hasNewAddr)
                                    {
                                        Methods.InitAddressProxy();
                                        // needInitAmount is cleared because InitAddressAmount runs
                                        // right away. Leaving it set would make the timer run it
                                        // again.
                                        DynamicItems.WalletOperateBase.needInitAmount = false;
                                        Methods.InitAddressAmount("");
                                    }
                                }
                                // The flag is cleared even when the reply carried no addresses, so
                                // polling stops until something sets it again.
                                DynamicItems.WalletOperateBase.needQueryAddress = false;
                            }
                            break;
                        case TransactionCmd.resQueryAddressAmount://处理查询余额返回
                            // The outer payload is parsed before the ErrorID test. Its
                            // apiCoinType, mainCoinType and coinType choose the scaling below.
                            var walletUtxos = Serializer<RspAddressAmountFeild>.ToObject(bytes);
                            if (opRes.ErrorID == 0)
                            {
                                // The amount payload is JSON nested twice. walletUtxos.data holds
                                // a JSON object whose data field is another JSON string holding
                                // the per-address list.
                                var rspDatas = JsonConvert.DeserializeObject<RspAmountFeild>(walletUtxos.data);
                                // RspUtxoData is assembled by hand from the outer code and message
                                // plus the inner list. It was just created, so only a null inner
                                // list skips the rest of this handling.
                                RspUtxoDataFeild RspUtxoData = new RspUtxoDataFeild();
                                RspUtxoData.code = rspDatas.code;
                                RspUtxoData.message = rspDatas.message;
                                RspUtxoData.data =
                                    JsonConvert.DeserializeObject<List<UtxoAllData>>(rspDatas.data);
                                if (RspUtxoData != null && RspUtxoData.data != null)
                                {
                                    // The group chooses how raw amounts are scaled. BTC and XRP
                                    // divide by 10^8. ETH tokens, EOS and BCH divide by the
                                    // contract decimals. Native ETH divides by 10^18. A group
                                    // outside these keeps the amounts exactly as received.
                                    int coinGroup = Methods.GetCoinGroup(walletUtxos.apiCoinType);
                                    var contractInfo =
                                        DynamicItems.ContractDatas.ContractDataList.Find(op =>
                                            op.apiCoinType == walletUtxos.apiCoinType);
                                    // If the coin is not in ContractDataList, Decimals is 0, so
                                    // the division by 10^0 leaves amounts unchanged.
                                    int Decimals = contractInfo == null ? 0 : Convert.ToInt32(contractInfo.decimals);
                                    if (coinGroup == (int)CoinGroup.BTC)
                                    {
                                        // Every row and each of its outputs is tagged with the
                                        // reply's apiCoinType. Outputs also copy their row's
                                        // address, because the stored UTXO rows need both.
                                        RspUtxoData.data.ForEach(p =>
                                        {
                                            p.apiCoinType = walletUtxos.apiCoinType;
                                            if (p.utxo != null)
                                                p.utxo.ForEach(s =>
                                                {
                                                    s.apiCoinType = p.apiCoinType;
                                                    s.address = p.address;
                                                });
                                            // txidList collects the distinct outputs of this
                                            // address and replaces p.utxo afterwards. An address
                                            // whose utxo was null ends up with an empty list
                                            // rather than null.
                                            List<UtxoData> txidList = new List<UtxoData>();
                                            // BTC-group amounts arrive in base units and are
                                            // scaled by 10^8 to 8 places, half-up. For example,
                                            // "150000000" becomes "1.50000000".
                                            p.totalAmount = BigDecimal.Parse(p.totalAmount).Divide(Methods.GetPower(10, 8))
                                                .SetScale(8, RoundingMode.HalfUp).ToPlainString();
                                            p.frozenTotalAmount = BigDecimal.Parse(p.frozenTotalAmount)
                                                .Divide(Methods.GetPower(10, 8)).SetScale(8, RoundingMode.HalfUp)
                                                .ToPlainString();
                                            if (p.utxo != null)
                                            {
                                                // Output amounts use the same 10^8 scaling and eight
                                                // decimal places as the totals. For example, "2500"
                                                // becomes "0.00002500".
                                                p.utxo.ForEach(ss => ss.amount =
                                                    BigDecimal.Parse(ss.amount).Divide(Methods.GetPower(10, 8))
                                                        .SetScale(8, RoundingMode.HalfUp).ToPlainString());
                                                // Duplicate UTXOs with the same txid and indexNo are
                                                // dropped, keeping the first one seen.
                                                p.utxo.ForEach(s =>
                                                {
                                                    if (txidList.Find(r => r.txid == s.txid && r.indexNo == s.indexNo) ==
                                                        null)
                                                    {
                                                        txidList.Add(s);
                                                    }
                                                });
                                            }
                                            p.utxo = txidList;
                                        });
                                    }
                                    else if (coinGroup == (int)CoinGroup.ETH ||
                                             walletUtxos.mainCoinType == ((int)CoinType.ETH).ToString())
                                    {
                                        // A token (mainCoinType different from coinType) is scaled
                                        // by its contract decimals. The native coin uses 18. For
                                        // example, 10^18 base units becomes 1.
                                        if (walletUtxos.mainCoinType != walletUtxos.coinType.ToString())
                                            RspUtxoData.data.ForEach(p =>
                                            {
                                                p.apiCoinType = walletUtxos.apiCoinType;
                                                if (p.utxo != null)
                                                    p.utxo.ForEach(s =>
                                                    {
                                                        s.apiCoinType = p.apiCoinType;
                                                        s.address = p.address;
                                                    });
                                                // Token totals are divided by 10^Decimals without
                                                // SetScale, unlike the fixed eight places used for
                                                // BTC.
                                                p.totalAmount = BigDecimal.Parse(p.totalAmount)
                                                    .Divide(Methods.GetPower(10, Decimals)).ToPlainString();
                                                p.frozenTotalAmount = BigDecimal.Parse(p.frozenTotalAmount)
                                                    .Divide(Methods.GetPower(10, Decimals)).ToPlainString();
                                            });
                                        else
                                            RspUtxoData.data.ForEach(p =>
                                            {
                                                p.apiCoinType = walletUtxos.apiCoinType;
                                                if (p.utxo != null)
                                                    p.utxo.ForEach(s =>
                                                    {
                                                        s.apiCoinType = p.apiCoinType;
                                                        s.address = p.address;
                                                    });
                                                // The native coin uses a fixed 18 decimal places,
                                                // whatever Decimals was looked up above.
                                                p.totalAmount = BigDecimal.Parse(p.totalAmount)
                                                    .Divide(Methods.GetPower(10, 18)).ToPlainString();
                                                p.frozenTotalAmount = BigDecimal.Parse(p.frozenTotalAmount)
                                                    .Divide(Methods.GetPower(10, 18)).ToPlainString();
                                            });
                                    }
                                    else if (coinGroup == (int)CoinGroup.XRP)
                                    {
                                        RspUtxoData.data.ForEach(p =>
                                        {
                                            p.apiCoinType = walletUtxos.apiCoinType;
                                            if (p.utxo != null)
                                                p.utxo.ForEach(s =>
                                                {
                                                    s.apiCoinType = p.apiCoinType;
                                                    s.address = p.address;
                                                });
                                            // XRP-group amounts are scaled by 10^8, with no fixed
                                            // scale.
                                            p.totalAmount = BigDecimal.Parse(p.totalAmount)
                                                .Divide(Methods.GetPower(10, 8)).ToPlainString();
                                            p.frozenTotalAmount = BigDecimal.Parse(p.frozenTotalAmount)
                                                .Divide(Methods.GetPower(10, 8)).ToPlainString();
                                        });
                                    }
                                    else if (coinGroup == (int)CoinGroup.EOS || coinGroup == (int)CoinGroup.BCH)
                                    {
                                        // EOS and BCH are scaled like tokens, by the contract
                                        // decimals found in ContractDataList for this apiCoinType.
                                        RspUtxoData.data.ForEach(p =>
                                        {
                                            p.apiCoinType = walletUtxos.apiCoinType;
                                            if (p.utxo != null)
                                                p.utxo.ForEach(s =>
                                                {
                                                    s.apiCoinType = p.apiCoinType;
                                                    s.address = p.address;
                                                });
                                            p.totalAmount = BigDecimal.Parse(p.totalAmount)
                                                .Divide(Methods.GetPower(10, Decimals)).ToPlainString();
                                            p.frozenTotalAmount = BigDecimal.Parse(p.frozenTotalAmount)
                                                .Divide(Methods.GetPower(10, Decimals)).ToPlainString();
                                        });
                                    }

                                    // BTC replies also replace the stored output rows. Every other
                                    // group stores only the per-address amounts.
                                    if (coinGroup == (int)CoinGroup.BTC)
                                    {
                                        List<UtxoData> utxoDatas = new List<UtxoData>();
                                        List<AddressAmount> addressAmounts = new List<AddressAmount>();
                                        string inTxGuidStr = "";
                                        string inAddressGuidStr = "";
                                        RspUtxoData.data.ForEach(p =>
                                        {
                                            // p.utxo is never null here, because the BTC pass
                                            // above replaced it with txidList for every row.
                                            p.utxo.ForEach(s =>
                                            {
                                                // The txGuid list is built but not used in the
                                                // statements below.
                                                inTxGuidStr += inTxGuidStr == "" ? "'" + s.txGuid + "'" : ",'" + s.txGuid + "'";
                                                utxoDatas.Add(s);
                                            });
                                            // Each address guid is quoted and comma-joined for the
                                            // IN list. For example, guids g1 and g2 give
                                            // 'g1','g2'.
                                            inAddressGuidStr += inAddressGuidStr == "" ? "'" + EscapeSql(p.guid) + "'" : ",'" + EscapeSql(p.guid) + "'";
                                            AddressAmount addressAmount = p;
                                            addressAmounts.Add(addressAmount);
                                        });
                                        if (addressAmounts.Count > 0)
                                            DynamicItems.SqliteDbService.InsertDataByTransaction(addressAmounts);
                                        // With no addresses in the reply, nothing is written and
                                        // no stored outputs are deleted.
                                        if (addressAmounts.Count > 0)
                                        {
                                            // Stored UTXOs for every address in this reply are
                                            // deleted before the fresh set is inserted, so spent
                                            // outputs disappear. addressGuid values are escaped
                                            // for the IN list.
                                            DynamicItems.SqliteDbService.OperateDataBase(string.Format(@"Delete from {0} where addressGuid in ({1})",
                                                    Methods.GetClassTable<UtxoData>().tableName, inAddressGuidStr));
                                            DynamicItems.SqliteDbService.InsertDataByTransaction(utxoDatas);
                                        }
                                    }
                                    else
                                    {
                                        List<AddressAmount> addressAmounts = new List<AddressAmount>();
                                        RspUtxoData.data.ForEach(p =>
                                        {
                                            AddressAmount addressAmount = p;
                                            addressAmounts.Add(addressAmount);
                                        });
                                        if (addressAmounts.Count > 0)
                                            DynamicItems.SqliteDbService.InsertDataByTransaction(addressAmounts);
                                    }

                                    // Amounts are attached by reference to the current wallet's
                                    // in-memory address data. For example, a reply for "X@T" sets
                                    // chiAddressAmount on coin X@T's addresses. A reply for "X@X"
                                    // also sets mainChiAddressAmount on the addresses of every
                                    // coin whose MainCoinType is X.
                                    CoinWallet coinWallet = DynamicItems.CurrentWallet;
                                    coinWallet.CoinDatas.ForEach(coinData =>
                                    {
                                        if (walletUtxos.apiCoinType == coinData.ApiCoinType)
                                        {
                                            Dictionary<string, CoinChiAddressData> CoinChiAddress =
                                                DynamicItems.GetCoinAddressData(coinData.ApiCoinType,
                                                    coinData.CoinPubKey);
                                            RspUtxoData.data.ForEach(up =>
                                            {
                                                // Addresses in the reply that are not in the coin's
                                                // address map are skipped without error.
                                                if (CoinChiAddress.ContainsKey(up.address))
                                                {
                                                    var info = CoinChiAddress[up.address];
                                                    info.chiAddressAmount = up;
                                                }
                                            });
                                        }

                                        // A reply for the main coin, shaped "main@main", is also
                                        // attached as mainChiAddressAmount to each coin on that
                                        // chain.
                                        if (walletUtxos.apiCoinType ==
                                            coinData.MainCoinType + "@" + coinData.MainCoinType)
                                        {
                                            Dictionary<string, CoinChiAddressData> CoinChiAddress =
                                                DynamicItems.GetCoinAddressData(coinData.ApiCoinType,
                                                    coinData.CoinPubKey);
                                            RspUtxoData.data.ForEach(up =>
                                            {
                                                if (CoinChiAddress.ContainsKey(up.address))
                                                {
                                                    var info = CoinChiAddress[up.address];
                                                    info.mainChiAddressAmount = up;
                                                }
                                            });
                                        }
                                    });
                                    // AddNewAmount receives the list after scaling and tagging, so
                                    // it sees the same decimal strings that were stored.
                                    Methods.AddNewAmount(RspUtxoData.data, walletUtxos.apiCoinType);
                                    // The indexer throws if NewOpCoin has no entry for this coin.
                                    // The entry is normally created by GetWalletAmount before the
                                    // query is sent.
                                    DynamicItems.WalletOperateBase.NeedOpCoin[walletUtxos.apiCoinType]
                                        .needQueryAmount = false;
                                }
                            }

                            break;
                        case TransactionCmd.resRefBlock:
                            if (opRes.ErrorID == 0)
                            {
                                var rspData = Serializer<RspRefBlock>.ToObject(bytes);
                                // Reference-block data is cached per apiCoinType, and the newest
                                // OK reply wins. A failed reply leaves the previous entry in
                                // place.
                                if (rspData != null && rspData.resultCode == (int)ApiResCode.Ok)
                                {
                                    // The old entry is removed first, because Dictionary.Add
                                    // throws on an existing key.
                                    if (DynamicItems.RspRefBlockDictionary.ContainsKey(rspData.apiCoinType))
                                        DynamicItems.RspRefBlockDictionary.Remove(rspData.apiCoinType);
                                    DynamicItems.RspRefBlockDictionary.Add(rspData.apiCoinType, rspData);
                                    DynamicItems.RspRefBlockDictionary = DynamicItems.RspRefBlockDictionary;
                                }
                            }

                            break;
                        case TransactionCmd.resQueryGeneralTransaction://处理查询交易记录返回
                            // A non-empty result is stored and ends polling for that coin. An
                            // empty OK reply only ends polling.
                            var rspTransaction = Serializer<RspGeneralTransactionFeild>.ToObject(bytes);
                            if (rspTransaction != null &&
                                rspTransaction.Result != null &&
                                rspTransaction.Result.Count > 0)
                            {
                                // The coin is taken from the first record. A reply holds the
                                // history of one coin only.
                                if (!DynamicItems.WalletOperateBase.NeedOpCoin.ContainsKey(
                                    rspTransaction.Result[0].apiCoinType))
                                    DynamicItems.WalletOperateBase.NeedOpCoin.Add(rspTransaction.Result[0].apiCoinType,
                                        new CoinOperate());
                                // needQueryTransLog false stops GetAllTransactionData from asking
                                // for this coin again until a push sets it. needInitTransLog marks
                                // the coin's history for reloading.
                                DynamicItems.WalletOperateBase.NeedOpCoin[rspTransaction.Result[0].apiCoinType]
                                    .needQueryTransLog = false;
                                DynamicItems.WalletOperateBase.NeedOpCoin[rspTransaction.Result[0].apiCoinType]
                                    .needInitTransLog = true;
                                rspTransaction.Result.ForEach(p =>
                                {
                                    // Server-supplied rows are marked isself = 0, as opposed to
                                    // the 1 set on locally created sends.
                                    p.isself = 0;
                                });
                                // The rows are inserted only after isself is reset, so server
                                // copies never keep a locally set value.
                                DynamicItems.SqliteDbService.InsertDataByTransaction(rspTransaction.Result);
                            }
                            else if (rspTransaction != null && rspTransaction.resultCode == (int)ApiResCode.Ok)
                            {
                                try
                                {
                                    // On an empty OK reply, resultData names the coin. An unknown
                                    // key throws and is ignored.
                                    DynamicItems.WalletOperateBase.NeedOpCoin[rspTransaction.resultData]
                                        .needQueryTransLog = false;
                                }
                                catch
                                {

                                }
                            }

                            break;

                        case TransactionCmd.resTransaction://处理创建交易返回
                            var rspSendTransaction = Serializer<RspCommonFeild>.ToObject(bytes);
                            // Success means resultMsg contains "success" but neither
                            // "success_content" nor "success_nocontent". Lower-casing makes the
                            // test case-insensitive. Any other message, including a null or empty
                            // one, takes the failure branch.
                            if (rspSendTransaction != null &&
                                !string.IsNullOrEmpty(rspSendTransaction.resultMsg) &&
                                !rspSendTransaction.resultMsg.ToLower().Contains("success_content") &&
                                !rspSendTransaction.resultMsg.ToLower().Contains("success_nocontent") &&
                                rspSendTransaction.resultMsg.ToLower().Contains("success"))
                            {
                                // On success the txid returned in resultData is written onto every
                                // withdrawal application that this send covered. The apply list is
                                // then queried again.
                                if (RspTsaApplicationDictionary.ContainsKey(response.pack.RequestId))
                                {
                                    // GetApplyData runs once per application in the list, and each
                                    // call sends because this loop sets needQueryApply every time.
                                    // For example, a send covering three applications sends three
                                    // application queries.
                                    RspTsaApplicationDictionary[response.pack.RequestId].ForEach(p =>
                                    {
                                        // An empty resultData leaves the applications without a
                                        // txid, but they are still marked for reload.
                                        if (!string.IsNullOrEmpty(rspSendTransaction.resultData))
                                        {
                                            DynamicItems.SqliteDbService.updateApplyOperateDataTxid(p,
                                                rspSendTransaction.resultData);
                                        }

                                        DynamicItems.WalletOperateBase.needInitApply = true;
                                        DynamicItems.WalletOperateBase.needQueryApply = true;
                                        GetApplyData();
                                    });
                                    RspTsaApplicationDictionary.Remove(response.pack.RequestId);
                                }

                                if (RspGeneralTransactionDictionary.ContainsKey(response.pack.RequestId))
                                {
                                    // Every history row of the send receives the same txid, taken
                                    // from resultData.
                                    RspGeneralTransactionDictionary[response.pack.RequestId].ForEach(p =>
                                        p.txId = rspSendTransaction.resultData);
                                    DynamicItems.SqliteDbService
                                        .InsertDataByTransaction(RspGeneralTransactionDictionary[
                                            response.pack.RequestId]);
                                    // The first recorded transaction decides which coin's history
                                    // is marked for reload. All entries of one send share an
                                    // apiCoinType.
                                    DynamicItems.WalletOperateBase
                                        .NeedOpCoin[RspGeneralTransactionDictionary[response.pack.RequestId][0]
                                            .apiCoinType].needInitTransLog = true;
                                    RspGeneralTransactionDictionary.Remove(response.pack.RequestId);
                                }

                                if (DynamicItems.RechargeOperateDictionary.ContainsKey(response.pack.RequestId))
                                {
                                    // Status 1 marks a recharge that was sent, and the txid is
                                    // stored with it. The self-assignment notifies listeners of
                                    // the dictionary.
                                    DynamicItems.RechargeOperateDictionary[response.pack.RequestId].status = 1;
                                    DynamicItems.RechargeOperateDictionary[response.pack.RequestId].txid =
                                        rspSendTransaction.resultData;
                                    DynamicItems.RechargeOperateDictionary = DynamicItems.RechargeOperateDictionary;
                                }

                                if (DynamicItems.FinanceOperateDictionary.ContainsKey(response.pack.RequestId))
                                {
                                    // Collection records get the same status 1 and txid as
                                    // recharge records.
                                    DynamicItems.FinanceOperateDictionary[response.pack.RequestId].status = 1;
                                    DynamicItems.FinanceOperateDictionary[response.pack.RequestId].txid =
                                        rspSendTransaction.resultData;
                                    DynamicItems.FinanceOperateDictionary = DynamicItems.FinanceOperateDictionary;
                                }

                                // FinanceOperate holds request ids of collection and recharge
                                // sends (trancType 1 or 2). Those run unattended, so no message
                                // box is shown for them.
                                if (!FinanceOperate.ContainsKey(response.pack.RequestId))
                                {
                                    MessageBoxEvent?.Invoke("交易发送成功！");
                                }
                            }
                            else
                            {
                                // Status 2 marks a failed recharge or collection. It is the same
                                // value TransactionOpetate sets when it refuses or fails to send.
                                if (DynamicItems.RechargeOperateDictionary.ContainsKey(response.pack.RequestId))
                                {
                                    DynamicItems.RechargeOperateDictionary[response.pack.RequestId].status = 2;
                                    DynamicItems.RechargeOperateDictionary = DynamicItems.RechargeOperateDictionary;
                                }
                                if (DynamicItems.FinanceOperateDictionary.ContainsKey(response.pack.RequestId))
                                {
                                    DynamicItems.FinanceOperateDictionary[response.pack.RequestId].status = 2;
                                    DynamicItems.FinanceOperateDictionary = DynamicItems.FinanceOperateDictionary;
                                }

                                // On a failed send the coins reserved for this request are
                                // unlocked. BTC/XRP locks are keyed "txid@indexNo" and ETH/BCH
                                // locks "address@nonce". Both keys must match what
                                // TransactionOpetate stored, or the coins stay locked.
                                if (PreliminaryUtxosDictionary.ContainsKey(response.pack.RequestId))
                                {
                                    // Every LockedUtxo in one request carries the same
                                    // mainCoinType, so the first element is enough to pick the
                                    // lock bucket.
                                    var mainCoinType = PreliminaryUtxosDictionary[response.pack.RequestId][0].mainCoinType;
                                    // The in-memory locks in LockedDictionary are removed first.
                                    // The persisted locks are released afterwards through
                                    // RemoveOrNewLocked.
                                    if (DynamicItems.LockedDictionary.ContainsKey(mainCoinType))
                                    {
                                        PreliminaryUtxosDictionary[response.pack.RequestId].ForEach(p =>
                                        {
                                            if (DynamicItems.LockedDictionary[mainCoinType].ContainsKey(p.guid))
                                            {
                                                DynamicItems.LockedDictionary[mainCoinType].Remove(p.guid);
                                            }
                                        });
                                    }

                                    List<string> lockedGuid = new List<string>();
                                    PreliminaryUtxosDictionary[response.pack.RequestId].ForEach(qq =>
                                    {
                                        lockedGuid.Add(qq.txid + "@" + qq.indexNo);
                                    });
                                    // The final argument true releases the persisted locks.
                                    // TransactionOpetate passes false when it creates them.
                                    Methods.RemoveOrNewLocked(lockedGuid,
                                        PreliminaryUtxosDictionary[response.pack.RequestId][0].mainCoinType, true);
                                    PreliminaryUtxosDictionary.Remove(response.pack.RequestId);
                                }
                                else if (EthPreliminaryUtxosDictionary.ContainsKey(response.pack.RequestId))
                                {
                                    // ETH and BCH hold one lock per request, keyed by the sending
                                    // address and nonce. It is released the same two ways as the
                                    // BTC/XRP locks.
                                    var mainCoinType = EthPreliminaryUtxosDictionary[response.pack.RequestId].mainCoinType;
                                    if (DynamicItems.LockedDictionary.ContainsKey(mainCoinType))
                                    {
                                        if (DynamicItems.LockedDictionary[mainCoinType]
                                            .ContainsKey(EthPreliminaryUtxosDictionary[response.pack.RequestId].guid))
                                        {
                                            DynamicItems.LockedDictionary[mainCoinType]
                                                .Remove(EthPreliminaryUtxosDictionary[response.pack.RequestId].guid);
                                        }
                                    }
                                    List<string> lockedGuid = new List<string>();
                                    lockedGuid.Add(EthPreliminaryUtxosDictionary[response.pack.RequestId].address + "@" +
                                                   EthPreliminaryUtxosDictionary[response.pack.RequestId].nonce);
                                    Methods.RemoveOrNewLocked(lockedGuid,
                                        EthPreliminaryUtxosDictionary[response.pack.RequestId].mainCoinType, true);
                                    EthPreliminaryUtxosDictionary.Remove(response.pack.RequestId);
                                }

                                if (RspTsaApplicationDictionary.ContainsKey(response.pack.RequestId))
                                {
                                    // The pending-check entries of the applications are cleared
                                    // before their status is reset.
                                    RspTsaApplicationDictionary[response.pack.RequestId].ForEach(p =>
                                    {
                                        if (DynamicItems.CheckDictionary.ContainsKey(p.tradeId))
                                            DynamicItems.CheckDictionary.Remove(p.tradeId);
                                    });
                                    RspTsaApplicationDictionary[response.pack.RequestId].ForEach(sp =>
                                    {
                                        // Applications whose send failed go back to Pending, so
                                        // they can be approved and sent again. They were set to
                                        // Winding when the send started.
                                        sp.authStatus = (int)AuthStatus.Pending;
                                        DynamicItems.SqliteDbService.updateApplyOperateStatus(sp);
                                    });
                                    RspTsaApplicationDictionary.Remove(response.pack.RequestId);
                                }

                                if (RspGeneralTransactionDictionary.ContainsKey(response.pack.RequestId))
                                {
                                    RspGeneralTransactionDictionary.Remove(response.pack.RequestId);
                                }

                                // EOS sends get their own error path, which can show the chain's
                                // error code, name and detail. Other groups show the code and
                                // message parsed from resultMsg.
                                if (PreliminaryEosDictionary.ContainsKey(response.pack.RequestId))
                                {
                                    string apiCoinType = PreliminaryEosDictionary[response.pack.RequestId].apiCoinType;
                                    string address = PreliminaryEosDictionary[response.pack.RequestId].address;
                                    PreliminaryEosDictionary.Remove(response.pack.RequestId);
                                    // A null reply or an empty resultMsg gives only the generic
                                    // retry message, and only for sends that are not collection or
                                    // recharge.
                                    if (rspSendTransaction == null ||
                                        string.IsNullOrEmpty(rspSendTransaction.resultMsg))
                                    {
                                        if (!FinanceOperate.ContainsKey(response.pack.RequestId))
                                            MessageBoxEvent?.Invoke("交易发送失败，请稍后重试！");
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // A resultCode of 571 is handled as "coin disabled,
                                            // please top up". Other codes carry a JSON error in
                                            // resultMsg.
                                            if (rspSendTransaction.resultCode == 571)
                                            {
                                                if (!FinanceOperate.ContainsKey(response.pack.RequestId))
                                                    MessageBoxEvent?.Invoke("交易发送失败,币种已禁用，请及时充值！");
                                            }
                                            else
                                            {
                                                // For EOS the resultMsg JSON wraps a second JSON
                                                // document in item.message. Any parse failure falls
                                                // into the generic retry message in the catch.
                                                var item = JsonConvert.DeserializeObject<RspSignTransactionFeild>(rspSendTransaction.resultMsg);
                                                // rspEosFeild.code is the key used to look up
                                                // EosExceptionDictionary just below.
                                                var rspEosFeild = JsonConvert.DeserializeObject<RspEosFeild>(item.message);
                                                // The extra memo is appended only when the error
                                                // code is known and its chinesememo is non-empty.
                                                if (DynamicItems.EosExceptionDictionary.ContainsKey(rspEosFeild.code) && DynamicItems.EosExceptionDictionary[rspEosFeild.code].chinesememo != "")
                                                {
                                                    if (!FinanceOperate.ContainsKey(response.pack.RequestId))
                                                        MessageBoxEvent?.Invoke("交易发送失败，请稍后重试！\r\n" + rspEosFeild.code +
                                                        "\r\n" + rspEosFeild.name + "\r\n" + rspEosFeild.what + "\r\n" + DynamicItems.EosExceptionDictionary[rspEosFeild.code].chinesememo);
                                                }
                                                else
                                                {
                                                    if (!FinanceOperate.ContainsKey(response.pack.RequestId))
                                                        MessageBoxEvent?.Invoke("交易发送失败，请稍后重试！\r\n" + rspEosFeild.code +
                                                        "\r\n" + rspEosFeild.name + "\r\n" + rspEosFeild.what);
                                                }
                                            }
                                        }
                                        catch
                                        {
                                            if (!FinanceOperate.ContainsKey(response.pack.RequestId)) MessageBoxEvent?.Invoke("交易发送失败，请稍后重试！");
                                        }
                                    }
                                }
                                else
                                {
                                    // The same rules apply to non-EOS sends: no message text gives
                                    // the generic retry text, 571 gives the disabled-coin text,
                                    // and otherwise resultMsg is parsed as JSON.
                                    if (rspSendTransaction == null ||
                                        string.IsNullOrEmpty(rspSendTransaction.resultMsg))
                                    {
                                        if (!FinanceOperate.ContainsKey(response.pack.RequestId)) MessageBoxEvent?.Invoke("交易发送失败，请稍后重试！");
                                    }
                                    else
                                    {
                                        try
                                        {
                                            if (rspSendTransaction.resultCode == 571)
                                            {
                                                if (!FinanceOperate.ContainsKey(response.pack.RequestId)) MessageBoxEvent?.Invoke("交易发送失败,币种已禁用，请及时充值！");
                                            }
                                            else
                                            {
                                                // For these groups resultMsg is itself JSON with a
                                                // code and message. They are shown on separate lines
                                                // after the retry text.
                                                var item =
                                                    JsonConvert.DeserializeObject<RspSignTransactionFeild>(
                                                        rspSendTransaction.resultMsg);
                                                if (!FinanceOperate.ContainsKey(response.pack.RequestId)) MessageBoxEvent?.Invoke("交易发送失败，请稍后重试！\r\n" + item.code +
                                                "\r\n" + item.message);
                                            }
                                        }
                                        catch
                                        {
                                            if (!FinanceOperate.ContainsKey(response.pack.RequestId)) MessageBoxEvent?.Invoke("交易发送失败，请稍后重试！");
                                        }
                                    }
                                }
                            }

                            // The FinanceOperate entry is dropped only after both the success and
                            // failure branches have read it. Removing it earlier would show the
                            // message boxes for collection and recharge results.
                            if (FinanceOperate.ContainsKey(response.pack.RequestId))
                                FinanceOperate.Remove(response.pack.RequestId);

                            break;
                        case TransactionCmd.resQueryApply: //处理申请
                                                           // 队列返回
                            DynamicItems.WalletOperateBase.needQueryApply = true;
                            GetApplyData();
                            break;
                        case TransactionCmd.reqTransaction: //处理交易推送
                            // A transaction push flags the coin's history and fetches it at once.
                            // A push that carries a tradeId also refetches the withdrawal
                            // applications.
                            var pushTransaction = Serializer<PushTransactionFeild>.ToObject(bytes);
                            if (pushTransaction != null)
                            {
                                if (!DynamicItems.WalletOperateBase.NeedOpCoin.ContainsKey(pushTransaction.apiCoinType))
                                    DynamicItems.WalletOperateBase.NeedOpCoin.Add(pushTransaction.apiCoinType,
                                        new CoinOperate());
                                DynamicItems.WalletOperateBase.NeedOpCoin[pushTransaction.apiCoinType]
                                    .needQueryTransLog = true;
                                GetGeneralTransaction(pushTransaction.apiCoinType);
                                if (!string.IsNullOrEmpty(pushTransaction.tradeId))
                                {
                                    DynamicItems.WalletOperateBase.needQueryApply = true;
                                    GetApplyData();
                                }
                            }
                            break;
                        case TransactionCmd.resTsaApplications: //处理提币申请
                                                               // 队列返回
                            var tsaApplicationsResult = Serializer<RspTsaApplicationDataFeild>.ToObject(bytes);
                            if (tsaApplicationsResult != null && tsaApplicationsResult.resultCode == (int)ApiResCode.Ok)
                            {
                                bool needRefreshLock;
                                // A null notice list is replaced by an empty one, so the insert
                                // always receives a list.
                                DynamicItems.SqliteDbService.InsertDataToApplyOperatePosition(tsaApplicationsResult.notice != null ? tsaApplicationsResult.notice : new List<RspTsaApplicationFeild>(), out needRefreshLock);
                                if (needRefreshLock)
                                    DynamicItems.WalletOperateBase.needInitApply = true;

                            }

                            break;
                        case TransactionCmd.resTsaApplicationOperate: //处理提币申请审核
                                                                     // 队列返回
                            var tsaOperateResult = Serializer<RspApplyRejectOperateFeild>.ToObject(bytes);
                            if (tsaOperateResult != null && tsaOperateResult.rspTsaApplicationFeild != null)
                            {
                                // The pending-check timestamp set in UpdateApplyData is cleared
                                // once the audit result arrives.
                                if (DynamicItems.CheckDictionary.ContainsKey(tsaOperateResult.rspTsaApplicationFeild
                                    .tradeId))
                                    DynamicItems.CheckDictionary.Remove(tsaOperateResult.rspTsaApplicationFeild.tradeId);
                                // The local record takes the authStatus sent back by the server,
                                // whether the audit was an approval or a rejection.
                                DynamicItems.SqliteDbService.updateApplyOperateData(
                                    tsaOperateResult.rspTsaApplicationFeild,
                                    tsaOperateResult.rspTsaApplicationFeild.authStatus);
                                DynamicItems.WalletOperateBase.needInitApply = true;
                            }

                            // The applications are queried again whatever the reply contained.
                            GetApplyData();
                            break;
                        case TransactionCmd.reqForceTsaApplicationOperate: //处理强制更正申请记录审核状态
                            var tsaForceResult = Serializer<ForceTsaApplicationFeild>.ToObject(bytes);
                            if (tsaForceResult != null && tsaForceResult.resultCode == (int)ApiResCode.Ok)
                            {
                                // The forced status is written to the local record first. Lock
                                // release below depends on that status.
                                DynamicItems.SqliteDbService.updateApplyOperateData(
                                    tsaForceResult,
                                    tsaForceResult.authStatus);
                                try
                                {
                                    // Locks are released only when the server forces the
                                    // application back to Pending. Any other forced status leaves
                                    // the coins locked, because the trade may still be in flight.
                                    if (tsaForceResult.authStatus == (int)AuthStatus.Pending && DynamicItems.LockedDictionary.ContainsKey(tsaForceResult.mainCoinType))
                                    {
                                        List<string> tsaGuids = new List<string>();
                                        // The matching guids are collected first and removed
                                        // afterwards. Removing from a Dictionary while enumerating
                                        // it throws InvalidOperationException.
                                        foreach (var item in DynamicItems.LockedDictionary[tsaForceResult.mainCoinType])
                                        {
                                            if (item.Value.tradeId == tsaForceResult.tradeId)
                                            {
                                                tsaGuids.Add(item.Key);
                                            }
                                        }
                                        if (tsaGuids.Count > 0)
                                        {
                                            bool needRefreshLock = false;
                                            tsaGuids.ForEach(ss =>
                                            {
                                                try
                                                {
                                                    DynamicItems.LockedDictionary[tsaForceResult.mainCoinType].Remove(ss);
                                                    // needRefreshLock is set only after a Remove that
                                                    // did not throw. The persisted lock list is touched
                                                    // only if at least one in-memory entry was really
                                                    // dropped.
                                                    needRefreshLock = true;
                                                }
                                                catch
                                                {

                                                }
                                            });
                                            if (needRefreshLock)
                                            {
                                                Methods.RemoveOrNewLocked(tsaGuids, tsaForceResult.mainCoinType, true);
                                            }
                                        }
                                    }
                                }
                                catch
                                {

                                }
                                // needInitApply is set whenever the reply is OK, even if releasing
                                // the locks threw and was swallowed.
                                DynamicItems.WalletOperateBase.needInitApply = true;
                            }

                            break;
                        case TransactionCmd.resReqAmountChanged: //处理地址余额变更推送
                            var pushWalletAmount = Serializer<PushAddressAmountFeild>.ToObject(bytes);
                            // A change push only marks the coin. The next mod-5 tick fetches the
                            // balances through GetWalletAmount.
                            if (pushWalletAmount.data != null)
                            {
                                if (!DynamicItems.WalletOperateBase.NeedOpCoin.ContainsKey(pushWalletAmount
                                    .apiCoinType))
                                    DynamicItems.WalletOperateBase.NeedOpCoin.Add(pushWalletAmount.apiCoinType,
                                        new CoinOperate());
                                // Only the flag is set. GetWalletAmount later sends the query, and
                                // only if the coin is Used and Checked in the current wallet.
                                DynamicItems.WalletOperateBase.NeedOpCoin[pushWalletAmount.apiCoinType]
                                    .needQueryAmount = true;
                            }

                            break;
                        case TransactionCmd.reqSetProxyAddress://处理代付地址回执信息
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var commonFeild = Serializer<RspCommonFeild>.ToObject(bytes);
                                    if (commonFeild.resultCode == (int)ApiResCode.Ok)
                                    {
                                        // resultData is parsed only to see that it holds a config.
                                        // Its content is not stored. A non-null result triggers a
                                        // fresh fetch of every proxy address.
                                        var proxyAddrConfig =
                                            JsonConvert.DeserializeObject<ProxyAddrConfig>(commonFeild.resultData);
                                        if (proxyAddrConfig != null)
                                        {
                                            GetAllProxyAddressData();
                                        }
                                    }
                                }
                                logger.InfoFormat("指令:{0},代码:{1},设置代付地址回执处理完成！", response.pack.Cmd, response.pack.Code);
                            }
                            break;
                        case TransactionCmd.resSetProxyCoin://处理代付币种阈值回执信息
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var baseResult = Serializer<BaseResponseMessage>.ToObject(bytes);
                                    if (baseResult.resultCode == (int)ApiResCode.Ok)
                                    {
                                        // The single returned ProxyConfig is wrapped in a list for
                                        // the insert. needAfterActions is not read, and
                                        // GetProxyCoin then fetches all settings again.
                                        var proxyCoin = JsonConvert.DeserializeObject<ProxyConfig>(baseResult.resultData);
                                        if (proxyCoin != null)
                                        {
                                            List<ProxyConfig> proxyCoins = new List<ProxyConfig>();
                                            proxyCoins.Add(proxyCoin);
                                            bool needAfterActions;
                                            DynamicItems.SqliteDbService.InsertDataToProxyCoin(proxyCoins, out needAfterActions);
                                            GetProxyCoin();
                                        }
                                    }
                                }
                            }
                            break;
                        case TransactionCmd.resSetProxyPrivKeys:
                            {
                                // Proxy addresses are fetched again before the result is read, on
                                // success and on failure.
                                GetAllProxyAddressData();
                                var commonFeild = Serializer<RspCommonFeild>.ToObject(bytes);
                                if (commonFeild.resultCode == (int)ApiResCode.Ok)
                                    MessageBoxEvent?.Invoke("代付信息同步成功");
                                else
                                    MessageBoxEvent?.Invoke("代付信息同步失败\r\n" + commonFeild.resultData);
                            }
                            break;
                        case TransactionCmd.resGetProxyAddress://处理代付地址信息回执
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var proxyAddressData = Serializer<RspProxyAddrConfig>.ToObject(bytes);
                                    if (proxyAddressData != null && proxyAddressData.ProxyAddrData != null)
                                    {
                                        // The rows go into SQLite first. InitAddressProxy then
                                        // rebuilds the in-memory view, and listeners are told with
                                        // a null item and the ProxyAddrData type.
                                        DynamicItems.SqliteDbService.InsertDataByTransaction(proxyAddressData.ProxyAddrData);
                                        Methods.InitAddressProxy();
                                        DynamicItems.AfterItemValueChanged?.Invoke(null, PublicItemType.ProxyAddrData);
                                    }
                                }
                            }
                            break;
                        case TransactionCmd.resGetProxyCoin://处理获取代付币种信息
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var proxyCoindatas = Serializer<RspProxyConfig>.ToObject(bytes);

                                    if (proxyCoindatas != null)
                                    {
                                        // The proxy coin rows are inserted and listeners are told
                                        // through SingleProxyData. Unlike resSetProxyCoin, this
                                        // case does not fetch again.
                                        DynamicItems.SqliteDbService.InsertDataByTransaction(proxyCoindatas.ProxyCoinData);
                                        DynamicItems.AfterItemValueChanged?.Invoke(null, PublicItemType.SingleProxyData);
                                    }
                                }
                            }
                            break;
                        case TransactionCmd.resCreateChildPath://处理新增子地址子私钥
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var addressResult = Serializer<RspCreateAddressFeild>.ToObject(bytes);
                                    if (addressResult != null && addressResult.addressData != null)
                                    {
                                        if (addressResult.resultCode == 571)
                                        {
                                            MessageBoxEvent?.Invoke("子私钥(子地址)生成异常，请稍后重试！币种已禁用，请及时充值！");
                                            // A 571 result stops the handling completely. The
                                            // pending CreateChildPathOperation entry is kept, and
                                            // no refresh is triggered.
                                            return;
                                        }
                                        var addrData = addressResult.addressData;

                                        if (addrData != null)
                                        {
                                            // The pending entry is found by the reply's RequestId,
                                            // which CreateChildPath used as its key. A reply with
                                            // no matching entry skips the check and the export.
                                            CoinDataEx coinDataEx = CreateChildPathOperation.Find(s =>
                                                s.RequestId == response.pack.RequestId);
                                            if (coinDataEx != null)
                                            {
                                                string parentPubkey = coinDataEx.OpCoinData.CoinPubKey;
                                                // The address is derived locally from the parent key
                                                // and the returned index, then compared with the
                                                // server's address. Only a match leads to exporting
                                                // the child key.
                                                string pubkey = CoinBase.GetPubSubPubKeyByPPubKey(parentPubkey,
                                                    Convert.ToUInt32(addrData.addressIndex), addrData.apiCoinType);
                                                string address = CoinBase.GetAddressByPubKey(pubkey, addrData.apiCoinType);
                                                // needQueryAddress is set in both outcomes, so the
                                                // GetWalletAddress calls below fetch the new address
                                                // row.
                                                DynamicItems.WalletOperateBase.needQueryAddress = true;
                                                if (address != addrData.address)
                                                {
                                                    // WorryAddressDictionary records each coin, once,
                                                    // whose derived address differed, keyed by
                                                    // apiCoinType with the main coin type as the value.
                                                    if (!DynamicItems.WorryAddressDictionary.ContainsKey(addrData.apiCoinType))
                                                        DynamicItems.WorryAddressDictionary.Add(addrData.apiCoinType, addrData.mainCoinType);
                                                    logger.ErrorFormat("指令:{0},错误代码:{1},错误信息:{2}",response.pack.Cmd, opRes.ErrorID, opRes.ErrorMsg + "--地址创建错误：生成地址不一致！");
                                                    MessageBoxEvent?.Invoke("生成地址不一致！请联系管理员！");
                                                }
                                                else
                                                {
                                                    ExportPrivateKey exportPrivateKey = new ExportPrivateKey();
                                                    exportPrivateKey.apiCoinType = addrData.apiCoinType;
                                                    exportPrivateKey.Guid = coinDataEx.Guid;
                                                    exportPrivateKey.addressIndex = addrData.addressIndex;
                                                    exportPrivateKey.Address = addrData.address;
                                                    OnExportChildEvent?.Invoke(exportPrivateKey);
                                                }
                                            }

                                            // List.Remove with null does nothing, so a reply with
                                            // no matching request is harmless here.
                                            CreateChildPathOperation.Remove(coinDataEx);
                                            GetWalletAddress();
                                        }
                                    }
                                    else
                                        logger.ErrorFormat("指令:{0},错误代码:{1},错误信息:{2}",response.pack.Cmd, opRes.ErrorID, opRes.ErrorMsg + "--子私钥(子地址)生成异常");
                                    // This call also runs when the reply has no address data, so
                                    // the address list is refreshed in every non-error outcome.
                                    GetWalletAddress();
                                }
                                else
                                {
                                    logger.ErrorFormat("指令:{0},错误代码:{1},错误信息:{2}", response.pack.Cmd,
                                        opRes.ErrorID, opRes.ErrorMsg + "--子私钥（子地址）生成异常！");
                                    MessageBoxEvent?.Invoke("子私钥（子地址）生成异常，请稍后重试:" + opRes.ErrorID + opRes.ErrorMsg);
                                }
                            }

                            break;
                        case TransactionCmd.reqAlterPathAlias://处理修改地址别名返回
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var aliasResult = Serializer<RspCommonFeild>.ToObject(bytes);
                                    if (aliasResult.resultCode == (int)ApiResCode.Ok)
                                    {
                                        DynamicItems.WalletOperateBase.needQueryAddress = true;
                                        GetWalletAddress();
                                        MessageBoxEvent?.Invoke("地址别名修改成功！");
                                    }
                                    else
                                        MessageBoxEvent?.Invoke("地址别名修改失败！");
                                }
                            }
                            break;
                        case TransactionCmd.reqSynProxyPrivKeys://处理商户地址变更
                            // A push about a merchant address change only marks addresses for the
                            // next fifth-tick poll.
                            DynamicItems.WalletOperateBase.needQueryAddress = true;
                            break;
                        case TransactionCmd.resSynProxyFinance://处理归集地址成功
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    // The reply is read as EOSCommonResult. Its resultData holds
                                    // the JSON of the stored collection setting.
                                    var rspDatas = Serializer<EOSCommonResult>.ToObject(bytes);
                                    if (rspDatas.resultCode == (int)ApiResCode.Ok)
                                    {
                                        List<CashFinanceBase> cashFinanceBaseData = new List<CashFinanceBase>();
                                        var cashFinance = JsonConvert.DeserializeObject<CashFinanceBase>(rspDatas.resultData);
                                        if (cashFinance != null)
                                        {
                                            cashFinanceBaseData.Add(cashFinance);
                                            DynamicItems.SqliteDbService.InsertDataByTransaction(cashFinanceBaseData);
                                            DynamicItems.WalletOperateBase.needQueryFinance = true;
                                        }
                                    }
                                }
                                logger.InfoFormat("指令:{0},代码:{1},设置代付地址回执处理完成！", response.pack.Cmd, response.pack.Code);
                            }
                            break;
                        case TransactionCmd.resSynProxyRecharge://处理归集阈值查询回执信息
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var cashFinanceRecharges = Serializer<RspCashFinanceRechargeFeild>.ToObject(bytes);
                                    if (cashFinanceRecharges != null)
                                    {
                                        List<CashFinanceBase> cashFinanceBaseData = new List<CashFinanceBase>();
                                        // Entries with an empty mainCoinType or coinType are
                                        // dropped. For example, an entry with amountMin "5" and no
                                        // amountMax gets amountMax set to MaximumNotLimited and
                                        // keeps its minimum.
                                        cashFinanceRecharges.CashFinanceBaseData.ForEach(p =>
                                        {
                                            if (!string.IsNullOrEmpty(p.mainCoinType) && !string.IsNullOrEmpty(p.coinType))
                                            {
                                                // Each missing bound is filled with its
                                                // not-limited value.
                                                if (string.IsNullOrEmpty(p.amountMax))
                                                {
                                                    p.amountMax = ((int)AmountBalace.MaximumNotLimited).ToString();
                                                }
                                                if (string.IsNullOrEmpty(p.amountMin))
                                                {
                                                    p.amountMin = ((int)AmountBalace.MinimumNotLimited).ToString();
                                                }
                                                cashFinanceBaseData.Add(p);
                                            }
                                        });
                                        if (cashFinanceBaseData.Count > 0) DynamicItems.SqliteDbService.InsertDataByTransaction(cashFinanceBaseData);
                                        // needInitFinance asks for the in-memory finance settings
                                        // to be rebuilt from what was just stored.
                                        DynamicItems.WalletOperateBase.needInitFinance = true;
                                        // The finance settings are not polled again until a
                                        // successful resSynProxyFinance sets needQueryFinance.
                                        DynamicItems.WalletOperateBase.needQueryFinance = false;
                                    }
                                }
                                logger.InfoFormat("指令:{0},代码:{1},查询代付币种阈值回执处理完成！", response.pack.Cmd, response.pack.Code);
                            }
                            break;
                        case TransactionCmd.resForceUpdateAddressAmount:
                            {
                                if (opRes.ErrorID == 0)
                                {
                                    var forceUpdateResult = Serializer<RspForceUpdateAddrAmt>.ToObject(bytes);
                                    // Only the coin is flagged. The corrected amounts arrive
                                    // through the usual resQueryAddressAmount reply on a later
                                    // poll.
                                    if (forceUpdateResult != null && forceUpdateResult.notice != null)
                                    {
                                        // The coin key is taken from the first notice only. An
                                        // empty notice list would throw and be caught by the outer
                                        // handler.
                                        if (!DynamicItems.WalletOperateBase.NeedOpCoin.ContainsKey(
                                            forceUpdateResult.notice[0].apiCoinType))
                                            DynamicItems.WalletOperateBase.NeedOpCoin.Add(forceUpdateResult.notice[0].apiCoinType,
                                                new CoinOperate());
                                        DynamicItems.WalletOperateBase.NeedOpCoin[forceUpdateResult.notice[0].apiCoinType]
                                            .needQueryAmount =
                                            true;
                                    }
                                }
                            }
                            break;
                    }
                    logger.InfoFormat("packCmd:{0},packCode:{1},data processing end!", response.pack.Cmd,
                        response.pack.Code);
                }
                catch (Exception ex)
                {
                    logger.InfoFormat("packCmd:{0},packCode:{1},data processing exception!exception message:{2}",
                        response.pack.Cmd, response.pack.Code, ex.Message);
                    logger.ErrorFormat("packCmd:{0},packCode:{1},data processing exception!exception message:{2}",
                        response.pack.Cmd, response.pack.Code, ex.Message);
                }
            }
        }

        /// <summary>
        /// 设置代付地址
        /// </summary>
        /// <param name="reqSetProxyAddrConfig"></param>
        /// <returns></returns>
        public bool SetProxyAddress(ProxyAddrConfig reqSetProxyAddrConfig)
        {
            if (!IsLogin) return false;

            // The whole config object is serialized as sent. No pending state is stored, because
            // the reply handler refetches all proxy addresses.
            byte[] bytes = Serializer<ProxyAddrConfig>.ToBytes(reqSetProxyAddrConfig);
            int requestId = GetRequestId(true);
            byte[] package = Parse.Req((short)TransactionCmd.reqSetProxyAddress, 0, 1, requestId, bytes, "wins");

            bool result = Send(package);
            logger.Info("向服务器发起代付地址配置" + (result ? "发送成功" : "发送失败") +
                        "，商户号：" + DynamicItems.CurrentUser.merchantId + "，币种：" + reqSetProxyAddrConfig.apiCoinType +
                        "，地址：" + reqSetProxyAddrConfig.address + "阈值max-min：" + reqSetProxyAddrConfig.amountMax + "-" +
                        reqSetProxyAddrConfig.amountMin + "，指令：" + (short)TransactionCmd.reqSetProxyAddress);
            return result;
        }

        /// <summary>
        /// 查询地址
        /// </summary>
        /// <returns></returns>
        public bool GetWalletAddress()
        {
            // An idle state counts as success. The query is sent only while needQueryAddress is
            // set.
            if (!DynamicItems.WalletOperateBase.needQueryAddress) return true;
            // This method does not clear needQueryAddress. The resGetWalletPath reply clears it,
            // so until a reply arrives every fifth tick sends again.
            short opCmd = (short)TransactionCmd.resGetWalletPath;
            if (!IsLogin) return false;

            ReqPathDataFeild reqPath = new ReqPathDataFeild();

            // The request is incremental, from the highest stored path id and update time for this
            // merchant.
            reqPath.id = DynamicItems.SqliteDbService.GetLastPathId(DynamicItems.CurrentUser.merchantId);
            // The update time is read per merchant, like the id, so the two bounds of the
            // incremental request refer to the same data.
            reqPath.updateTime = DynamicItems.SqliteDbService.GetLastPathUpdateTime(DynamicItems.CurrentUser.merchantId).ToString();
            reqPath.merchId = DynamicItems.CurrentUser.merchantId;
            return Methods.SendDataToService(reqPath, opCmd, this, "获取地址信息", "", -1);
        }

        /// <summary>
        /// 同步代付私钥信息
        /// </summary>
        /// <param name="proxyKeys"></param>
        /// <returns></returns>
        public bool SetProxyPrivKeys(List<ProxyPrivKey> proxyKeys)
        {
            if (!IsLogin) return false;
            // The whole key list goes in one packet. The resSetProxyPrivKeys reply shows a message
            // and fetches proxy addresses again.
            ReqUpdateProxyPrivKey req = new ReqUpdateProxyPrivKey()
            {
                merchantId = DynamicItems.CurrentUser.merchantId,
                proxyPrivKeys = proxyKeys
            };
            byte[] bytes = Serializer<ReqUpdateProxyPrivKey>.ToBytes(req);
            int requestId = GetRequestId(true);
            byte[] package = Parse.Req((short)TransactionCmd.resSetProxyPrivKeys, 0, 1, requestId, bytes, "wins");

            bool result = Send(package);
            logger.Info("向服务器发起代付信息同步" + (result ? "发送成功" : "发送失败") +
                        "，商户号：" + DynamicItems.CurrentUser.merchantId);
            return result;
        }

        /// <summary>
        /// 获取归集配置
        /// </summary>
        /// <returns></returns>
        public bool GetFinanceRechargeSetting()
        {
            short opCmd = (short)TransactionCmd.resSynProxyRecharge;
            // A current wallet is required, because the request names its master public key.
            // Without one, false is returned before the login check.
            if (DynamicItems.CurrentWallet == null) return false;
            if (!IsLogin) return false;
            var req = new ReqFinanceRechargeFeild
            {
                merchantId = DynamicItems.CurrentUser.merchantId,
                walletPubKey = DynamicItems.CurrentWallet.WalletMasterPubKey
            };
            return Methods.SendDataToService(req, opCmd, this, "获取归集配置信息", "", -1);
        }

        /// <summary>
        /// 查询提币申请
        /// </summary>
        /// <returns></returns>
        public bool GetApplyData()
        {
            // It returns true without sending unless needQueryApply is set. The reply handler
            // decides when to query again.
            if (!DynamicItems.WalletOperateBase.needQueryApply) return true;
            short opCmd = (short)TransactionCmd.resTsaApplications;

            if (!IsLogin) return false;
            ReqTsaApplicationFeild req = new ReqTsaApplicationFeild();
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            // The server is asked only for applications changed after the newest locally stored
            // update time.
            string time = DynamicItems.SqliteDbService.GetLastApplyUpdateDateTime();
            req.updateTime = time;

            return Methods.SendDataToService(req, opCmd, this, "查询提币申请信息", "", -1);
        }

        /// <summary>
        /// Runs on every fifth ServiceTimer tick. It sends one history query for each Used and
        /// Checked coin whose needQueryTransLog flag is set.
        /// </summary>
        public void GetAllTransactionData()
        {
            if (!IsLogin) return;
            if (DynamicItems.CurrentWallet == null || DynamicItems.CurrentWallet.CoinDatas == null) return;
            DynamicItems.CurrentWallet.CoinDatas.ForEach(p =>
            {

                // Only coins that are both Used and Checked are polled.
                if (p.Used && p.Checked)
                {
                    // A coin seen for the first time gets a new CoinOperate. Its default
                    // needQueryTransLog value decides whether history is queried right away.
                    if (!DynamicItems.WalletOperateBase.NeedOpCoin.ContainsKey(p.ApiCoinType))
                        DynamicItems.WalletOperateBase.NeedOpCoin.Add(p.ApiCoinType, new CoinOperate());
                    if (DynamicItems.WalletOperateBase.NeedOpCoin[p.ApiCoinType].needQueryTransLog)
                    {
                        GetGeneralTransaction(p.ApiCoinType);

                    }
                }
            });
        }

        /// <summary>
        /// 获取代付币种阈值
        /// </summary>
        /// <returns></returns>
        public bool GetProxyCoin()
        {
            if (!IsLogin) return false;
            ReqProxyQuery reqProxyQuery = new ReqProxyQuery()
            {
                merchantId = DynamicItems.CurrentUser.merchantId
            };
            byte[] bytes = Serializer<ReqProxyQuery>.ToBytes(reqProxyQuery);
            int requestId = GetRequestId(true);
            byte[] package = Parse.Req((short)TransactionCmd.resGetProxyCoin, 0, 1, requestId, bytes, "wins");

            bool result = Send(package);
            logger.Info("获取代付币种阈值" + (result ? "发送成功" : "发送失败") +
                        "，商户号：" + DynamicItems.CurrentUser.merchantId + "，指令：" + (short)TransactionCmd.resGetProxyCoin);
            return result;
        }
        /// <summary>
        /// 查询交易记录
        /// </summary>
        /// <param name="apiCoinType"></param>
        /// <returns></returns>
        public bool GetGeneralTransaction(string apiCoinType)
        {
            if (!IsLogin) return false;
            ReqGeneralTransactionFeild req = new ReqGeneralTransactionFeild();
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            var lastTransactions =
                DynamicItems.SqliteDbService.GetLastGeneralTransaction(apiCoinType, DynamicItems.CurrentUser.merchantId);
            // History resumes from the last stored record's timestamp. With nothing stored it
            // starts 30 days back. The end is one day ahead, so clock skew cannot cut off recent
            // records.
            if (lastTransactions.Count > 0)
                req.startTimestamp = lastTransactions[0].updateTimestamp;
            else
                req.startTimestamp = Util.GetTimeStamp(DateTime.UtcNow.AddDays(-30)).ToString();
            // For example, a query run now with no stored history asks for the span from 30 days
            // ago to one day ahead, 31 days in all.
            req.endTimestamp = Util.GetTimeStamp(DateTime.UtcNow.AddDays(1)).ToString();
            req.apiCoinType = apiCoinType;
            return Methods.SendDataToService(req, (short)TransactionCmd.resQueryGeneralTransaction, this,
                "查询交易记录", "", -1);
        }

        /// <summary>
        /// 强制更正资金
        /// </summary>
        /// <returns></returns>
        public bool ForceUpdateAddressAmount(string apiCoinType, List<string> addresses)
        {
            if (!IsLogin) return false;
            ReqForceUpdateAddrAmt req = new ReqForceUpdateAddrAmt();
            string addrs = "";
            // The joined string is sent in one request. The reply only flags the first notice's
            // coin for the next balance poll.
            addresses.ForEach(p =>
            {
                // The addresses are joined with "@". For example, [a, b] gives "a@b".
                addrs += addrs == "" ? p : "@" + p;
            });
            req.addresses = addrs;
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            req.apiCoinType = apiCoinType;
            return Methods.SendDataToService(req, (short)TransactionCmd.resForceUpdateAddressAmount, this,
                "强制更正资金", "", -1);
        }
        /// <summary>
        /// 强制更正申请状态
        /// </summary>
        /// <param name="apiCoinType"></param>
        /// <param name="tradeId"></param>
        /// <param name="authStatus"></param>
        /// <returns></returns>
        public bool ForceUpdateApplyData(string apiCoinType, string tradeId, int authStatus)
        {
            if (!IsLogin) return false;
            ReqForceUpdateApplyData req = new ReqForceUpdateApplyData();
            req.tradeId = tradeId;
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            req.apiCoinType = apiCoinType;
            // authStatus travels as a string. The reqForceTsaApplicationOperate reply applies it
            // locally and may release locks.
            req.authStatus = authStatus.ToString();
            return Methods.SendDataToService(req, (short)TransactionCmd.reqForceTsaApplicationOperate, this,
                "强制更正申请状态", "", -1);
        }

        /// <summary>
        /// 查询余额
        /// </summary>
        /// <returns></returns>
        public void GetWalletAmount()
        {
            if (DynamicItems.CurrentWallet == null || DynamicItems.CurrentWallet.CoinDatas == null) return;
            DynamicItems.CurrentWallet.CoinDatas.ForEach(p =>
            {
                if (p.Used && p.Checked)
                {
                    if (!DynamicItems.WalletOperateBase.NeedOpCoin.ContainsKey(p.ApiCoinType))
                        DynamicItems.WalletOperateBase.NeedOpCoin.Add(p.ApiCoinType, new CoinOperate());
                    if (DynamicItems.WalletOperateBase.NeedOpCoin[p.ApiCoinType].needQueryAmount)
                    {
                        short opCmd = (short)TransactionCmd.resQueryAddressAmount;
                        // Login is checked only inside the loop, once a coin needs querying. This
                        // return ends only the current lambda call, so the remaining coins are
                        // still visited.
                        if (!IsLogin) return;
                        ReqAddressAmountFeild reqAmounts = new ReqAddressAmountFeild();
                        ClassTable Tables = Methods.GetClassTable<AddressAmount>();
                        // Balances are fetched incrementally from the newest updateTime in the
                        // AddressAmount table.
                        reqAmounts.updateTime = DynamicItems.SqliteDbService.GetMaxOrMinIndexData(Tables.tableName, "updateTime", true).ToString();
                        reqAmounts.merchantId = DynamicItems.CurrentUser.merchantId;
                        reqAmounts.apiCoinType = p.ApiCoinType;
                        // Every balance request here uses type 0.
                        reqAmounts.type = 0;
                        if (reqAmounts.mainCoinType == ((int)CoinType.ETH).ToString() &&
                            reqAmounts.mainCoinType != reqAmounts.coinType)
                            reqAmounts.contractAddress = reqAmounts.coinType;
                        else
                            reqAmounts.contractAddress = "";
                        // The send result is ignored. needQueryAmount stays set until the reply
                        // clears it, so a failed send is tried again on the next fifth tick.
                        Methods.SendDataToService(reqAmounts, opCmd, this, "获取地址信息", "", -1);
                    }
                }
            });
        }

        /// <summary>
        /// 请求管理信息基础
        /// 包含每种管理员信息基本信息
        /// </summary>
        /// <returns></returns>
        public bool QueryWalletBaseInfo()
        {
            // The flag is reset before sending, so the 30-second timer keeps retrying until an OK
            // reply arrives.
            queryBaseWalletSucceed = false;
            short opCmd = (short)TransactionCmd.resQueryWallet;
            if (!IsLogin) return false;

            // Only the merchant id is sent. The reply replaces the whole base wallet list.
            ReqCommonMerchantIdFeild req = new ReqCommonMerchantIdFeild();
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            return Methods.SendDataToService(req, opCmd, this, StaticItems.LanguageCmd.QueryWalletInfoRequestSucceed, StaticItems.LanguageCmd.QueryWalletInfoRequestFailed, -1);
        }

        /// <summary>
        /// 请求钱包详情
        /// </summary>
        /// <returns></returns>
        public bool QueryWalletDetails(string deviceGuid)
        {
            short opCmd = (short)TransactionCmd.reqQueryWalletDetails;
            if (!IsLogin) return false;

            // The reply updates or adds the wallet with this deviceGuid in
            // ManagerWalletInfomation.WalletInfos.
            ReqQueryWalletDetailsFeild req = new ReqQueryWalletDetailsFeild();
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            req.deviceGuid = deviceGuid;
            return Methods.SendDataToService(req, opCmd, this, StaticItems.LanguageCmd.QueryWalletDetailsRequestSucceed, StaticItems.LanguageCmd.QueryWalletDetailsRequestFailed, -1);
        }

        /// <summary>
        /// 查询钱包余额
        /// </summary>
        /// <param name="walletPubKey"></param>
        /// <returns></returns>
        public bool QueryWalletBalance(string walletPubKey)
        {
            short opCmd = (short)TransactionCmd.resQueryWalletBalanceFeild;
            if (!IsLogin) return false;

            // The reply is merged into ManagerWalletBalace by walletPubKey.
            ReqQueryWalletBalanceFeild req = new ReqQueryWalletBalanceFeild();
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            req.walletPubKey = walletPubKey;
            return Methods.SendDataToService(req, opCmd, this, StaticItems.LanguageCmd.QueryWalletBalanceRequestSucceed, StaticItems.LanguageCmd.QueryWalletBalanceRequestFailed, -1);
        }
        /// <summary>
        /// 查询代付地址配置信息
        /// </summary>
        /// <returns></returns>
        public bool GetProxyAddress(string apiCoinType)
        {
            if (!IsLogin) return false;

            string mainCoinType, subCoinType;
            // apiCoinType must have the form "main@sub". Without an "@", strArr[1] throws
            // IndexOutOfRangeException.
            string[] strArr = apiCoinType.Split('@');
            mainCoinType = strArr[0];
            subCoinType = strArr[1];
            // Main and sub coin types are sent separately. The resGetProxyAddress case stores the
            // reply in SQLite.
            ReqProxyAddressQuery reqProxyAddress = new ReqProxyAddressQuery()
            {
                merchantId = DynamicItems.CurrentUser.merchantId,
                mainCoinType = mainCoinType,
                subCoinType = subCoinType
            };

            byte[] bytes = Serializer<ReqProxyAddressQuery>.ToBytes(reqProxyAddress);
            int requestId = GetRequestId(true);
            byte[] package = Parse.Req((short)TransactionCmd.resGetProxyAddress, 0, 1, requestId, bytes, "wins");

            bool result = Send(package);
            logger.Info("获取代付地址配置" + (result ? "发送成功" : "发送失败") +
                        "，商户号：" + DynamicItems.CurrentUser.merchantId + "，币种：" + apiCoinType + "，指令：" + (short)TransactionCmd.resGetProxyAddress);
            return result;
        }

        /// <summary>
        /// 查询所有已启用币种的代付地址配置
        /// </summary>
        public void GetAllProxyAddressData()
        {
            if (!IsLogin) return;
            if (DynamicItems.CurrentWallet != null)
            {
                // Only Used is tested here, not Checked, unlike the balance and history pollers.
                DynamicItems.CurrentWallet.CoinDatas.ForEach(s =>
                {
                    if (s.Used) GetProxyAddress(s.ApiCoinType);
                });
            }
        }

        /// <summary>
        /// 新增或修改用户信息
        /// </summary>
        /// <param name="userInfo"></param>
        /// <param name="operateType"></param>
        /// <returns></returns>
        public bool AddOrAlterUserInfo(ReqSetUserInfoFeild userInfo, int operateType)
        {
            short opCmd = (short)TransactionCmd.resCreateUserInfo;
            if (!IsLogin) return false;
            // The requestId must be new, because Dictionary.Add throws if it is already a key. The
            // entry is consumed by the resCreateUserInfo reply.
            int requestId = GetRequestId(true);
            // The operation type is keyed by requestId, so the reply handler can tell an add from
            // an alter.
            AddOrAlterTypeDictionary.Add(requestId, operateType);
            return Methods.SendDataToService(userInfo, opCmd, this, StaticItems.LanguageCmd.AddOrAlterUserInfoRequestSucceed, StaticItems.LanguageCmd.AddOrAlterUserInfoRequestFailed, requestId);
        }

        /// <summary>
        /// 请求管理信息
        /// </summary>
        /// <returns></returns>
        public bool QueryUserInfo()
        {
            // The flag is reset before the login check. A call made while logged out still leaves
            // the timer retrying once login happens.
            queryBaseUserSucceed = false;
            short opCmd = (short)TransactionCmd.resQueryUserInfo;
            if (!IsLogin) return false;

            ReqCommonMerchantIdFeild req = new ReqCommonMerchantIdFeild();
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            return Methods.SendDataToService(req, opCmd, this, StaticItems.LanguageCmd.QueryUserInfoRequestSucceed, StaticItems.LanguageCmd.QueryUserInfoRequestFailed, -1);
        }

        /// <summary>
        /// 提币申请审核操作
        /// </summary>
        /// <param name="rspTsaApplicationFeild">提币申请记录</param>
        /// <returns></returns>
        public bool UpdateApplyData(RspTsaApplicationFeild rspTsaApplicationFeild)
        {
            short opCmd = (short)TransactionCmd.resTsaApplicationOperate;
            if (!IsLogin) return false;

            if (rspTsaApplicationFeild != null)
            {
                // The application is marked Winding and its check time recorded before sending. If
                // the send fails it is put back to Pending and the check entry removed.
                rspTsaApplicationFeild.authStatus = (int)AuthStatus.Winding;
                DynamicItems.SqliteDbService.updateApplyOperateStatus(rspTsaApplicationFeild);
                if (DynamicItems.CheckDictionary.ContainsKey(rspTsaApplicationFeild.tradeId))
                    DynamicItems.CheckDictionary[rspTsaApplicationFeild.tradeId] = Util.GetTimeStamp();
                else
                    DynamicItems.CheckDictionary.Add(rspTsaApplicationFeild.tradeId, Util.GetTimeStamp());
            }
            // The request carries the current user's id and type along with the tradeId of the
            // application.
            ReqTsaAppStatusFeild req = new ReqTsaAppStatusFeild();
            req.status = (int)AuthStatus.ReModify;
            req.merchtId = DynamicItems.CurrentUser.merchantId;
            req.userId = DynamicItems.CurrentUser.userId;
            req.userType = DynamicItems.CurrentUser.userType;
            req.tradeId = rspTsaApplicationFeild.tradeId;
            // The send result decides the rollback below. On success the Winding status and check
            // entry remain until the resTsaApplicationOperate reply.
            bool sendResult = Methods.SendDataToService(req, opCmd, this, "提币申请记录审核/驳回操作", "", -1);
            if (!sendResult)
            {
                if (rspTsaApplicationFeild != null)
                {
                    rspTsaApplicationFeild.authStatus = (int)AuthStatus.Pending;
                    DynamicItems.SqliteDbService.updateApplyOperateStatus(rspTsaApplicationFeild);
                    if (DynamicItems.CheckDictionary.ContainsKey(rspTsaApplicationFeild.tradeId))
                        DynamicItems.CheckDictionary.Remove(rspTsaApplicationFeild.tradeId);
                }
            }
            return sendResult;
        }

        /// <summary>
        /// 更新钱包公钥到服务器
        /// </summary>
        /// <returns></returns>
        public void UpdateWalletCoinPubKeyToService()
        {
            if (DynamicItems.CurrentWallet == null) return;
            // Every Used main-chain coin of the current wallet is synced under the same wallet
            // master public key.
            string walletPubKey = DynamicItems.CurrentWallet.WalletMasterPubKey;
            DynamicItems.CurrentWallet.CoinDatas.ForEach(p =>
            {
                // Only main-chain coins (MainCoinType == CoinType) have their public key pushed.
                // Tokens share the chain key.
                if (p.Used && p.MainCoinType == p.CoinType)
                {
                    UpdateCoinPubKeyToService(walletPubKey, p.CoinPubKey,p.ApiCoinType);
                }
            });
        }

        /// <summary>
        /// 更新币种公钥到服务端
        /// </summary>
        /// <param name="walletPubKey"></param>
        /// <param name="coinPubKey"></param>
        /// <param name="apiCoinType"></param>
        /// <returns></returns>
        public bool UpdateCoinPubKeyToService(string walletPubKey, string coinPubKey,string apiCoinType)
        {
            short opCmd = (short)TransactionCmd.resCreateRootPath;
            if (!IsLogin) return false;
            string mainCoinType;
            // For example, "X@Y" gives mainCoinType X. An apiCoinType without "@" uses the whole
            // string, because Split then returns a single element.
            string[] strArr = apiCoinType.Split('@');
            mainCoinType = strArr[0];
            // Coins whose chain is not in the supported contract list are skipped and reported as
            // success.
            if (DynamicItems.ContractDatas.ContractDataList.Find(ps => ps.mainCoinType == mainCoinType) == null)
                return true;

            ReqCreateRootPathFeild req = new ReqCreateRootPathFeild();
            req.apiCoinType = apiCoinType;
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            req.coinPubkey = coinPubKey;
            req.walletPubkey = walletPubKey;
            return Methods.SendDataToService(req, opCmd, this, "同步币种公钥", "", -1);
        }

        /// <summary>
        /// 获取单个用户详细
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool QueryUserDatails(long userId, string keyStore = "")
        {
            short opCmd = (short)TransactionCmd.resQueryUserDetails;
            if (!IsLogin) return false;

            ReqCommonMerchantIdUserIdFeild req = new ReqCommonMerchantIdUserIdFeild();
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            req.userId = userId;
            // A fresh id is taken even without a keyStore, so each detail reply can be matched
            // against AddAlterWalletDictionary.
            int requestId = GetRequestId(true);
            // The keyStore is kept per request, so the detail reply can trigger the wallet
            // binding.
            if (keyStore != "") AddAlterWalletDictionary.Add(requestId, keyStore);
            return Methods.SendDataToService(req, opCmd, this, StaticItems.LanguageCmd.QueryUserDetailsRequestSucceed, StaticItems.LanguageCmd.QueryUserDetailsRequestFailed, requestId);
        }

        /// <summary>
        /// 查询权限
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool QueryPermissionInfo(long userId)
        {
            short opCmd = (short)TransactionCmd.resQueryPermission;
            if (!IsLogin) return false;

            // The reply is stored in DynamicItems.BasePermissions under the userId it carries.
            ReqCommonMerchantIdUserIdFeild req = new ReqCommonMerchantIdUserIdFeild();
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            req.userId = userId;
            return Methods.SendDataToService(req, opCmd, this, StaticItems.LanguageCmd.QueryPermissionInfoRequestSucceed, StaticItems.LanguageCmd.QueryPermissionInfoRequestFailed, -1);
        }

        /// <summary>
        /// 修改用户状态
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool AlterUserStatus(long userId, int status)
        {
            short opCmd = (short)TransactionCmd.reqAlterUserStatus;
            if (!IsLogin) return false;

            // status is sent unchanged. On success the reply refreshes only the user list.
            ReqAlterUserStatusFeild req = new ReqAlterUserStatusFeild();
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            req.userId = userId;
            req.status = status;
            return Methods.SendDataToService(req, opCmd, this, StaticItems.LanguageCmd.AlterUserStatusRequestSucceed, StaticItems.LanguageCmd.AlterUserStatusRequestFailed, -1);
        }

        /// <summary>
        /// 新增或修改钱包
        /// </summary>
        /// <param name="walletInfo"></param>
        /// <param name="operateType"></param>
        /// <param name="walletMasterKey"></param>
        /// <returns></returns>
        public bool OperateWalletInfo(ReqSetWalletInfoFeild walletInfo, int operateType, string walletMasterKey)
        {
            short opCmd = (short)TransactionCmd.resCreateWallet;
            if (!IsLogin) return false;
            int requestId = GetRequestId(true);
            // The add/alter type is recorded on every call. The binding text is recorded only when
            // the condition below holds.
            AddOrAlterTypeDictionary.Add(requestId, operateType);
            // The binding data is recorded only for the current user's own wallet, and only when a
            // master key was given.
            if (!string.IsNullOrEmpty(walletMasterKey) && walletInfo.userId == DynamicItems.CurrentUser.userId)
                AddAlterWalletDictionary.Add(requestId, walletMasterKey + "@" + walletInfo.walletPubKey);
            return Methods.SendDataToService(walletInfo, opCmd, this, StaticItems.LanguageCmd.OperateWalletRequestSucceed, StaticItems.LanguageCmd.OperateWalletRequestFailed, requestId);
        }

        /// <summary>
        /// 解绑钱包
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="walletPubKey"></param>
        /// <param name="deviceGuid"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool UntyingWalletInfo(long userId, string walletPubKey, string deviceGuid, int status)
        {
            short opCmd = (short)TransactionCmd.reqUntyingWalletInfo;
            if (!IsLogin) return false;

            // status, deviceGuid and walletPubKey are passed through as given. On success the
            // reply refreshes the user and wallet lists.
            ReqUntyingWalletBind req = new ReqUntyingWalletBind();
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            req.userId = userId;
            req.status = status;
            req.deviceGuid = deviceGuid;
            req.walletPubKey = walletPubKey;
            return Methods.SendDataToService(req, opCmd, this, StaticItems.LanguageCmd.WalletBindRequestSucceed, StaticItems.LanguageCmd.WalletBindRequestFailed, -1);
        }

        /// <summary>
        /// 修改登入密码
        /// </summary>
        /// <param name="oldPwd"></param>
        /// <param name="newPwd"></param>
        /// <returns></returns>
        public bool AlterLoginPassword(long userId, string oldPwd, string newPwd)
        {
            // The command is resQuit. An OK reply sets ForceQuit and raises PasswordChanged, while
            // a failure shows the server's code and message.
            short opCmd = (short)TransactionCmd.resQuit;
            if (!IsLogin) return false;

            ReqAlterPasswordFeild req = new ReqAlterPasswordFeild();
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            req.userId = userId;
            // Both passwords are AES-encrypted with AesHelper before they are sent.
            req.oldpassword = AesHelper.Encrypt(oldPwd);
            req.newpassword = AesHelper.Encrypt(newPwd);
            return Methods.SendDataToService(req, opCmd, this, StaticItems.LanguageCmd.AlterPasswordRequestSucceed, StaticItems.LanguageCmd.AlterPasswordRequestFailed, -1);
        }

        /// <summary>
        /// 请求支持币种信息
        /// </summary>
        /// <returns></returns>
        public bool GetSupportContractData()
        {
            if (!IsLogin) return false;
            // The reply fills DynamicItems.ContractDatas, which UpdateCoinPubKeyToService and the
            // amount scaling both read.
            short opCmd = (short)TransactionCmd.reqGetContractInfo;

            if (!IsLogin) return false;
            ReqCommonMerchantIdFeild req = new ReqCommonMerchantIdFeild();
            req.merchantId = DynamicItems.CurrentUser.merchantId;
            return Methods.SendDataToService(req, opCmd, this, StaticItems.LanguageCmd.QuerySupportCoinsRequestSucceed, StaticItems.LanguageCmd.QuerySupportCoinsRequestFailed, -1);
        }

        #region 基础（通用）
        protected override void SetCallBack()
        {
            // Only the base callback setup runs. This class registers nothing extra here.
            SetBaseCallback();
        }
        public void GetRefBlockInfo()
        {
            // One request is sent per qualifying coin, and the resRefBlock case caches each result
            // by apiCoinType.
            if (!IsLogin) return;
            if (DynamicItems.CurrentWallet != null && DynamicItems.CurrentWallet.CoinDatas != null)
            {
                DynamicItems.CurrentWallet.CoinDatas.ForEach(s =>
                {
                    // Reference-block info is fetched only for EOS-group coins that are Used and
                    // Checked.
                    if (s.Used && s.Checked && s.CoinGroup == ((int)CoinGroup.EOS))
                    {
                        GetRefBlock(s.ApiCoinType);
                    }
                });
            }
        }
        public bool GetRefBlock(string apiCoinType)
        {
            short opCmd = (short)TransactionCmd.resRefBlock;
            if (!IsLogin) return false;

            ReqRefBlock refBlock = new ReqRefBlock()
            {
                merchantId = DynamicItems.CurrentUser.merchantId,
                apiCoinType = apiCoinType
            };

            // A fresh request id is passed, although the resRefBlock case does not look it up.
            int requestId = GetRequestId(true);
            return Methods.SendDataToService(refBlock, opCmd, this, "获取引用区块信息", "", requestId);
        }
        /// <summary>
        /// 设置代付币种阈值
        /// </summary>
        /// <param name="reqSetProxyConfig"></param>
        /// <returns></returns>
        public bool SetProxyCoin(ProxyConfig reqSetProxyConfig)
        {
            if (!IsLogin) return false;

            // The config is serialized as given. The resSetProxyCoin reply stores the returned
            // setting and then fetches all proxy coin settings.
            byte[] bytes = Serializer<ProxyConfig>.ToBytes(reqSetProxyConfig);
            int requestId = GetRequestId(true);
            byte[] package = Parse.Req((short)TransactionCmd.resSetProxyCoin, 0, 1, requestId, bytes, "wins");

            bool result = Send(package);
            logger.Info("向服务器发起代付地址配置" + (result ? "发送成功" : "发送失败") + "，商户号：" + DynamicItems.CurrentUser.merchantId
                        + "，配置币种：" + reqSetProxyConfig.apiCoinType + "，配置Max-Min阈值：" + reqSetProxyConfig.thresholdMax + "-" + reqSetProxyConfig.thresholdMin + "，指令：" + (short)TransactionCmd.resSetProxyCoin);
            return result;
        }
        /// <summary>
        /// 发送交易数据
        /// </summary>
        /// <param name="ExchangeAssressData"></param>
        /// <param name="GeneralTransactions"></param>
        /// <param name="signTxStr"></param>
        /// <param name="coinData"></param>
        /// <param name="preliminaryUtxos"></param>
        /// <param name="preliminaryEthUtxo"></param>
        /// <param name="sendBuilder"></param>
        /// <param name="rspTsaApplicationData"></param>
        /// <param name="nonce"></param>
        /// <param name="ToAddress"></param>
        /// <param name="trancType"></param>
        /// <param name="financeRechargeOperateInfo"></param>
        /// <returns></returns>

        public bool TransactionOpetate(ExchangeAssress ExchangeAssressData, List<GeneralTransaction> GeneralTransactions, string signTxStr, CoinData coinData, List<UtxoData> preliminaryUtxos, UtxoAllData preliminaryEthUtxo, SendBuilder sendBuilder, List<RspTsaApplicationFeild> rspTsaApplicationData = null,
            string nonce = "", List<string> ToAddress = null, int trancType = 0, FinanceRechargeOperateInfo financeRechargeOperateInfo = null)
        {
            // Builds one signed transaction request and sends it. Everything its reply needs is
            // registered under a single request id: operation records, FinanceOperate, pending
            // applications, history rows and coin locks.
            short opCmd = (short)TransactionCmd.resTransaction;
            int requestId = GetRequestId(true);
            // trancType is 0 for a plain send, 1 for a collection and 2 for a recharge/fee top-up.
            // The record is registered under the new requestId so the resTransaction reply can
            // find it.
            if (trancType == 1 && financeRechargeOperateInfo != null)
            {
                //归集
                financeRechargeOperateInfo.requestId = requestId;
                // Collection records are added before the checks, so even a refused send leaves a
                // record with status 2. Recharge records are added after their status is set, with
                // the same result.
                DynamicItems.FinanceOperateDictionary.Add(requestId, financeRechargeOperateInfo);
                // More than 300 inputs is rejected. The operation is marked failed (status 2)
                // before the throw, so the record registered above reflects it. For example, 301
                // UTXOs gives status 2 and then an exception. Exactly 300 is allowed.
                if (preliminaryUtxos != null && preliminaryUtxos.Count > 300)
                    financeRechargeOperateInfo.status = 2;
                if (!IsLogin) financeRechargeOperateInfo.status = 2;
                DynamicItems.FinanceOperateDictionary = DynamicItems.FinanceOperateDictionary;
            }
            if (trancType == 2 && financeRechargeOperateInfo != null)
            {
                financeRechargeOperateInfo.requestId = requestId;
                //充值
                if (preliminaryUtxos != null && preliminaryUtxos.Count > 300)
                    financeRechargeOperateInfo.status = 2;
                if (!IsLogin) financeRechargeOperateInfo.status = 2;
                DynamicItems.RechargeOperateDictionary.Add(requestId, financeRechargeOperateInfo);
                DynamicItems.RechargeOperateDictionary = DynamicItems.RechargeOperateDictionary;
            }

            // The throw comes after the finance/recharge bookkeeping and before any lock is taken.
            // Nothing needs unlocking when it fires.
            if (preliminaryUtxos != null && preliminaryUtxos.Count > 300) throw new Exception("交易发送失败，未花过多！");
            // A logged-out caller gets false after the record has been marked status 2. No locks
            // or pending-request entries have been created at this point.
            if (!IsLogin) return false;
            // note tags history rows as "collect" or "poundage". Plain sends keep whatever note
            // the caller set.
            if (trancType == 1)
            {
                GeneralTransactions.ForEach(p =>
                {
                    p.note = "collect";
                });
            }
            else if (trancType == 2)
            {
                GeneralTransactions.ForEach(p =>
                {
                    p.note = "poundage";
                });
            }
            if (coinData.CoinGroup == (short)CoinGroup.ETH)
                GeneralTransactions.ForEach(p =>
                {
                    p.merchantId = DynamicItems.CurrentUser.merchantId;
                    p.walletPubKey = DynamicItems.CurrentWallet.WalletMasterPubKey;
                    // ETH addresses are lower-cased before the local history rows are stored, so
                    // comparisons with other ETH addresses do not depend on hex letter case.
                    p.address = p.address.ToLower();
                    // isself = 1 marks rows created by this client. Rows fetched from the server
                    // are set to 0 in the resQueryGeneralTransaction handler.
                    p.isself = 1;
                });
            else
                GeneralTransactions.ForEach(p =>
                {
                    p.merchantId = DynamicItems.CurrentUser.merchantId;
                    p.walletPubKey = DynamicItems.CurrentWallet.WalletMasterPubKey;
                    p.isself = 1;
                });
            // sendTag.sendBuilders lists the funding inputs of the transaction. Its JSON becomes
            // request.sendBuild.
            SendTag sendTag = new SendTag();
            string sendBuildStr;
            // For BTC each selected output becomes one builder with its address, txid and index.
            // The sendBuilder argument is not used in this branch.
            if (coinData.CoinGroup == (short)CoinGroup.BTC)
            {
                preliminaryUtxos.ForEach(p => { sendTag.sendBuilders.Add(new SendBuilder() { address = p.address, prev_position = p.indexNo, prev_tx_hash = p.txid, mainCoinType = p.mainCoinType, coinType = p.coinType }); });
            }
            else if (coinData.CoinGroup == (short)CoinGroup.XRP)
            {
                preliminaryUtxos.ForEach(p => { sendTag.sendBuilders.Add(new SendBuilder() { address = p.address, prev_position = p.indexNo, prev_tx_hash = p.txid, mainCoinType = p.mainCoinType, coinType = p.coinType }); });
                // For XRP the extra sendBuilder takes its source address from the first UTXO.
                // preliminaryUtxos must therefore be non-empty, or indexing [0] throws.
                sendBuilder.address = sendTag.sendBuilders[0].address;
                sendBuilder.mainCoinType = coinData.MainCoinType;
                sendBuilder.coinType = coinData.CoinType;
                sendTag.sendBuilders.Add(sendBuilder);
            }
            else if (coinData.CoinGroup == (short)CoinGroup.ETH || coinData.CoinGroup == (short)CoinGroup.BCH)
            {
                // ETH and BCH are sent from one account identified by address and nonce, taken
                // from preliminaryEthUtxo. For these groups that argument must not be null.
                sendTag.sendBuilders.Add(new SendBuilder() { address = preliminaryEthUtxo.address, nonce = preliminaryEthUtxo.nonce, mainCoinType = preliminaryEthUtxo.mainCoinType, coinType = preliminaryEthUtxo.coinType });
            }
            else if (coinData.CoinGroup == (short)CoinGroup.EOS)
            {
                // EOS also reads its source address from preliminaryEthUtxo. No lock is taken for
                // EOS. Only the apiCoinType and address are remembered for the error message.
                sendBuilder.address = preliminaryEthUtxo.address;
                sendBuilder.mainCoinType = coinData.MainCoinType;
                sendBuilder.coinType = coinData.CoinType;
                sendTag.sendBuilders.Add(sendBuilder);
            }
            // For a group outside BTC, XRP, ETH, BCH and EOS, no builder is added and the
            // serialized list is empty.
            sendBuildStr = JsonConvert.SerializeObject(sendTag.sendBuilders);
            ReqTransactionFeild request = new ReqTransactionFeild();
            request.sendBuild = sendBuildStr;
            request.apiCoinType = coinData.ApiCoinType;
            // tradeFlag carries the signed transaction text exactly as the caller produced it.
            request.tradeFlag = signTxStr;
            request.merchantId = DynamicItems.CurrentUser.merchantId;
            request.userId = DynamicItems.CurrentUser.userId;
            request.walletPubKey = DynamicItems.CurrentWallet.WalletMasterPubKey;
            // A withdrawal application takes precedence over trancType when the business type is
            // chosen.
            if (rspTsaApplicationData != null && rspTsaApplicationData.Count > 0)
                request.businessType = (int)TransactionType.apply;
            else if (trancType == 0)
                request.businessType = (int)TransactionType.send;
            else if (trancType == 1)
                request.businessType = (int)TransactionType.collect;
            else if (trancType == 2)
                request.businessType = (int)TransactionType.charge;
            // Only the first transaction's memo is sent. A null memo becomes an empty string.
            if (GeneralTransactions != null && GeneralTransactions.Count > 0 && GeneralTransactions[0].memo != null)
                request.tradeMemo = GeneralTransactions[0].memo;
            else
                request.tradeMemo = "";
            // Marks collection and recharge sends so their replies show no message box. The
            // ContainsKey test keeps Add from throwing.
            if (trancType == 1 || trancType == 2)
            {
                if (!FinanceOperate.ContainsKey(requestId)) FinanceOperate.Add(requestId, requestId);
            }
            string tradeId = "";
            if (rspTsaApplicationData == null || rspTsaApplicationData.Count == 0)
            {
                // With no application attached, tradeApplyData starts with a marker for the kind
                // of send: "000000", "111111" or "222222". Each destination address is then
                // appended after "@". For example, trancType 1 with two targets A and B gives
                // "111111@A@B".
                if (trancType == 0)
                    request.tradeApplyData = "000000";
                else if (trancType == 1)
                    request.tradeApplyData = "111111";
                else if (trancType == 2)
                    request.tradeApplyData = "222222";
                if (ToAddress != null && ToAddress.Count > 0)
                {
                    ToAddress.ForEach(p =>
                    {
                        request.tradeApplyData = request.tradeApplyData + "@" + p;
                    });
                }
            }
            else
            {
                string strapp = "";
                // With applications attached, the format is "tradeId@address" joined by "&". For
                // example, two applications give "T1@X&T2@Y". tradeId keeps the last application's
                // id, and that id is written into the lock details.
                rspTsaApplicationData.ForEach(p =>
                {
                    tradeId = p.tradeId;
                    if (strapp == "")
                        strapp = strapp + p.tradeId + "@" + p.address;
                    else
                        strapp = strapp + "&" + p.tradeId + "@" + p.address;
                });
                request.tradeApplyData = strapp;
                // Dictionary.Add throws if the requestId is already present. This relies on
                // GetRequestId(true) returning a fresh id for each call.
                RspTsaApplicationDictionary.Add(requestId, rspTsaApplicationData);
            }
            string addresses = "";
            // The source addresses are joined with "@". For example, [a, b, c] gives "a@b@c".
            ExchangeAssressData.addresses.ForEach(p => { addresses += addresses == "" ? p : "@" + p; });
            request.addresses = addresses;
            string mainCoinType = coinData.MainCoinType;
            // History rows are kept until the reply arrives. Add throws if the request id was used
            // before.
            RspGeneralTransactionDictionary.Add(requestId, GeneralTransactions);
            // All locks taken by this send share one creation timestamp.
            long createTimeStamp = Util.GetTimeStamp();
            CoinLockedDetail coinLockedDetail = new CoinLockedDetail();
            // The per-coin lock bucket is created on first use, so the indexers below never see a
            // missing key.
            if (!DynamicItems.LockedDictionary.ContainsKey(mainCoinType))
                DynamicItems.LockedDictionary.Add(mainCoinType, new Dictionary<string, CoinLockedDetail>());
            if (coinData.CoinGroup == (short)CoinGroup.BTC || coinData.CoinGroup == (short)CoinGroup.XRP)
            {
                List<LockedUtxo> newLockedUtxo = new List<LockedUtxo>();
                preliminaryUtxos.ForEach(p =>
                {
                    // Each outpoint gets its own lock entry with its own guid; coinLockedDetail
                    // ends up as the last outpoint's.
                    coinLockedDetail = new CoinLockedDetail();
                    coinLockedDetail.createTimeStamp = createTimeStamp;
                    coinLockedDetail.guid = p.txid + "@" + p.indexNo;
                    coinLockedDetail.tradeId = tradeId;
                    LockedUtxo lockedUtxo = new LockedUtxo();
                    lockedUtxo.mainCoinType = mainCoinType;
                    lockedUtxo.txid = p.txid;
                    lockedUtxo.indexNo = p.indexNo.ToString();
                    newLockedUtxo.Add(lockedUtxo);
                    // The same outpoint can be listed twice within one request. The first entry
                    // wins and keeps its tradeId and timestamp.
                    if (!DynamicItems.LockedDictionary[mainCoinType].ContainsKey(coinLockedDetail.guid))
                    {
                        DynamicItems.LockedDictionary[mainCoinType].Add(coinLockedDetail.guid, coinLockedDetail);
                    }
                });
                // The outputs are remembered under the request id, so a failed reply can rebuild
                // their "txid@indexNo" keys.
                PreliminaryUtxosDictionary.Add(requestId, newLockedUtxo);
                List<string> lockedGuid = new List<string>();
                newLockedUtxo.ForEach(p =>
                {
                    lockedGuid.Add(p.txid + "@" + p.indexNo);
                });
                // The locks are persisted before the request is sent. A concurrent build cannot
                // pick the same outputs while the reply is still outstanding.
                Methods.RemoveOrNewLocked(lockedGuid, mainCoinType, false);
            }
            else if (coinData.CoinGroup == (short)CoinGroup.ETH || coinData.CoinGroup == (short)CoinGroup.BCH)
            {
                // ETH and BCH reuse the coinLockedDetail created above for their single lock,
                // keyed "address@nonce".
                coinLockedDetail.createTimeStamp = createTimeStamp;
                coinLockedDetail.guid = preliminaryEthUtxo.address + "@" + preliminaryEthUtxo.nonce;
                coinLockedDetail.tradeId = tradeId;
                LockedAmount lockedAmount = new LockedAmount();
                lockedAmount.mainCoinType = mainCoinType;
                lockedAmount.nonce = preliminaryEthUtxo.nonce;
                lockedAmount.address = preliminaryEthUtxo.address;
                if (!DynamicItems.LockedDictionary[mainCoinType].ContainsKey(coinLockedDetail.guid))
                    DynamicItems.LockedDictionary[mainCoinType].Add(coinLockedDetail.guid, coinLockedDetail);
                EthPreliminaryUtxosDictionary.Add(requestId, lockedAmount);
                List<string> lockedGuid = new List<string>();
                lockedGuid.Add(lockedAmount.address + "@" + lockedAmount.nonce);
                Methods.RemoveOrNewLocked(lockedGuid, mainCoinType, false);
            }
            else if (coinData.CoinGroup == (short)CoinGroup.EOS)
            {
                // EOS records only what the failure reply needs for its message. No lock is
                // created.
                EosExchange eosExchange = new EosExchange();
                eosExchange.apiCoinType = coinData.ApiCoinType;
                eosExchange.address = preliminaryEthUtxo.address;
                PreliminaryEosDictionary.Add(requestId, eosExchange);
            }
            // Applications are moved to Winding before the send. The failure path below and the
            // failed-reply handler move them back to Pending.
            if (rspTsaApplicationData != null)
                rspTsaApplicationData.ForEach(p =>
                {
                    p.authStatus = (int)AuthStatus.Winding;
                    DynamicItems.SqliteDbService.updateApplyOperateStatus(p);
                });
            // The same requestId is passed to the send so that the reply's RequestId matches every
            // dictionary filled above.
            bool result = Methods.SendDataToService(request, opCmd, this, "发送交易", "", requestId);
            // A failed local send undoes, in order, everything registered above: the operation
            // status, the FinanceOperate entry, the locks, the pending transactions and the
            // application statuses.
            if (!result)
            {
                logger.Info("发送交易请求失败，币种：" + coinData.ApiCoinType + "，tradeApplyData：" + request.tradeApplyData + "，fromAddresses：" + addresses + "，指令：" + (short)TransactionCmd.resTransaction);
                if (DynamicItems.RechargeOperateDictionary.ContainsKey(requestId))
                {
                    DynamicItems.RechargeOperateDictionary[requestId].status = 2;
                    DynamicItems.RechargeOperateDictionary = DynamicItems.RechargeOperateDictionary;
                }
                if (DynamicItems.FinanceOperateDictionary.ContainsKey(requestId))
                {
                    DynamicItems.FinanceOperateDictionary[requestId].status = 2;
                    DynamicItems.FinanceOperateDictionary = DynamicItems.FinanceOperateDictionary;
                }
                if (FinanceOperate.ContainsKey(requestId))
                    FinanceOperate.Remove(requestId);
                // Persisted locks are released with the mainCoinType taken from coinData, the same
                // value used when they were taken.
                if (PreliminaryUtxosDictionary.ContainsKey(requestId))
                {
                    List<string> lockedGuid = new List<string>();
                    PreliminaryUtxosDictionary[requestId].ForEach(p =>
                    {
                        lockedGuid.Add(p.txid + "@" + p.indexNo);
                    });
                    Methods.RemoveOrNewLocked(lockedGuid,
                        mainCoinType, true);
                    PreliminaryUtxosDictionary.Remove(requestId);
                }
                else if (EthPreliminaryUtxosDictionary.ContainsKey(requestId))
                {
                    List<string> lockedGuid = new List<string>();

                    lockedGuid.Add(EthPreliminaryUtxosDictionary[requestId].address + "@" + EthPreliminaryUtxosDictionary[requestId].nonce);
                    Methods.RemoveOrNewLocked(lockedGuid,
                        mainCoinType, true);
                    EthPreliminaryUtxosDictionary.Remove(requestId);
                }
                // The history rows are dropped for a failed send. Remove on a missing key does
                // nothing.
                RspGeneralTransactionDictionary.Remove(requestId);
                // This removes only the entry under coinLockedDetail.guid, which is the last
                // outpoint locked for BTC/XRP, or address@nonce for ETH/BCH. The full outpoint
                // list was released through RemoveOrNewLocked above.
                if (DynamicItems.LockedDictionary[mainCoinType].ContainsKey(coinLockedDetail.guid))
                    DynamicItems.LockedDictionary[mainCoinType].Remove(coinLockedDetail.guid);
                if (rspTsaApplicationData != null)
                    rspTsaApplicationData.ForEach(p =>
                    {
                        p.authStatus = (int)AuthStatus.Pending;
                        DynamicItems.SqliteDbService.updateApplyOperateStatus(p);
                    });
            }
            // On success only a log line is written here. Everything else waits for the
            // resTransaction reply.
            if (result)
            {
                logger.Info("发送交易请求成功，币种：" + coinData.ApiCoinType + "，tradeApplyData：" + request.tradeApplyData + "，fromAddresses：" + addresses + "，指令：" + (short)TransactionCmd.resTransaction);
            }
            // This is raised on both success and failure, so the UI reloads the application list
            // either way.
            DynamicItems.AfterItemValueChanged?.Invoke(null, PublicItemType.RspTsaApplicationData);
            // Returns the local send result, not the server's verdict. The server's answer arrives
            // later through the resTransaction case of ParseCall.
            return result;
        }
        #endregion
    }
}

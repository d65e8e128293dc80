/*
 * Drives a TCP client session with a server. The constructor wires the socket callbacks and starts
 * a two-second timer; once a login has succeeded, that timer reconnects, logs in again or requests
 * the push channel as needed. A connect triggers Login from OnConnectEvent, and a successful login
 * reply triggers PushRequest, so the steps run in that order. Received bytes are split into header
 * and body frames: heartbeat, push and login replies are handled here, and every other command
 * goes to the subclass's ParseCall. Error replies are tallied per command. Clearing IsConnected
 * clears IsLogin, which clears IsPush.
 */
using HPSocketCS;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Entitys.TcpEntity;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Interfaces;
using Zallevan.BaseCores.DataUtils;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

namespace Zallevan.BaseCores.Services
{
	/// <summary>
	/// 主服务基类
	/// </summary>
	public abstract class BaseService : MarshalByRefObject, IBaseService
    {
		/// <summary>
		/// Named after the runtime type, so subclasses log under their own names.
		/// </summary>
		public log4net.ILog logger;

		#region 基础服务代码
		/// <summary>
		/// 构造函数，初始化一个TCP Client。
		/// </summary>
		protected BaseService()
		{
			// The handlers are attached before anything can connect, so the first OnConnect
			// already runs Login.
			tcp = new TcpPullClient();
			logger = log4net.LogManager.GetLogger(this.GetType());
			
			tcp.OnPrepareConnect += new TcpClientEvent.OnPrepareConnectEventHandler(OnPrepareConnectEvent);
			tcp.OnConnect += new TcpClientEvent.OnConnectEventHandler(OnConnectEvent);
			tcp.OnSend += new TcpClientEvent.OnSendEventHandler(OnSendEvent);
			tcp.OnReceive += new TcpPullClientEvent.OnReceiveEventHandler(OnReceiveEvent);
			tcp.OnClose += OnCloseEvent;
			// This blank config stands until Init or SetClientConfig replaces it, and Connect will
			// not dial while its IP is empty or its Port is 0.
			config = new ClientConfig();
			
			// The timer runs from construction but does nothing until HasLogin is true, so the
			// first Connect must come from the caller.
			this.ServiceTimer.Start();
		}

		protected TcpPullClient tcp;
		/// <summary>
		/// 客户端配置
		/// </summary>
		protected ClientConfig config;

        /// <summary>
        /// 连接服务定时器
        /// </summary>
        private System.Timers.Timer serviceTimer;

        /// <summary>
        /// Created on first access, so the constructor's Start creates it. No SynchronizingObject
        /// is set, so Elapsed runs on a thread-pool thread, not the UI thread.
        /// </summary>
        public System.Timers.Timer ServiceTimer
        {
            get
            {
                if (serviceTimer == null)
                {
                    serviceTimer = new System.Timers.Timer();
                    serviceTimer.Interval = 2000;//2s
                    serviceTimer.Elapsed += serviceTimer_Elapsed;
                }

                return serviceTimer;
            }
        }

        public int ServiceType
        {
            get; set;
        }


        public delegate EventHandler ManagerServiceStateStrEvent(string message);//共用事件

        /// <summary>
        /// Base服务状态文字描述
        /// </summary>
        public ManagerServiceStateStrEvent BaseServiceStateStrChanged;

        public delegate EventHandler MessageEvent(string message);//共用事件

        public MessageEvent MessageBoxEvent;

        public delegate EventHandler NewWalletEvent(string walletMasterKey, string walletPubKey);//新建钱包

        /// <summary>
        /// 钱包发生改变时触发  APP端钱包绑定
        /// </summary>
        public NewWalletEvent NewWalletByBind;

        public delegate EventHandler PasswordChangeEvent();//钱包密码修改时事件

        public PasswordChangeEvent PasswordChanged;

        #region 提示框
        public delegate EventHandler AlterMessageEvent(string message);//提示事件

        public AlterMessageEvent AlterMessageBoxEvent;
        #endregion

        /// <summary>
        /// Each tick takes at most one step. With the network down it only marks the link lost.
        /// Otherwise, once a successful login has set HasLogin, it connects if needed, else logs in
        /// if needed, else requests the push channel if it is not yet open. Connect and Login each
        /// allow one attempt per five seconds, so ticks every two seconds do not repeat them each
        /// time.
        /// </summary>
        private void serviceTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (Methods.GetInternetConnectedState())
            {
                if (HasLogin)
                {
                    if (IsConnected && IsLogin)
                    {
                        if (!isPush)
                        {
                            PushRequest();
                        }
                    }
                    else
                    {
                        if (!IsConnected)
                        {
                            Connect();
                        }
                        else if (IsConnected && !IsLogin)
                        {
                            Login();
                        }
                    }
                }
            }
            else
            {
                this.IsConnected = false;
            }
        }
        #endregion

        //记录每个ResponseCode出现的次数，为后面做统计分析用
        public Dictionary<int, BasicMsg> WorryCountDictionary = new Dictionary<int, BasicMsg>();
        /// <summary>
        /// Set by every error reply; nothing in this class clears it.
        /// </summary>
        public bool HasNewWorryMessage = false;

        /// <summary>
        /// Starts as Stoped and becomes Started only in OnConnectEvent; Send reports an error for
        /// any other state.
        /// </summary>
        protected AppState appState = AppState.Stoped;

        /// <summary>
        /// 客户端建立时是否连接
        /// </summary>
        private bool isConnected = false;
        /// <summary>
        /// Setting this false also sets IsLogin false, which in turn resets IsPush. A dropped link
        /// therefore forces a fresh login and push request on later timer ticks.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return isConnected;
            }
            set
            {
                isConnected = value;
                if (!value)
                    IsLogin = false;
            }
        }

        private bool isLogin = false;
        /// <summary>
        /// 客户端是否登陆
        /// </summary>
        public bool IsLogin
        {
            get
            {
                return isLogin;
            }
            set
            {
                isLogin = value;
                // Losing the login replaces DynamicItems.WalletOperateBase with a new OperateBase
                // and closes the push flag.
                if (!value)
                {
                    DynamicItems.WalletOperateBase = new OperateBase();
                    this.IsPush = false;
                }
            }
        }

        private bool isPush = false;
        /// <summary>
        /// 客户端是否建立推送通道
        /// </summary>
        public bool IsPush
        {
            get
            {
                return isPush;
            }
            set
            {
                isPush = value;
            }
        }

        /// <summary>
        /// The throttle stamps start at a fixed earlier time, so the first Connect and the first
        /// Login are not held back.
        /// </summary>
        private DateTime lastConnectTime = Convert.ToDateTime("2018-08-08 12:34:56");
        private DateTime lastLoginTime = Convert.ToDateTime("2018-08-08 12:34:56");
        private DateTime lastPushTime = Convert.ToDateTime("2018-08-08 12:34:56");

        /// <summary>
        /// 客户端初始化成功后，一定要调用这个。
        /// </summary>
        /// <param name="clientConfig"></param>
        /// <returns></returns>
        public bool Init(ClientConfig clientConfig)
        {
            // Subclass callbacks are registered first. The passed object is then stored by
            // reference with its Version forced to 1, so the caller's instance changes too.
            SetCallBack();
            clientConfig.Version = 1;
            config = clientConfig;
            return true;
        }

        /// <summary>
        /// 初始化服务
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="merchantId"></param>
        /// <param name="permissionPubKey"></param>
        public void Init(string ip, long merchantId, string permissionPubKey)
        {
            // Accepts "host:port", the same with a full-width colon, or a bare host that gets port
            // 59898. For example, "server:7000" sets IP "server" and Port 7000; any parts after
            // the second are ignored.
            BaseServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.InittingService));
            try
            {
                if (ip.Contains(":"))
                {
                    var parts = ip.Split(':');
                    config.IP = parts[0];
                    config.Port = Convert.ToInt32(parts[1]);
                }
                else if (ip.Contains("："))
                {
                    var parts = ip.Split('：');
                    config.IP = parts[0];
                    config.Port = Convert.ToInt32(parts[1]);
                }
                else
                {
                    config.Port = 59898;
                    config.IP = ip;
                }
                config.MerchantId = merchantId;
                config.Version = 1;
                BaseServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.InitServiceSucceed));
            }
            catch
            {
                // A missing or non-numeric port, e.g. "server:", throws in Convert.ToInt32 after
                // IP has already been overwritten. Only the failed message is raised, and
                // MerchantId is left unchanged.
                BaseServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.InitServiceFailed));
            }
        }

        protected void SetAppState(AppState state)
        {
            appState = state;
        }

        public ClientConfig GetClientConfig()
        {
            return config;
        }

        protected abstract void SetCallBack();

        /// <summary>
        /// Receives each successful body whose command is not a heartbeat, push or login reply;
        /// bytes holds the body only, and response holds the parsed header.
        /// </summary>
        protected abstract void ParseCall(byte[] bytes, ResponsePacket response);

        /// <summary>
        /// 建立客户端的连接
        /// </summary>
        /// <returns></returns>
        public bool Connect()
        {
            // A call within five seconds of the last attempt returns true without trying. For
            // example, with the last attempt at 10:00:00 and a call at 10:00:03, 10:00:05 is later
            // than now, Compare is positive, and nothing is dialed.
            if (DateTime.Compare(lastConnectTime.AddSeconds(5), DateTime.Now) > 0) return true;
            // The stamp is taken before the checks, so even a refused attempt opens a new
            // five-second window.
            lastConnectTime = DateTime.Now;
            if (!Methods.GetInternetConnectedState())
            {
                IsConnected = false;
                MessageBoxEvent?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.ServiceExceptionAndTryLater));
                return false;
            }
            else if (!IsConnected)
            {
                // Nothing is dialed until Init has supplied both IP and Port.
                if (config != null && !string.IsNullOrEmpty(config.IP) && config.Port != 0)
                {
                    BaseServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.ConnecttingService));
                    SetAppState(AppState.Starting);//设置运行状态为开始中 
                    // A Port above 65535 wraps in the ushort cast. The login itself is sent later,
                    // from OnConnectEvent.
                    bool res = tcp.Connect(config.IP, (ushort)config.Port, true);
                    if (!res)
                        BaseServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.ConnectServiceFailed));
                    else
                        BaseServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.ConnectServiceRequestSucceed));
                    return res;
                }
                return false;
            }
            else
            {
                // Already connected: go straight to Login, which applies its own five-second
                // throttle.
                Login();
                return true;
            }
        }

        #region 请求发送
        /// <summary>
        /// Starts at 1, so the first GetRequestId() returns 2; GetRequestId(false) returns the last
        /// issued id without advancing.
        /// </summary>
        private int requestId = 1;
        /// <summary>
        /// 主攻请求序号自动累加
        /// </summary>
        /// <param name="Next">true：自动累加一并返回最新requestId false：不累加直接返回当前requestId</param>
        /// <returns></returns>
        public int GetRequestId(bool Next = true)
        {
            if (Next)//自动递增
                requestId++;
            return requestId;
        }

        /// <summary>
        /// 登陆，成功会进入回调函数
        /// </summary>
        /// <returns></returns>
        public bool Login()
        {
            // Within five seconds of the last attempt this returns true even though nothing is
            // sent.
            if (DateTime.Compare(lastLoginTime.AddSeconds(5), DateTime.Now) > 0) return true;
            lastLoginTime = DateTime.Now;
            // Credentials come from DynamicItems.LoginingUser, which must be filled before any
            // connect, because OnConnectEvent and the timer call Login on their own.
            LoginUser entity = new LoginUser();
            entity.merchantId = DynamicItems.LoginingUser.merchantId;
            entity.userName = DynamicItems.LoginingUser.userName;
            entity.passWord = DynamicItems.LoginingUser.password;
            config.MerchantId = DynamicItems.LoginingUser.merchantId;

            var bytes = Serializer<LoginUser>.ToBytes(entity);
            byte[] body = Parse.Req(NettyCommands.MANAGER_LOGIN, 0, 1, GetRequestId(), bytes, "wins");
            // True means only that the frame went to the socket. The outcome arrives later as a
            // MANAGER_LOGIN reply in BaseParseCall.
            bool result = Send(body);
            if (result) BaseServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.LoginRequestSucceed));
            else BaseServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.LoginRequestFailed));
            logger.Info("登陆请求" + (result ? "发送成功" : "发送失败") + "，商户号：" + DynamicItems.LoginingUser.merchantId);
            return result;
        }

        /// <summary>
        /// 请求推送通道
        /// </summary>
        /// <returns></returns>
        public bool PushRequest()
        {
            // This moves the login throttle stamp, so a Login called within five seconds after a
            // push request returns true without sending.
            lastLoginTime = DateTime.Now;
            PushRequestFeild entity = new PushRequestFeild();
            // The user name is merchantId and userId joined by "@", taken from CurrentUser, which
            // the login reply filled.
            entity.Username = DynamicItems.CurrentUser.merchantId + "@" + DynamicItems.CurrentUser.userId;
            entity.Passwd = DynamicItems.CurrentUser.password;

            var bytes = Serializer<PushRequestFeild>.ToBytes(entity);
            byte[] body = Parse.Req(NettyCommands.PUSH_REQUEST, 0, 1, GetRequestId(), bytes, "wins");
            bool result = Send(body);
            if (result) BaseServiceStateStrChanged?.Invoke("通道建立请求发送成功");
            else BaseServiceStateStrChanged?.Invoke("通道建立请求发送失败");
            logger.Info("通道建立请求" + (result ? "发送成功" : "发送失败") + "，商户号：" + DynamicItems.CurrentUser.merchantId);
            return result;
        }

        /// <summary>
        /// Ends the session locally without closing the TCP link or sending anything to the server.
        /// IsLogin false also clears IsPush and resets WalletOperateBase.
        /// </summary>
        public bool LoginOut()
        {
            // The timer logs in again only after a login that has not been logged out.
            HasLogin = false;
            IsLogin = false;
            this.OnLoginOut?.Invoke(new CommonInfoFeild { ErrorID = 0, ErrorMsg = "注销成功!" });
            return true;
        }

        /// <summary>
        /// 发送心跳请求
        /// </summary>
        /// <returns></returns>
        public bool HeartBeat(int RequestId)
        {
            // Heartbeat frames carry no body, and the caller picks the request id. The reply
            // raises OnHeartBeatWarning in BaseParseCall.
            byte[] body = Parse.Req(NettyCommands.HEART_BEAT, 0, 1, RequestId, null, "wins");
            bool result = Send(body);
            logger.Info("心跳请求" + (result ? "发送成功" : "发送失败") + "，商户号：" + DynamicItems.CurrentUser.merchantId);
            return result;
        }

        /// <summary>
        /// 发送基本请求
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public bool Send(byte[] bytes)
        {
            // A send while not Started is reported through OnRspError with ErrorID 5 and request
            // id 0. The bytes are still passed to tcp.Send and its result is returned. A null
            // array throws at bytes.Length.
            if (appState != AppState.Started)
                OnRspError?.Invoke(new CommonInfoFeild { ErrorID = 5, ErrorMsg = "未建立连接" }, 0, true);
            return tcp.Send(bytes, bytes.Length);
        }
        #endregion
        
        #region 客户端基础方法

        /// <summary>
        /// 和服务器断开连接
        /// </summary>
        /// <returns></returns>
        public bool DisConnect()
        {
            // If tcp.Stop fails, the state stays Stoping and false is returned.
            SetAppState(AppState.Stoping);//设置运行状态为停止中 
            if (tcp.Stop())
            {
                SetAppState(AppState.Stoped);//设置运行状态为已停止
                return true;
            }
            return false;
        }

        public bool Release()
        {
            // HasLogin is cleared first so the timer does not reconnect after the link stops; the
            // result of DisConnect is ignored.
            HasLogin = false;
            DisConnect();
            return true;
        }
        #endregion

        #region 客户端异步调用接口（C#客户端方便使用的方法）
        /// <summary>
        /// 包接收状态
        /// </summary>
        private readonly PkgInfo pkgInfo = new PkgInfo();
        /// <summary>
        /// 包接收状态
        /// </summary>
        private ResponsePacket rsp = null;

        public event ClientEvent.OnFrontConnectedEventHandler OnConnect;
        public event ClientEvent.OnFrontDisconnectedEventHandler OnDisconnected;
        public event ClientEvent.OnHeartBeatWarningEventHandler OnHeartBeatWarning;
        /// <summary>
        /// Receives the error info, the request id of the failed request (0 for local send errors)
        /// and a flag that every raise here sets to true.
        /// </summary>
        public event ClientEvent.OnRspErrorEventHandler OnRspError;
        public event ClientEvent.OnRspPushRquestEventHandler OnPushRequest;
        public event ClientEvent.OnRspUserLoginOutEventHandler OnLoginOut;
        public event ClientEvent.OnRspUserLoginEventHandler OnLogin;

        /// <summary>
        /// True only after a login reply matched LoginingUser. It gates the timer's reconnect and
        /// re-login, and only LoginOut and Release clear it.
        /// </summary>
        public bool HasLogin = false;

        /// <summary>
        /// Reads whole frames from the pull buffer in two phases tracked by pkgInfo: first a header
        /// of ResponsePacket.HEADER_LENGTH bytes, then a body whose size comes from that header.
        /// Each pass fetches exactly needLen bytes while at least that many are waiting. Leftovers
        /// stay in the socket buffer for the next callback, and pkgInfo keeps the phase and size
        /// across calls. For example, a header giving pack.Length = HEADER_LENGTH + 20 with only 15
        /// bytes waiting ends the loop, and the next callback resumes by asking for 20.
        /// </summary>
        private HandleResult OnReceiveEvent(TcpPullClient sender, int Length)
        {
            int needLen = pkgInfo.Length;
            int length = Length;

            while (length >= needLen)
            {
                IntPtr pData = IntPtr.Zero;
                try
                {
                    length -= needLen;
                    // A fresh unmanaged buffer is taken for each frame and freed in finally, even
                    // when the pass returns early.
                    pData = Marshal.AllocHGlobal(needLen);
                    if (sender.Fetch(pData, needLen) == FetchResult.Ok)
                    {
                        if (pkgInfo.IsHeader)
                        {//head data receive
                            byte[] bytes = new byte[needLen];
                            Marshal.Copy(pData, bytes, 0, needLen);
                            rsp = Parse.Rsp(bytes);
                            // pack.Length includes the header, so subtracting the header length
                            // gives the body size to read next.
                            needLen = rsp.pack.Length - ResponsePacket.HEADER_LENGTH;
                            // A length shorter than a header cannot be framed, so the state is
                            // reset to expect a header and Error is returned.
                            if (needLen < 0)
                            {
                                logger.ErrorFormat("接收数据包长度无效;长度:{0}", rsp.pack.Length);
                                rsp = null;
                                pkgInfo.IsHeader = true;
                                pkgInfo.Length = ResponsePacket.HEADER_LENGTH;
                                return HandleResult.Error;
                            }
                        }
                        else
                        {//connected data receive
                            byte[] bytes = new byte[needLen];
                            Marshal.Copy(pData, bytes, 0, needLen);
                            // BaseParseCall catches its own exceptions, so a bad body does not end
                            // this loop.
                            BaseParseCall(bytes, rsp);
                            needLen = ResponsePacket.HEADER_LENGTH;
                            rsp = null;
                        }
                        // Flipping the phase and storing the next size lets a frame split across
                        // callbacks continue where it stopped.
                        pkgInfo.IsHeader = !pkgInfo.IsHeader;
                        pkgInfo.Length = needLen;
                    }
                }catch(Exception ex)
                {
                    // Any other failure ends this callback with Error, and pkgInfo is not reset.
                    logger.ErrorFormat("接收数据处理异常;应用:{0},错误原因:{1}", ex.Source, ex.Message);
                    return HandleResult.Error;
                }
                finally
                {
                    if (pData != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(pData);
                        pData = IntPtr.Zero;
                    }
                }
            }
            return HandleResult.Ok;
        }

        
       /// <summary>
       /// Handles one complete body. Error replies are tallied and reported through OnRspError;
       /// otherwise heartbeat, push and login replies are handled here, and every other command
       /// goes to ParseCall. Every exception is logged and swallowed.
       /// </summary>
       private void BaseParseCall(byte[] bytes, ResponsePacket response)
        {
            try
            {
                CommonResult commonRs;
                CommonInfoFeild commonInfo = new CommonInfoFeild { ErrorID = 0 };
                logger.DebugFormat("指令:{0}=>{1}" , response.pack.Cmd,response.pack.Code);
                // An error reply's body is a CommonResult, whose resultCode and resultMsg become
                // the ErrorID and ErrorMsg passed to OnRspError.
                if (response.pack.Code == ResponseCode.REQUEST_ERROR.responseCode)
                {
                    commonRs = Serializer<CommonResult>.ToObject(bytes);
                    logger.ErrorFormat("指令:{0},错误代码:{1},错误信息:{2}", response.pack.Cmd, commonRs.resultCode, commonRs.resultMsg);
                    commonInfo.ErrorID = commonRs.resultCode;
                    commonInfo.ErrorMsg = commonRs.resultMsg;

                    switch (response.pack.Cmd)
                    {
                        case NettyCommands.VERIFY_MAC_UID:
                            // A failed device check forces the program to quit unless
                            // StaticItems.ProgramInfo.IsTest is set.
                            if (!StaticItems.ProgramInfo.IsTest)
                                DynamicItems.ForceQuit = true;
                            break;
                    }

                    #region 异常处理
                    // Errors are counted per command. A repeat bumps count and stamps the time; a
                    // first error starts at 1 with a generic message. Either way the entry is
                    // marked unread.
                    if (WorryCountDictionary.ContainsKey(response.pack.Cmd))
                    {
                        WorryCountDictionary[response.pack.Cmd].count++;
                        WorryCountDictionary[response.pack.Cmd].createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        WorryCountDictionary[response.pack.Cmd].hasRead = false;
                    }
                    else
                    {
                        BasicMsg basicMsg = new BasicMsg();
                        basicMsg.count = 1;
                        basicMsg.createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        basicMsg.message = "未知异常！";
                        basicMsg.messageCode = response.pack.Cmd;
                        basicMsg.hasRead = false;
                        WorryCountDictionary.Add(response.pack.Cmd, basicMsg);
                    }
                    HasNewWorryMessage = true;

                    // Known commands get a specific message and a warningCount threshold. Other
                    // commands keep the generic message and whatever warningCount BasicMsg starts
                    // with.
                    switch (response.pack.Cmd)
                    {
                        case NettyCommands.VERIFY_MAC_UID:
                            WorryCountDictionary[response.pack.Cmd].message = "验证设备绑定关系异常！";
                            break;
                        case NettyCommands.TRADE_GETFULL_PATH:
                            WorryCountDictionary[response.pack.Cmd].message = "获取路径地址信息异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 5;
                            break;
                        case NettyCommands.TRADE_CREATE_ROOT_PATH:
                            WorryCountDictionary[response.pack.Cmd].message = "同步公钥地址信息异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 5;
                            break;
                        case NettyCommands.TRADE_CREATE_CHILD_PATH:
                            WorryCountDictionary[response.pack.Cmd].message = "请求新路径地址信息异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 5;
                            break;
                        case NettyCommands.TRADE_SEND_TRADE:
                            WorryCountDictionary[response.pack.Cmd].message = "交易发送请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 2;
                            break;
                        case NettyCommands.TRADE_TRANSFER_ACCOUNT_SUPPLY:
                            WorryCountDictionary[response.pack.Cmd].message = "提币申请推送异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 10;
                            break;
                        case NettyCommands.TRADE_CENTER_NOTICE:
                            WorryCountDictionary[response.pack.Cmd].message = "交易通知推送异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 10;
                            break;
                        case NettyCommands.TRADE_REQTRANSFER_ACCOUNT_SUPPLY:
                            WorryCountDictionary[response.pack.Cmd].message = "提币申请查询请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 5;
                            break;
                        case NettyCommands.TRADE_WITHDRAW_CLIENT_CALL:
                            WorryCountDictionary[response.pack.Cmd].message = "提币审核请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 5;
                            break;
                        case NettyCommands.TRADE_QUERY_TRANSLOG:
                            WorryCountDictionary[response.pack.Cmd].message = "获取交易记录请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 10;
                            break;
                        case NettyCommands.TRADE_CLIENT_SUPPORT_TOKEN:
                            WorryCountDictionary[response.pack.Cmd].message = "获取支持币种请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 5;
                            break;
                        case NettyCommands.TRADE_AMOUNT_QUERY:
                            WorryCountDictionary[response.pack.Cmd].message = "资金查询请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 5;
                            break;
                        case NettyCommands.TRADE_AMOUNT_PUSH:
                            WorryCountDictionary[response.pack.Cmd].message = "资金推送请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 5;
                            break;
                        case NettyCommands.SET_PROXY_ADDRESS:
                            WorryCountDictionary[response.pack.Cmd].message = "设置代付地址请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 10;
                            break;
                        case NettyCommands.SET_PROXY_COIN:
                            WorryCountDictionary[response.pack.Cmd].message = "设置代付币种阈值请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 10;
                            break;
                        case NettyCommands.QUERY_PROXY_ADDRESS:
                            WorryCountDictionary[response.pack.Cmd].message = "查询代付地址请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 10;
                            break;
                        case NettyCommands.QUERY_PROXY_COIN:
                            WorryCountDictionary[response.pack.Cmd].message = "查询代付币种阈值请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 10;
                            break;
                        case NettyCommands.TRADE_FLUSH_ADDRESS_BALANCE:
                            WorryCountDictionary[response.pack.Cmd].message = "更正地址资金请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 10;
                            break;
                        case NettyCommands.VERIFY_ACCOUNT_NAME:
                            WorryCountDictionary[response.pack.Cmd].message = "验证EOS系列币账户信息请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 0;
                            break;
                        case NettyCommands.QUERY_REF_BLOCK:
                            WorryCountDictionary[response.pack.Cmd].message = "查询引用区块信息请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 5;
                            break;
                        case NettyCommands.ACTIVE_ACCOUNT_NAME:
                            WorryCountDictionary[response.pack.Cmd].message = "注册EOS系列币账户请求异常！";
                            WorryCountDictionary[response.pack.Cmd].warningCount = 0;
                            break;
                    }

                    // The entry always exists at this point, so each error reply adds a
                    // SingleBaseLog carrying the program version to DynamicItems.BaseLog.
                    if (WorryCountDictionary.ContainsKey(response.pack.Cmd))
                    {
                        SingleBaseLog vwCurrentErrInfo = new SingleBaseLog();
                        vwCurrentErrInfo.createTime = WorryCountDictionary[response.pack.Cmd].createTime;
                        vwCurrentErrInfo.messageCode = WorryCountDictionary[response.pack.Cmd].messageCode;
                        vwCurrentErrInfo.message = WorryCountDictionary[response.pack.Cmd].message;
                        vwCurrentErrInfo.version = StaticItems.ProgramInfo.Version;
                        logger.ErrorFormat("指令:{0},状态:{1},应用:{2},错误信息:{3}", response.pack.Cmd, response.pack.Code, "BaseService.BaseParseCall(byte[] bytes, ResponsePacket response)", vwCurrentErrInfo.message);
                        DynamicItems.BaseLog.BaseLogData.Add(vwCurrentErrInfo);
                        DynamicItems.BaseLog = DynamicItems.BaseLog;
                    }
                    #endregion
                    // The request id lets callers match the failure to the request they sent.
                    OnRspError?.Invoke(commonInfo, response.pack.RequestId, true);
                    return;
                }
                else
                {
                    switch (response.pack.Cmd)
                    {
                        //心跳回执
                        case NettyCommands.HEART_BEAT:
                            logger.Info("请求定时心跳回执！");
                            OnHeartBeatWarning?.Invoke();
                            break;
                        //发送请求推送通道回执
                        case NettyCommands.PUSH_REQUEST:
                            // On this branch commonInfo.ErrorID is still 0, so subscribers receive
                            // 0 and IsPush becomes true. Push errors arrive through the error
                            // branch instead.
                            OnPushRequest?.Invoke(new CommonInfoFeild { ErrorID = commonInfo.ErrorID });//此处无需判断错误，统一交付接收方判断
                            this.IsPush = commonInfo.ErrorID == 0;
                            logger.Info(commonInfo.ErrorID == 0 ? "推送通道建立成功！" : "推送通道建立失败！");
                            break;
                        //发送请求登陆回执
                        case NettyCommands.MANAGER_LOGIN:
                            // Only resultCode 200 counts as success. A successful reply whose
                            // merchant does not match LoginingUser, or whose userName or userId
                            // does not match its userName, is ignored and leaves the flags
                            // unchanged.
                            var rspUser = Serializer<RspLoginUser>.ToObject(bytes);
                            if (rspUser.resultCode == 200)
                            {
                                if (rspUser.merchantId == DynamicItems.LoginingUser.merchantId && (rspUser.userName == DynamicItems.LoginingUser.userName|| rspUser.userId.ToString() == DynamicItems.LoginingUser.userName))
                                {
                                    this.HasLogin = true;
                                    this.IsLogin = true;
                                    // True when the server sends needResetPwd as 0.
                                    this.needResetPwd = rspUser.needResetPwd == 0;//该接口传来的密码是否初始化密码

                                    UserBaseData vwUserBaseData = new UserBaseData();
                                    // CurrentUser is built from LoginingUser through
                                    // Methods.CtoDParser and then given the server's userId,
                                    // userType, userName and nickName.
                                    vwUserBaseData = Methods.CtoDParser<UserBaseData, UserBaseData>(DynamicItems.LoginingUser, vwUserBaseData);
                                    vwUserBaseData.userId = rspUser.userId;//用户编码
                                    vwUserBaseData.userType = rspUser.userType;//用户类型
                                    vwUserBaseData.userName = rspUser.userName;//用户名
                                    vwUserBaseData.nickName = rspUser.nickName;//登录账号
                                    
                                    DynamicItems.CurrentUser = vwUserBaseData;

                                    // Any saved entry for the same merchant and user is removed
                                    // first, so the list holds one entry per pair, and the saved
                                    // copy has its password blanked.
                                    UserBaseData vwTempData = DynamicItems.UserBaseInfo.userBaseData.Find(p => p.merchantId == rspUser.merchantId && p.userId == rspUser.userId);
                                    if (vwTempData != null)
                                        DynamicItems.UserBaseInfo.userBaseData.Remove(vwTempData);

                                    UserBaseData vwUserData = Methods.CtoDParser<UserBaseData, UserBaseData>(vwUserBaseData, new UserBaseData());
                                    vwUserData.password = "";//本地数据不需要存密码
                                    DynamicItems.UserBaseInfo.userBaseData.Add(vwUserData);
                                    DynamicItems.UserBaseInfo = DynamicItems.UserBaseInfo;

                                    DynamicItems.LatestLoginUser.userBaseData = vwUserData;
                                    DynamicItems.LatestLoginUser = DynamicItems.LatestLoginUser;

                                    OnLogin?.Invoke(rspUser);
                                    BaseServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.LoginSucceed));
                                    // The push channel is requested right after a successful
                                    // login.
                                    PushRequest();
                                    logger.Info("登陆成功！");
                                }
                            }
                            else
                            {
                                BaseServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.LoginFailed));
                                // Code 4012 gets a password-specific message; any other non-200
                                // code gets the generic username-or-password message.
                                if(rspUser.resultCode == 4012)
                                    MessageBoxEvent?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.LoginFailed)+"：密码错误！");
                                else
                                    MessageBoxEvent?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.LoginFailed) + "：用户名或密码错误！");
                            }
                            break;
                        default:
                            ParseCall(bytes, response);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The command and status are logged with the exception, and the receive loop
                // carries on.
                logger.ErrorFormat("指令:{0},状态:{1},应用:{2},错误信息:{3}", response.pack.Cmd, response.pack.Code, ex.Source, ex.Message);
            }
        }
        
        private HandleResult OnPrepareConnectEvent(TcpClient sender, IntPtr socket)
        {
            return HandleResult.Ok;
        }

        private HandleResult OnConnectEvent(TcpClient sender)
        {
            // The state becomes Started before Login runs, because Send reports an error for any
            // other state.
            SetAppState(AppState.Started);
            IsConnected = true;
            OnConnect?.Invoke();
            Login();
            return HandleResult.Ok;
        }

        private HandleResult OnSendEvent(TcpClient sender, byte[] bytes)
        {
            logger.Debug(String.Format(" > [{0},OnSend] -> ({1} bytes)", sender.ConnectionId, bytes.Length));
            return HandleResult.Ok;
        }


        /// <summary>
        /// A nonzero errorCode is logged and leaves appState as it was, while a clean close sets
        /// Stoped. Either way, IsConnected false clears login and push, so the timer reconnects if
        /// HasLogin is set.
        /// </summary>
        private HandleResult OnCloseEvent(TcpClient sender, SocketOperation enOperation, int errorCode)
        {
            if (errorCode != 0)
            {
                logger.Error(String.Format(" > [{0},OnError] -> OP:{1},CODE:{2}", sender.ConnectionId, enOperation, errorCode));
            }
            else
            {
                SetAppState(AppState.Stoped);//设置运行状态为已停止
            }
            IsConnected = false;
            // A frame cut off by the close is dropped, so the next connection starts at a header.
            pkgInfo.IsHeader = true;
            pkgInfo.Length = ResponsePacket.HEADER_LENGTH;
            OnDisconnected?.Invoke(errorCode);
            return HandleResult.Ok;
        }

        protected virtual void SetBaseCallback()
        {
            // Attaches the same five handlers that the constructor attaches.
            tcp.OnPrepareConnect += new TcpClientEvent.OnPrepareConnectEventHandler(OnPrepareConnectEvent);
            tcp.OnConnect += new TcpClientEvent.OnConnectEventHandler(OnConnectEvent);
            tcp.OnSend += new TcpClientEvent.OnSendEventHandler(OnSendEvent);
            tcp.OnReceive += new TcpPullClientEvent.OnReceiveEventHandler(OnReceiveEvent);
            tcp.OnClose += new TcpClientEvent.OnCloseEventHandler(OnCloseEvent);
        }

        /// <summary>
        /// 重置客户端配置
        /// </summary>
        /// <param name="ClientConfig">客户端配置</param>
        /// <returns></returns>
        public bool SetClientConfig(ClientConfig ClientConfig)
        {
            // Same as Init(ClientConfig) but without SetCallBack: the caller's object gets Version
            // 1 and is stored by reference.
            ClientConfig.Version = 1;
            config = ClientConfig;
            return true;
        }
        #endregion

        /// <summary>
        /// 停止通讯服务
        /// </summary>
        /// <returns></returns>
        public bool Stop()
        {
            try
            {
                // Unlike DisConnect, this leaves appState untouched, and any exception from
                // tcp.Stop becomes false.
                return tcp.Stop();
            }
            catch
            {
                return false;
            }
        }

        #region 参数变量
        /// <summary>
        /// 是否需要重置密码
        /// </summary>
        public bool needResetPwd = false;
        #endregion
    }
}

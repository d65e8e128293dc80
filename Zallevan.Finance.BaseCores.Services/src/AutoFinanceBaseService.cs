/*
 * Keeps one TCP client session alive against a configured server and drives it through connect, IP
 * lookup, login and push-channel setup, handing every other successful response command to a
 * subclass. While the network is up, a two-second timer started in the constructor reads the
 * IsConnected, IsLogin and IsPush flags. It then calls Connect, GetIpInfo or PushRequest for
 * whichever step is missing, and sends a periodic heartbeat. Socket callbacks push the chain
 * forward: SDK_OnConnect starts the IP lookup, which calls Login, and the login reply handled in
 * BaseParseCall sends PushRequest. SDK_OnReceive splits incoming bytes into header and body chunks
 * and passes each complete packet to BaseParseCall. Clearing IsConnected cascades through IsLogin
 * to IsPush, so a dropped socket resets the whole chain for the timer to rebuild.
 */
using HPSocketCS;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.DataUtils;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Entitys.TcpEntity;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Interfaces;
using log4net;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Timers;

namespace Zallevan.Finance.BaseCores.Services
{
    /// <summary>
    /// Subclasses supply SetCallBack, which Init(ClientConfig) calls, and ParseCall, which receives
    /// every successful response whose command the base does not handle itself. Deriving from
    /// MarshalByRefObject lets instances be used by reference across application domains.
    /// </summary>
    public abstract class AutoFinanceBaseService : MarshalByRefObject, IBaseService
    {
        /// <summary>
        /// Backing fields for the three session flags; the IsConnected and IsLogin setters clear
        /// the flags after them, so these are meant to be changed through the properties.
        /// </summary>
        private bool isConnected;
        private bool isLogin;
        private bool isPush;

        /// <summary>
        /// 日志事件
        /// </summary>
        public ILog logger;

        /// <summary>
        /// 请求创建连接时间
        /// </summary>
        private DateTime lastConnectTime = Convert.ToDateTime("2018-08-08 12:34:56");

        /// <summary>
        /// 请求登陆时间
        /// </summary>
        private DateTime lastLoginTime = Convert.ToDateTime("2018-08-08 12:34:56");

        /// <summary>
        /// 请求推送时间
        /// </summary>
        private DateTime lastPushTime = Convert.ToDateTime("2018-08-08 12:34:56");

        /// <summary>
        /// Pull-mode client: received bytes stay in its buffer until SDK_OnReceive fetches them in
        /// exact sizes, which is what makes the header/body framing possible.
        /// </summary>
        protected TcpPullClient tcp;
        /// <summary>
        /// 客户端配置
        /// </summary>
        protected ClientConfig config;

        /// <summary>
        /// Remembers across OnReceive callbacks whether the next chunk to fetch is a header or a
        /// body and how many bytes it needs, so a packet arriving in pieces is resumed where it
        /// stopped.
        /// </summary>
        private readonly PkgInfo pkgInfo = new PkgInfo();

        /// <summary>
        /// All appState transitions go through here: Connect, SDK_OnConnect, SDK_OnClose and
        /// DisConnect.
        /// </summary>
        protected void SetAppState(AppState state)
        {
            appState = state;
        }

        /// <summary>
        /// Set to Started by SDK_OnConnect and to Stoped by a clean close or a successful
        /// DisConnect; Send raises an error event whenever it is anything but Started.
        /// </summary>
        protected AppState appState = AppState.Stoped;

        /// <summary>
        /// 当前ip
        /// </summary>
        public string currentIp = "";

        /// <summary>
        /// 是否已登陆
        /// </summary>
        public bool HasLogin = true;

        public Dictionary<int, BasicMsg> WorryCountDictionary = new Dictionary<int, BasicMsg>();

        /// <summary>
        /// Last id handed out by GetRequestId; it starts at 1, so the first id reserved is 2. It is
        /// only incremented through Interlocked.Increment.
        /// </summary>
        private int requestId = 1;
        /// <summary>
        /// Service状态字符串事件
        /// </summary>
        public ManagerServiceStateStrEvent BaseServiceStateStrChanged;
        /// <summary>
        /// 钱包切换事件
        /// </summary>
        public WalletSwitchEvent WalletSwitched;
        /// <summary>
        /// 钱包异常事件(提示用户)
        /// </summary>
        public WalletExceptionEvent WalletException;
        /// <summary>
        /// 添加日志事件(提示最新日志)
        /// </summary>
        public AddLogsEventHandler AddLogsEvent;
        /// <summary>
        /// 弹出框
        /// </summary>
        public MessageEvent MessageBoxEvent;
        /// <summary>
        /// 添加日志事件处理程序(提示最新日志)
        /// </summary>
        /// <param name="message"></param>
        public delegate EventHandler AddLogsEventHandler(string message);
        /// <summary>
        /// Service状态字符串事件处理程序
        /// </summary>
        /// <param name="message"></param>
        public delegate EventHandler ManagerServiceStateStrEvent(string message);
        /// <summary>
        /// 弹出框事件处理程序
        /// </summary>
        public delegate EventHandler MessageEvent(string message, MessageFrmType messageFrmType = default(MessageFrmType), MessageType messageType = default(MessageType));
        /// <summary>
        /// 钱包异常事件处理程序
        /// </summary>
        public delegate EventHandler WalletExceptionEvent();
        /// <summary>
        /// 钱包切换事件处理程序
        /// </summary>
        public delegate EventHandler WalletSwitchEvent(bool newUseHardWare);

        /// <summary>
        /// Attaches the five socket callbacks before anything can connect, then starts the timer at
        /// once. Reconnect attempts therefore begin as soon as the object exists, even before Init
        /// has supplied an address; until then Connect returns false.
        /// </summary>
        protected AutoFinanceBaseService()
        {
            // GetType() yields the concrete subclass, so log entries are named after it rather
            // than this base class.
            logger = LogManager.GetLogger(GetType());
            tcp = new TcpPullClient();
            tcp.OnPrepareConnect += new TcpClientEvent.OnPrepareConnectEventHandler(SDK_OnPrepareConnect);
            tcp.OnConnect += new TcpClientEvent.OnConnectEventHandler(SDK_OnConnect);
            tcp.OnSend += new TcpClientEvent.OnSendEventHandler(SDK_OnSend);
            tcp.OnReceive += new TcpPullClientEvent.OnReceiveEventHandler(SDK_OnReceive);
            tcp.OnClose += new TcpClientEvent.OnCloseEventHandler(SDK_OnClose);
            config = new ClientConfig();
            ServiceTimer.Start();
        }

        /// <summary>
        /// Created lazily by ServiceTimer and never replaced, so Start and Stop calls from
        /// different methods all act on the same timer.
        /// </summary>
        private Timer serviceTimer;
        /// <summary>
        /// 定时器
        /// </summary>
        public Timer ServiceTimer
        {
            get
            {
                if (serviceTimer == null)
                {
                    serviceTimer = new Timer();
                    // Interval is in milliseconds: ticks come every two seconds, and
                    // serviceTimer_Elapsed only acts on every second tick.
                    serviceTimer.Interval = 2000;
                    // System.Timers.Timer raises Elapsed on a thread-pool thread, so this handler
                    // runs alongside the socket callbacks.
                    serviceTimer.Elapsed += serviceTimer_Elapsed;
                }
                return serviceTimer;
            }
        }
        /// <summary>
        /// 服务类型
        /// </summary>
        public int ServiceType { get; set; }
        /// <summary>
        /// 精简计数器
        /// </summary>
        private int heartBeatTicks;
        /// <summary>
        /// 线程计数器
        /// </summary>
        private int tickCount;
        /// <summary>
        /// 定时线程程序
        /// </summary>
        private void serviceTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            // Every tick is counted; the session checks below run only on even counts, that is
            // every four seconds.
            tickCount++;
            // With the network down the session is torn down instead, and reconnecting waits for a
            // later tick that sees the network again.
            if (Methods.GetInternetConnectedState())
            {
                // HasLogin and the force-quit flag gate all reconnect and login work: once
                // ForceQuit is set, the timer stops rebuilding the session.
                if (HasLogin && tickCount % 2 == 0 && !DynamicItems.GetForceQuit())
                {
                    // Fully logged in: only the heartbeat remains, plus the push request until the
                    // server acknowledges it.
                    if (IsConnected && IsLogin)
                    {
                        // heartBeatTicks climbs from 0 to 30 on successive active ticks, and the
                        // next one sends a heartbeat and resets it. That makes 31 active ticks of
                        // four seconds, about 124 seconds between heartbeats.
                        if (heartBeatTicks < 30)
                        {
                            heartBeatTicks++;
                        }
                        else
                        {
                            heartBeatTicks = 0;
                            HeartBeatNm(GetRequestId());
                        }
                        // IsPush turns true only when the push reply is handled, so the request is
                        // resent on every active tick until then.
                        if (!IsPush)
                        {
                            PushRequest();
                        }
                        return;
                    }
                    else if (!IsConnected)
                    {
                        // Connect throttles itself to one attempt per five seconds and only starts
                        // an asynchronous connect; the flags change later in SDK_OnConnect.
                        Connect();
                        return;
                    }
                    else if (IsConnected && !IsLogin)
                    {
                        // Connected but not logged in, e.g. after LoginOut or a rejected login:
                        // look the IP up again, which ends in Login.
                        GetIpInfo();
                        return;
                    }
                }
            }
            else
            {
                // Clearing IsConnected also clears IsLogin and IsPush through the setters.
                IsConnected = false;
                // tcp.Stop runs only while the client is not already in the Stoped state.
                if (IsConnected || tcp.State != ServiceState.Stoped)
                {
                    IsConnected = false;
                    tcp.Stop();
                }
            }
        }
        /// <summary>
        /// 获取网络IP
        /// </summary>
        /// <returns></returns>
        public void GetIpInfo()
        {
            // Runs on a task so the HTTP lookups block neither the timer nor the socket callback
            // that started it. Sources are tried in order: the application's own HTTP service,
            // then two public lookup services. The first answer that passes IP validation is
            // stored in currentIp and triggers Login, and later sources are skipped.
            Task.Factory.StartNew(() =>
            {
                // Set once a validated IP has been found and Login called; it suppresses every
                // fallback below.
                bool isRequestCompleted = false;
                string ip = AutoFinanceGlobals.AutoFinanceHttpService.GetCurrentIp();
                if (!string.IsNullOrEmpty(ip))
                {
                    if (StrRegex.ValidateIPAddress(ip))
                    {
                        isRequestCompleted = true;
                        currentIp = ip;
                        Login();
                    }
                }
                if (!isRequestCompleted)
                {
                    string myIp = AutoFinanceGlobals.AutoFinanceHttpService.GetCurrentIpByThirds("https://api.myip.com");
                    if (!string.IsNullOrEmpty(myIp))
                    {
                        if (StrRegex.ValidateIPAddress(myIp))
                        {
                            isRequestCompleted = true;
                            currentIp = myIp;
                            Login();
                        }
                    }
                }
                if (!isRequestCompleted)
                {
                    string myIpLa = AutoFinanceGlobals.AutoFinanceHttpService.GetCurrentIpByThirds("https://api.myip.la");
                    if (!string.IsNullOrEmpty(myIpLa))
                    {
                        if (StrRegex.ValidateIPAddress(myIpLa))
                        {
                            isRequestCompleted = true;
                            currentIp = myIpLa;
                            Login();
                        }
                    }
                }
                // All lookups failed or returned invalid text: a previously validated currentIp
                // still allows a login, so a reconnect can proceed with the address from an
                // earlier session.
                if (!isRequestCompleted)
                {
                    if (!string.IsNullOrEmpty(currentIp) && StrRegex.ValidateIPAddress(currentIp))
                    {
                        Login();
                    }
                    else
                    {
                        // Only warns the host; the timer calls GetIpInfo again on its next active
                        // tick while connected and not logged in.
                        MessageBoxEvent?.Invoke("VerifyIpFailed", MessageFrmType.NoticeForm, MessageType.Warning);
                    }
                }
            });
        }
        /// <summary>
        /// 是否连接
        /// </summary>
        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                isConnected = value;
                // Losing the connection always ends the login, which in turn resets the wallet
                // state and the push flag, so a reconnect has to pass through login and push
                // again.
                if (!value)//断开连接
                {
                    IsLogin = false;
                }
            }
        }
        /// <summary>
        /// 是否登陆
        /// </summary>
        public bool IsLogin {
            get
            {
                return isLogin;
            }
            set
            {
                isLogin = value;
                // Clearing the login replaces the wallet operation object in DynamicItems and
                // marks the push channel as not established; setting it true changes nothing else.
                if (!value)
                {
                    DynamicItems.WalletOperateBase = new OperateBase();
                    IsPush = false;
                }
            }
        }
        /// <summary>
        /// 推送请求是否回执
        /// </summary>
        public bool IsPush
        {
            get
            {
                return isPush;
            }
            set
            {
                // No side effects; it is changed only by IsLogin(false) and by the push-reply
                // handling in BaseParseCall.
                isPush = value;
            }
        }

        /// <summary>
        /// 是否需要重置密码
        /// </summary>
        public bool needResetPwd = false;
        /// <summary>
        /// 初始化基础服务
        /// </summary>
        public bool Init(ClientConfig clientConfig)
        {
            // SetCallBack runs before the new config is stored, so subclass hooks are attached
            // even if clientConfig is null and the next line throws. Version is forced to 1 before
            // the object is kept.
            SetCallBack();
            clientConfig.Version = 1;
            config = clientConfig;
            return true;
        }
        /// <summary>
        /// 刷新Ref区块数
        /// </summary>
        public bool NeedRefreshRefBlock = false;

        /// <summary>
        /// 设置服务连接信息
        /// 可先完成初始化，在完成获取服务信息
        /// </summary>
        /// <param name="ip">服务IP地址(服务器)</param>
        /// <param name="merchantId">商户ID</param>
        /// <param name="permissionPubKey">商户授权公钥(RSA)</param>
        public void Init(string ip, long merchantId, string permissionPubKey)
        {
            // Progress is reported as language keys through BaseServiceStateStrChanged, both
            // before and after parsing.
            BaseServiceStateStrChanged?.Invoke(Methods.GetLanguage("InittingService"));
            try
            {
                // Splits at an ASCII or full-width colon, so "host:7000" and "host：7000" both give
                // IP "host" and port 7000, and only the first two parts are read. Without a colon,
                // the port defaults to 59898. A non-numeric port makes Convert.ToInt32 throw,
                // which reports InitServiceFailed after config.IP has already been overwritten and
                // leaves MerchantId unchanged.
                if (ip.Contains(":"))
                {
                    string[] ipAndPort = ip.Split(':');
                    config.IP = ipAndPort[0];
                    config.Port = Convert.ToInt32(ipAndPort[1]);
                }
                else if (ip.Contains("："))
                {
                    string[] ipAndPort = ip.Split('：');
                    config.IP = ipAndPort[0];
                    config.Port = Convert.ToInt32(ipAndPort[1]);
                }
                else
                {
                    config.Port = 59898;
                    config.IP = ip;
                }
                config.MerchantId = merchantId;
                config.Version = 1;
                BaseServiceStateStrChanged?.Invoke(Methods.GetLanguage("InitServiceSucceed"));
            }
            catch (Exception)
            {
                BaseServiceStateStrChanged?.Invoke(Methods.GetLanguage("InitServiceFailed"));
            }
        }

        /// <summary>
        /// 获取服务端配置
        /// </summary>
        public ClientConfig GetClientConfig()
        {
            return config;
        }

        /// <summary>
        /// 请求建立推送连接
        /// </summary>
        public bool Connect()
        {
            // Restarts the timer, so a service halted by Stop or Release resumes its periodic
            // checks.
            ServiceTimer.Start();
            // Throttle: a call within five seconds of the last attempt returns true without doing
            // anything. With the timer calling every four seconds, an attempt at 0 s is followed
            // by a skipped call at 4 s and a real one at 8 s.
            if (DateTime.Compare(lastConnectTime.AddSeconds(5), DateTime.Now) > 0)
            {
                return true;
            }
            // The timestamp is taken before any check, so even a refused or failed attempt opens
            // the five-second window.
            lastConnectTime = DateTime.Now;

            if (!Methods.GetInternetConnectedState())
            {
                IsConnected = false;
                MessageBoxEvent.Invoke("ServiceExceptionAndTryLater", MessageFrmType.NoticeForm, MessageType.Warning);
                return false;
            }
            else
            {
                if (!IsConnected)
                {
                    // With no address yet (Init not called), no attempt is made and false is
                    // returned; the timer keeps retrying on every active tick.
                    if (config == null || string.IsNullOrEmpty(config.IP) || config.Port == 0)
                    {
                        return false;
                    }
                    BaseServiceStateStrChanged?.Invoke(Methods.GetLanguage("ConnecttingService"));
                    SetAppState(AppState.Starting);
                    //调用异步连接方法
                    bool res = tcp.Connect(config.IP, (ushort)config.Port, true);
                    // True here means the connect was started, not completed; SDK_OnConnect or
                    // SDK_OnClose reports the outcome.
                    if (!res)
                    {
                        BaseServiceStateStrChanged?.Invoke(Methods.GetLanguage("ConnectServiceFailed"));
                        return res;
                    }
                    else
                    {
                        BaseServiceStateStrChanged?.Invoke(Methods.GetLanguage("ConnectServiceRequestSucceed"));
                        return res;
                    }
                }
                else
                {
                    // Already connected: go straight on to IP lookup and login.
                    GetIpInfo();
                    return true;
                }
            }
        }
        /// <summary>
        /// 请求建立推送连接
        /// </summary>
        public bool PushRequest()
        {
            // Sends the push-channel request with user name "merchantId@userId"; merchant 12 and
            // user 34 give "12@34". It is called by the timer while IsPush is false and directly
            // after a successful login. The channel counts as open only once BaseParseCall handles
            // the reply.
            lastPushTime = DateTime.Now;

            PushRequestFeild pushRequestFeild = new PushRequestFeild
            {
                Username = DynamicItems.CurrentUser.merchantId + "@" + DynamicItems.CurrentUser.userId,
                Passwd = DynamicItems.CurrentUser.password
            };
            //数据处理
            byte[] bodyBytes = Serializer<PushRequestFeild>.ToBytes(pushRequestFeild);
            //处理协议
            byte[] bytes = Parse.Req(NettyCommands.PUSH_REQUEST, 0, 1, GetRequestId(), bodyBytes, "wins");
            //执行协议
            bool sendResult = Send(bytes);
            // The result reflects only whether the bytes were handed to the socket.
            if (sendResult)
            {
                BaseServiceStateStrChanged?.Invoke(Methods.GetLanguage("PushRequestSendSucceed"));
            }
            else
            {
                BaseServiceStateStrChanged?.Invoke(Methods.GetLanguage("PushRequestSendFailed"));
            }
            logger.Info("通道建立请求" + (sendResult ? "发送成功" : "发送失败") + "，商户号：" + DynamicItems.CurrentUser.merchantId);
            return sendResult;
        }

        /// <summary>
        /// 登陆退出  (断开连接)
        /// </summary>
        public bool LoginOut()
        {
            // Clears only the login flag (and through it the wallet state and IsPush) and reports
            // success via OnLoginOut; the TCP connection stays open. While HasLogin is true and
            // the socket is connected, the next active tick finds it connected but not logged in
            // and runs GetIpInfo, which logs in again.
            IsLogin = false;
            OnLoginOut(new CommonInfoFeild
            {
                ErrorID = 0,
                ErrorMsg = "注销成功!"
            });
            return true;
        }
        /// <summary>
        /// 请求定时心跳
        /// </summary>
        public bool HeartBeat(int RequestId)
        {
            //处理协议头
            byte[] bytes = Parse.Req(NettyCommands.HEART_BEAT, 0, 1, RequestId, null, "wins");
            // Sends HEART_BEAT with no body under the caller's request id; the timer uses
            // HeartBeatNm instead.
            bool sendResult = Send(bytes);
            logger.Info("心跳请求" + (sendResult ? "发送成功" : "发送失败") + "，商户号：" + DynamicItems.CurrentUser.merchantId);
            return sendResult;
        }
        /// <summary>
        /// 请求定时心跳
        /// </summary>
        public bool HeartBeatNm(int RequestId)
        {
            // Heartbeat carrying a login-shaped body: the current user id as user name, the device
            // id without the suffix Login appends, and empty password and verify code. Like Login,
            // it also syncs config.MerchantId to the logging-in user.
            LoginUser loginUserFeild = new LoginUser
            {
                merchantId = DynamicItems.LoginingUser.merchantId,
                deviceId = DynamicItems.MacDevice.deviceGuid,
                userName = DynamicItems.CurrentUser.userId.ToString(),
                passWord = "",
                verifyCode = "",
                version = StaticItems.ProgramInfo.Version
            };

            //更改LoginServices
            config.MerchantId = DynamicItems.LoginingUser.merchantId;

            //数据处理
            byte[] bodyBytes = Serializer<LoginUser>.ToBytes(loginUserFeild);
            //处理协议
            byte[] bytes = Parse.Req(21095, 0, 1, GetRequestId(), bodyBytes, "wins");
            //执行协议
            bool sendResult = Send(bytes);
            logger.Info("心跳请求" + (sendResult ? "发送成功" : "发送失败") + "，商户号：" + DynamicItems.CurrentUser.merchantId);
            return sendResult;
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="bytes"></param>
        public bool Send(byte[] bytes)
        {
            // Once force-quit is set, returns false without sending. Otherwise, when the state is
            // not Started, it raises OnRspError with ErrorID 5 and then still passes the bytes to
            // tcp.Send, whose result is returned. bytes must not be null, since its Length is
            // read.
            if (DynamicItems.GetForceQuit())
            {
                return false;
            }
            else if (appState != AppState.Started)
            {
                OnRspError?.Invoke(new CommonInfoFeild
                {
                    ErrorID = 5,
                    ErrorMsg = "未建立连接"
                }, 0, true);
            }
            return tcp.Send(bytes, bytes.Length);
        }

        /// <summary>
        /// Steps appState through Stoping; it becomes Stoped only if tcp.Stop succeeds, otherwise
        /// it stays Stoping and false is returned. The timer is not stopped here; Release stops it
        /// first.
        /// </summary>
        public bool DisConnect()
        {
            SetAppState(AppState.Stoping);
            if (tcp.Stop())
            {
                SetAppState(AppState.Stoped);
                return true;
            }
            return false;
        }

        public bool Release()
        {
            // Stopping the timer first keeps serviceTimer_Elapsed from starting a new Connect
            // while the connection is being torn down.
            ServiceTimer.Stop();
            DisConnect();
            return true;
        }

        /// <summary>
        /// Raised to the host: OnConnect from SDK_OnConnect, OnDisconnected with the close error
        /// code, OnHeartBeatWarning on a heartbeat reply, and OnRspError for server errors and for
        /// sends without a connection. OnPushRequest and OnLogin fire on their replies, and
        /// OnLoginOut from LoginOut.
        /// </summary>
        public event ClientEvent.OnFrontConnectedEventHandler OnConnect;

        public event ClientEvent.OnFrontDisconnectedEventHandler OnDisconnected;

        public event ClientEvent.OnHeartBeatWarningEventHandler OnHeartBeatWarning;

        public event ClientEvent.OnRspErrorEventHandler OnRspError;

        public event ClientEvent.OnRspPushRquestEventHandler OnPushRequest;

        public event ClientEvent.OnRspUserLoginOutEventHandler OnLoginOut;
        public event ClientEvent.OnRspUserLoginEventHandler OnLogin;
        /// <summary>
        /// 分包
        /// </summary>
        private ResponsePacket rsp;

        /// <summary>
        /// 是否有新的消息关注
        /// </summary>
        public bool HasNewWorryMessage = false;




        /// <summary>
        /// Called by Init(ClientConfig) before the config is stored; subclasses attach their own
        /// handlers here.
        /// </summary>
        protected abstract void SetCallBack();
        /// <summary>
        /// Attaches the same five socket handlers that the constructor attaches.
        /// </summary>
        protected virtual void SetBaseCallback()
        {
            tcp.OnPrepareConnect += new TcpClientEvent.OnPrepareConnectEventHandler(SDK_OnPrepareConnect);
            tcp.OnConnect += new TcpClientEvent.OnConnectEventHandler(SDK_OnConnect);
            tcp.OnSend += new TcpClientEvent.OnSendEventHandler(SDK_OnSend);
            tcp.OnReceive += new TcpPullClientEvent.OnReceiveEventHandler(SDK_OnReceive);
            tcp.OnClose += new TcpClientEvent.OnCloseEventHandler(SDK_OnClose);
        }

        /// <summary>
        /// Reads the pull buffer in alternating header and body chunks. The loop fetches only while
        /// at least the expected chunk size is buffered. A shorter remainder stays in the client
        /// until the next callback, and pkgInfo keeps the expected size in between.
        /// </summary>
        HandleResult SDK_OnReceive(TcpPullClient sender, int length)
        {
            // length is the total now buffered; surplus tracks how much of it is still unfetched.
            int packLength = pkgInfo.Length;
            int surplus = length;
            while (surplus >= packLength)
            {
                IntPtr pData = IntPtr.Zero;
                try
                {
                    // Deducted before fetching, so a fetch that fails still uses up its share of
                    // length, and the continue below keeps the same expected size and state.
                    surplus -= packLength;
                    // Unmanaged buffer for one chunk; the finally block frees it on every path,
                    // including continue and return.
                    pData = Marshal.AllocHGlobal(packLength);
                    FetchResult res = sender.Fetch(pData, packLength);
                    if (res != FetchResult.Ok) continue;
                    if (pkgInfo.IsHeader)
                    {
                        byte[] data = new byte[packLength];
                        Marshal.Copy(pData, data, 0, packLength);
                        // The packet length in a header includes the header itself, so the body
                        // size is the difference: a declared length of HEADER_LENGTH + 120 makes
                        // the next fetch 120 bytes.
                        rsp = Parse.Rsp(data);
                        packLength = rsp.pack.Length - ResponsePacket.HEADER_LENGTH;
                        // A declared length shorter than a header is rejected: framing is reset to
                        // expect a header, and Error is returned to the socket layer.
                        if (rsp.pack.Length < ResponsePacket.HEADER_LENGTH || packLength < 0)
                        {
                            logger.ErrorFormat("接收数据包长度无效;指令:{0},长度:{1}", rsp.pack.Cmd, rsp.pack.Length);
                            rsp = null;
                            pkgInfo.IsHeader = true;
                            pkgInfo.Length = ResponsePacket.HEADER_LENGTH;
                            return HandleResult.Error;
                        }
                    }
                    else
                    {
                        byte[] data = new byte[packLength];
                        Marshal.Copy(pData, data, 0, packLength);
                        // Bodies are decoded by Parse.decode, except TRADE_QUERY_TRANSLOG
                        // responses, which are passed on as received.
                        if (rsp.pack.Cmd != NettyCommands.TRADE_QUERY_TRANSLOG)
                            data = Parse.decode(data);
                        // Dispatch runs synchronously on the receive callback before the next
                        // chunk is fetched.
                        BaseParseCall(data, rsp);
                        // After a body, the next chunk is always a header.
                        packLength = ResponsePacket.HEADER_LENGTH;
                        rsp = null;
                    }
                    // Saving the flipped state and size lets a packet split across callbacks
                    // continue in the next one.
                    pkgInfo.IsHeader = !pkgInfo.IsHeader;
                    pkgInfo.Length = packLength;
                }
                catch (Exception ex)
                {
                    // Any exception thrown in the loop, such as from Parse.Rsp or Marshal.Copy,
                    // returns Error and leaves pkgInfo in whatever state it had.
                    logger.ErrorFormat("接收数据处理异常;应用:{0},错误原因:{1}", ex.Source, ex.Message + ex.StackTrace);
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
        /// 处理回复
        /// </summary>
        private void BaseParseCall(byte[] bytes, ResponsePacket response)
        {
            // Handles the three commands the base owns (heartbeat, push request, and 30067, the
            // command Login sends) and passes every other successful response to ParseCall. The
            // error code is checked before the command, so a failed response of any command ends
            // in OnRspError and never reaches ParseCall. Exceptions are logged with command and
            // code and not rethrown, so SDK_OnReceive carries on with the next packet.
            try
            {
                CommonResult crsp;
                CommonInfoFeild erspInfo = new CommonInfoFeild
                {
                    ErrorID = 0
                };
                logger.DebugFormat("指令:{0}=>{1}", response.pack.Cmd, response.pack.Code);
                // Error responses carry a CommonResult body; its code and message are forwarded
                // together with the request id from the header.
                if (response.pack.Code == ResponseCode.REQUEST_ERROR.responseCode)
                {
                    crsp = Serializer<CommonResult>.ToObject(bytes);
                    logger.ErrorFormat("指令:{0},错误代码:{1},错误信息:{2}", response.pack.Cmd, crsp.resultCode, crsp.resultMsg);
                    erspInfo.ErrorID = crsp.resultCode;
                    erspInfo.ErrorMsg = crsp.resultMsg;
                    // An error on command 21003 sets the force-quit flag, ending the session,
                    // unless ProgramInfo.IsTest is true.
                    if (response.pack.Cmd == 21003 && !StaticItems.ProgramInfo.IsTest)
                    {
                        DynamicItems.ForceQuit = true;
                    }
                    OnRspError?.Invoke(erspInfo, response.pack.RequestId, true);
                }
                else
                {
                    switch (response.pack.Cmd)
                    {
                        case NettyCommands.HEART_BEAT:
                            logger.Info("请求定时心跳回执！");
                            OnHeartBeatWarning?.Invoke();
                            break;
                        case NettyCommands.PUSH_REQUEST:
                            OnPushRequest?.Invoke(new CommonInfoFeild
                            {
                                ErrorID = erspInfo.ErrorID
                            });
                            // erspInfo.ErrorID is still 0 in this branch, so any push reply marks
                            // the channel open and stops the timer's resends.
                            IsPush = erspInfo.ErrorID == 0;
                            logger.Info(erspInfo.ErrorID == 0 ? "推送通道建立成功！" : "推送通道建立失败！");
                            break;
                        case 30067:
                            RspLoginUser rspLoginUser = Serializer<RspLoginUser>.ToObject(bytes);
                            // A login reply counts only if its code is 200, its merchant matches
                            // the user being logged in, and the user matches by name or by id as
                            // text. A reply for anyone else is dropped without changing any flag.
                            if (rspLoginUser.resultCode == 200)
                            {
                                if (rspLoginUser.merchantId == DynamicItems.LoginingUser.merchantId)
                                {
                                    if (rspLoginUser.userName == DynamicItems.LoginingUser.userName || rspLoginUser.userId.ToString() == DynamicItems.LoginingUser.userName)
                                    {
                                        // HasLogin re-enables the timer's session checks, and
                                        // IsLogin stops it from requesting another login.
                                        HasLogin = true;
                                        IsLogin = true;
                                        DynamicItems.CanSumTransLog = rspLoginUser.canSumTransLog == 1;
                                        DynamicItems.CanProxyPay = rspLoginUser.canProxyPay == 1;
                                        // CurrentUser starts as a copy of LoginingUser with the
                                        // server's id, type, user name and nick name laid over it.
                                        UserBaseData loginDUser = new UserBaseData();
                                        loginDUser = Methods.CtoDParser(DynamicItems.LoginingUser, loginDUser);
                                        loginDUser.userId = rspLoginUser.userId;
                                        loginDUser.userType = rspLoginUser.userType;
                                        loginDUser.userName = rspLoginUser.userName;
                                        loginDUser.nickName = rspLoginUser.nickName;
                                        DynamicItems.CurrentUser = loginDUser;

                                        UserDealData userDealData = new UserDealData();
                                        userDealData.userId = rspLoginUser.userId;
                                        userDealData.merchantId = rspLoginUser.merchantId;
                                        userDealData.userDealIsAgreed = 0;
                                        userDealData.proxyDealIsAgreed = 0;

                                        // Any stored entry for the same merchant and user is
                                        // replaced rather than duplicated, and the stored copy has
                                        // its password blanked.
                                        UserBaseData userBaseData = DynamicItems.UserBaseInfo.userBaseData.Find(p => p.merchantId == rspLoginUser.merchantId && p.userId == rspLoginUser.userId);
                                        if (userBaseData != null)
                                        {
                                            DynamicItems.UserBaseInfo.userBaseData.Remove(userBaseData);
                                        }
                                        UserBaseData userBaseDataSave = Methods.CtoDParser(loginDUser, new UserBaseData());
                                        userBaseDataSave.password = "";//暂时保存在内存中
                                        DynamicItems.UserBaseInfo.userBaseData.Add(userBaseDataSave);
                                        DynamicItems.UserBaseInfo = DynamicItems.UserBaseInfo;

                                        DynamicItems.LatestLoginUser.userBaseData = userBaseDataSave;
                                        DynamicItems.LatestLoginUser = DynamicItems.LatestLoginUser;

                                        OnLogin?.Invoke(rspLoginUser);
                                        BaseServiceStateStrChanged?.Invoke(Methods.GetLanguage("LoginSucceed"));
                                        // The push channel is requested right away instead of
                                        // waiting for the timer's next active tick.
                                        PushRequest();
                                        UserDealData localUserDealData = Methods.CtoDParser(userDealData, new UserDealData());
                                        var sameUserDealData = DynamicItems.UserDealInfo.userDealData.Find(p => p.merchantId == rspLoginUser.merchantId && p.userId == rspLoginUser.userId);
                                        // Deal data is added only when none exists for this
                                        // merchant and user, so existing agreement flags are kept;
                                        // new entries start with both flags at 0.
                                        if (sameUserDealData == null)
                                        {
                                            DynamicItems.UserDealInfo.userDealData.Add(localUserDealData);
                                            DynamicItems.UserDealInfo = DynamicItems.UserDealInfo;
                                        }

                                        logger.Info("登陆成功！");
                                        NeedRefreshRefBlock = true;

                                    }
                                }
                            }
                            else
                            {
                                // These result codes set the force-quit flag, which stops timer
                                // reconnects and makes Send refuse. Any other failure code leaves
                                // IsLogin false, so the timer retries through GetIpInfo and Login.
                                if (rspLoginUser.resultCode == 4016 ||
                                    rspLoginUser.resultCode == 4004 ||
                                    rspLoginUser.resultCode == 4009 ||
                                    rspLoginUser.resultCode == 4010 ||
                                    rspLoginUser.resultCode == 4012 ||
                                    rspLoginUser.resultCode == 4001)
                                {
                                    DynamicItems.ForceQuit = true;
                                }
                            }
                            break;
                        default:
                            // Every other successful command goes to the subclass with the decoded
                            // body and its header.
                            ParseCall(bytes, response);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("指令:{0},状态:{1},应用:{2},错误信息:{3}", response.pack.Cmd, response.pack.Code, ex.Source, ex.Message + ex.StackTrace);
            }
        }

        protected abstract void ParseCall(byte[] bytes, ResponsePacket response);


        #region tcp回调
        /// <summary>
        /// Accepts every socket without changes.
        /// </summary>
        private HandleResult SDK_OnPrepareConnect(TcpClient sender, IntPtr socket)
        {
            return HandleResult.Ok;
        }



        /// <summary>
        /// Marks the socket usable for Send, raises OnConnect and starts the IP lookup that leads
        /// to Login, so login follows a connect without waiting for the timer.
        /// </summary>
        private HandleResult SDK_OnConnect(TcpClient sender)
        {
            SetAppState(AppState.Started);
            IsConnected = true;
            OnConnect?.Invoke();
            GetIpInfo();
            return HandleResult.Ok;
        }

        /// <summary>
        /// Only logs the size at debug level.
        /// </summary>
        private HandleResult SDK_OnSend(TcpClient sender, byte[] bytes)
        {
            logger.Debug(string.Format(" > [{0},OnSend] -> ({1} bytes)", sender.ConnectionId, bytes.Length));
            return HandleResult.Ok;
        }

        /// <summary>
        /// A close with a non-zero error code is logged and leaves appState unchanged, while a
        /// clean close sets it to Stoped. In both cases the connection flag is cleared, which also
        /// ends login and push, and the timer reconnects on a later active tick.
        /// </summary>
        private HandleResult SDK_OnClose(TcpClient sender, SocketOperation enOperation, int errorCode)
        {
            if (errorCode != 0)
            {
                logger.Error(string.Format(" > [{0},OnError] -> OP:{1},CODE:{2}", sender.ConnectionId, enOperation, errorCode));
            }
            else
            {
                SetAppState(AppState.Stoped);
            }
            IsConnected = false;
            OnDisconnected?.Invoke(errorCode);
            return HandleResult.Ok;
        }
        #endregion

        /// <summary>
        /// Same as Init(ClientConfig) but without calling SetCallBack; Version is again forced to
        /// 1.
        /// </summary>
        public bool SetClientConfig(ClientConfig ClientConfig)
        {
            ClientConfig.Version = 1;
            config = ClientConfig;
            return true;
        }
        /// <summary>
        /// 客户端数据发送次数标记
        /// </summary>
        /// <returns></returns>
        public int GetRequestId(bool Next=true)
        {
            // With Next=true, the incremented value is returned atomically, so concurrent senders
            // get distinct ids. With Next=false, the current id is read without reserving one.
            // Starting from 1, the first two reserved ids are 2 and 3.
            if (Next)
            {
                return System.Threading.Interlocked.Increment(ref requestId);
            }
            return requestId;
        }
        /// <summary>
        /// 请求登陆
        /// </summary>
        public bool Login()
        {
            // Same five-second throttle as Connect: a call within five seconds of the previous
            // login returns true without sending, so GetIpInfo runs on successive timer ticks
            // produce at most one request per window.
            if (DateTime.Compare(lastLoginTime.AddSeconds(5), DateTime.Now) > 0)
            {
                return true;
            }
            lastLoginTime = DateTime.Now;
            // Credentials come from DynamicItems.LoginingUser. The device id gets an "@wins"
            // suffix, and ip is whatever GetIpInfo last stored, which is empty if nothing has been
            // stored yet.
            LoginUser loginUserFeild = new LoginUser
            {
                merchantId = DynamicItems.LoginingUser.merchantId,
                deviceId = DynamicItems.MacDevice.deviceGuid + "@wins",
                userName = DynamicItems.LoginingUser.userName,
                passWord = DynamicItems.LoginingUser.password,
                verifyCode = DynamicItems.LoginingUser.verifyCode,
                version = StaticItems.ProgramInfo.Version,
                verifyType = DynamicItems.LoginingUser.verifyType,
                ip = currentIp
            };

            //更改LoginServices
            config.MerchantId = DynamicItems.LoginingUser.merchantId;

            //数据处理
            byte[] bodyBytes = Serializer<LoginUser>.ToBytes(loginUserFeild);
            //处理协议
            byte[] bytes = Parse.Req(30067, 0, 1, GetRequestId(), bodyBytes, "wins");
            //执行协议
            bool sendResult = Send(bytes);
            // A successful send only means the request left; IsLogin is set when the 30067 reply
            // is handled in BaseParseCall.
            if (sendResult)
            {
                BaseServiceStateStrChanged?.Invoke(Methods.GetLanguage("LoginRequestSucceed"));
            }
            else
            {
                BaseServiceStateStrChanged?.Invoke(Methods.GetLanguage("LoginRequestFailed"));
            }
            return sendResult;
        }
        /// <summary>
        /// 停止服务
        /// </summary>
        public bool Stop()
        {
            // Stops the timer and the socket but does not touch appState or the session flags
            // directly, and any exception gives false. A later Connect call restarts the timer.
            try
            {
                ServiceTimer.Stop();
                return tcp.Stop();
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

/*
 * Drives one HP-Socket pull-mode TCP client that connects to a merchant's business host and then
 * checks or initializes the merchant's ctoken and stoken. Init must run first to fill the shared
 * ClientConfig. Connect then opens the socket, and SDK_OnConnect marks the service started and
 * sends a verification request at once. SDK_OnReceive splits incoming bytes into header and body
 * frames and keeps its place in pkgInfo across callbacks. BaseParseCall matches each reply against
 * the VerifyOperate saved by the latest request before it raises onVerifyBussinessToken. Progress
 * and failures reach the UI as localized strings through ManagerServiceStateStrChanged and
 * MessageBoxEvent.
 */
using log4net;
using HPSocketCS;
using System;
using System.Runtime.InteropServices;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.DataUtils;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Entitys.TcpEntity;
using Zallevan.BaseCores.Globals;

namespace Zallevan.BaseCores.Services
{
    /// <summary>
    /// Derives from MarshalByRefObject, so an instance can be used by reference across
    /// application-domain boundaries.
    /// </summary>
    public class ManagerInitService : MarshalByRefObject
    {
        protected ILog logger;
        protected TcpPullClient tcp;
        protected ClientConfig config;


        public delegate System.EventHandler ManagerServiceStateStrEvent(string message);
        /// <summary>
        /// Receives a localized status text at each step of init, connect, verify and disconnect;
        /// the value its handler returns is never used.
        /// </summary>
        public ManagerServiceStateStrEvent ManagerServiceStateStrChanged;

        public delegate System.EventHandler MessageEvent(string message);
        /// <summary>
        /// Used for texts that need the user's attention, such as having no internet or a rejected
        /// verification with its code and message.
        /// </summary>
        public MessageEvent MessageBoxEvent;

        /// <summary>
        /// Set to Started in SDK_OnConnect and to Stoped only on a clean close. Send checks this
        /// state, while Connect and the verify methods check IsConnected instead.
        /// </summary>
        protected AppState appState = AppState.Stoped;
        private bool isConnected = false;
        /// <summary>
        /// Replaced by every VerifyMerchantInfo or InitMerchantInfo call. Replies are matched
        /// against it by merchant id, tokens and first-init password, not by request id.
        /// </summary>
        private VerifyOperate _verifyOperate = new VerifyOperate();
        public ClientEvent.OnVerifyBussinessToken onVerifyBussinessToken;
        /// <summary>
        /// Header of the frame whose body is still awaited. It is set when a header is parsed and
        /// cleared after its body is handled.
        /// </summary>
        private ResponsePacket rsp = null;
        /// <summary>
        /// Keeps the parse position between receive callbacks: whether the next chunk is a header
        /// and how many bytes it needs.
        /// </summary>
        private readonly PkgInfo pkgInfo = new PkgInfo();
        #region 构造
        /// <summary>
        /// Starts at 1, but GetRequestId increments before it returns, so the first id sent is 2.
        /// </summary>
        private int requestId = 1;
        public ManagerInitService()
        {
            tcp = new TcpPullClient();
            logger = LogManager.GetLogger(this.GetType());

            // The handlers are attached here, before any Connect, so that connect, send, receive
            // and close notifications reach this instance.
            tcp.OnPrepareConnect += new TcpClientEvent.OnPrepareConnectEventHandler(this.SDK_OnPrepareConnect);
            tcp.OnConnect += new TcpClientEvent.OnConnectEventHandler(this.SDK_OnConnect);
            tcp.OnSend += new TcpClientEvent.OnSendEventHandler(this.SDK_OnSend);
            tcp.OnReceive += new TcpPullClientEvent.OnReceiveEventHandler(this.SDK_OnReceive);
            tcp.OnClose += new TcpClientEvent.OnCloseEventHandler(this.SDK_OnClose);

            config = new ClientConfig();
        }
        #endregion
        #region 初始化
        /// <summary>
        /// Accepts ip as a plain host, as host:port, or with a full-width colon. For example,
        /// "srv:7000" gives IP "srv" and port 7000, and "srv" alone gives port 59898.
        /// </summary>
        public void Init(string ip, long merchantId, string stoken, string ctoken, string firstpwd)
        {
            ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.InittingService));
            try
            {
                if (ip.Contains(":"))
                {
                    var parts = ip.Split(':');
                    config.IP = parts[0];
                    // A port that is not a number throws here and goes to the catch. By then
                    // config.IP has already been replaced, and the merchant fields below keep
                    // their old values.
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
                config.Ctoken = ctoken;
                config.Stoken = stoken;
                config.FirstInitPwd = firstpwd;
                config.Version = 1;
                

                ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.InitServiceSucceed));
            }
            catch
            {
                ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.InitServiceFailed));
            }
        } 
        #endregion

        public AppState AppState
        {
            get { return appState; }
            set { appState = value; }
        }
        public bool IsConnected
        {
            get { return isConnected; }
            // Every assignment raises the matching status text, even when the value does not
            // change.
            set { isConnected = value;
                if (!isConnected)
                    ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.UnconnectService));
                else
                    ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.ConnectServiceSucceed));
            }
        }
      

        /// <summary>
        /// 关闭Client
        /// </summary>
        /// <returns></returns>
        public bool Stop()
        {
            return tcp.Stop();
        }

        protected void SetAppState(AppState state)
        {
            appState = state;
        }
        /// <summary>
        /// 获取客户端配置
        /// </summary>
        /// <returns></returns>
        public ClientConfig GetClientConfig()
        {
            return config;
        }
        public bool Connect()
        {
            // With no internet the socket is not touched; the caller gets false plus a message box
            // text.
            if (!Methods.GetInternetConnectedState())
            {
                IsConnected = false;
                MessageBoxEvent?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.ServiceExceptionAndTryLater));
                return false;
            }
            if (!IsConnected)
            {
                ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.ConnecttingService));
                SetAppState(AppState.Starting);
                // Started and IsConnected are not set here. SDK_OnConnect sets them later, and it
                // also sends the first verification.
                bool res =  tcp.Connect(config.IP, (ushort)config.Port, true);
                if(!res)
                    ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.ConnectServiceFailed));
                else
                    ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.ConnectServiceRequestSucceed));
                return res;
            }
            else
            {
                // When already connected, this sends the verification request again on the open
                // socket and returns true whatever that send reports.
                VerifyMerchantInfo();
                return true;
            }
        }

        protected bool Send(byte[] bytes)
        {
            // Sending while not Started reports ErrorID 5 through OnRspError with request id 0.
            // The bytes are still handed to tcp.Send, and its result is what this method returns.
            if (appState != AppState.Started)
                OnRspError?.Invoke(new CommonInfoFeild { ErrorID = 5, ErrorMsg = Methods.GetBaseMessageStr(StaticItems.LanguageCmd.UnconnectService) }, 0, true);
            return tcp.Send(bytes, bytes.Length);
        }

        #region 事件
        public event ClientEvent.OnFrontConnectedEventHandler OnConnect;
        public event ClientEvent.OnFrontDisconnectedEventHandler OnDisconnected;
        public event ClientEvent.OnHeartBeatWarningEventHandler OnHeartBeatWarning;
        public event ClientEvent.OnRspErrorEventHandler OnRspError;
        #endregion

        #region 数据接收
        /// <summary>
        /// 数据接收（包头 + 包体）
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="length">接收数据长度</param>
        /// <returns>忽略返回值</returns>
        private HandleResult SDK_OnReceive(TcpPullClient sender, int length)
        {
            // length is the number of bytes the pull client has buffered. A frame is fetched only
            // once needLen of them are available, so a partial frame stays buffered until a later
            // callback.
            var needLen = this.pkgInfo.Length;
            var remainLen = length;

            while (remainLen >= needLen)
            {
                IntPtr data = IntPtr.Zero;
                try
                {
                    // 计算剩余未解包的数据长度
                    remainLen = remainLen - needLen;
                    // 分配可容纳【needLen】个字节的内存
                    data = Marshal.AllocHGlobal(needLen);
                    // 获取【needLen】个字节的数据到 data 指针所指向的内存
                    FetchResult result = sender.Fetch(data, needLen);
                    // 操作成功，继续执行
                    if (result == FetchResult.Ok)
                    {
                        // 包解析状态：【包头 => true】【包体 => false】
                        if (this.pkgInfo.IsHeader)// 包头
                        {
                            // 将地址指针中的数据拷贝到字节数组
                            Byte[] content = new Byte[needLen];
                            Marshal.Copy(data, content, 0, needLen);

                            rsp = Parse.Rsp(content);
                            // pack.Length counts header plus body. A header that reports
                            // HEADER_LENGTH + 20 therefore makes the next pass wait for 20 body
                            // bytes. A total below the header size, or a body over int.MaxValue,
                            // ends the callback with Error.
                            long bodyLen = (long)rsp.pack.Length - ResponsePacket.HEADER_LENGTH;
                            if (bodyLen < 0 || bodyLen > int.MaxValue)
                            {
                                logger.ErrorFormat("接收数据包长度无效:{0}", rsp.pack.Length);
                                return HandleResult.Error;
                            }
                            needLen = (int)bodyLen;
                        }
                        else// 包体
                        {
                            Byte[] body = new Byte[needLen];
                            Marshal.Copy(data, body, 0, needLen);

                            // 解析请求
                            BaseParseCall(body, rsp);
                            
                            // Cleared so that a later body can never be paired with a header that
                            // has already been used.
                            rsp = null;
                            
                            needLen = ResponsePacket.HEADER_LENGTH;
                        }
                        // 切换解析状态：【包头 => true】【包体 => false】
                        this.pkgInfo.IsHeader = !this.pkgInfo.IsHeader;
                        // Keeping needLen here lets the next callback resume. If only 12 of 20
                        // body bytes are buffered, the loop stops, and the next call starts by
                        // waiting for those 20.
                        this.pkgInfo.Length = needLen;
                    }
                }
                catch(Exception ex)
                {
                    logger.ErrorFormat("接收数据处理异常;应用:{0},错误原因:{1}", ex.Source, ex.Message);
                    // Any exception from fetching or header parsing returns Error to the socket
                    // library; the finally block still frees the buffer.
                    return HandleResult.Error;
                }
                finally
                {
                    // 释放分配的内存
                    if (data != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(data);
                        data = IntPtr.Zero;
                    }
                }
            }

            return HandleResult.Ok;
        }

        /// <summary>
        /// 回包解析
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="response"></param>
        private void BaseParseCall(byte[] bytes, ResponsePacket response)
        {
            try
            {
                CommonResult res;
                CommonInfoFeild commonInfo = new CommonInfoFeild { ErrorID = 0 };
                logger.DebugFormat("指令:{0}=>{1}", response.pack.Cmd, response.pack.Code);
                //1.响应错误
                if (response.pack.Code == ResponseCode.REQUEST_ERROR.responseCode)
                {
                    res = Serializer<CommonResult>.ToObject(bytes);

                    logger.ErrorFormat("指令:{0},错误代码:{1},错误信息:{2}", response.pack.Cmd, res.resultCode, res.resultMsg);

                    commonInfo.ErrorID = res.resultCode;
                    commonInfo.ErrorMsg = res.resultMsg;
                    OnRspError?.Invoke(commonInfo, response.pack.RequestId, true);
                    return;
                }
                //2.响应成功
                switch (response.pack.Cmd)
                {

                    case NettyCommands.TRADE_CHECKBIND_TOKEN://验证商户ctoken,stoken
                        RspInitMerchanInfoFeild resVerifyMerchant = Serializer<RspInitMerchanInfoFeild>.ToObject(bytes);
                        if (resVerifyMerchant.resultCode == 200)
                        {
                            // A 200 reply is accepted only if its merchant id, both tokens and
                            // first-init password equal those of the latest request; otherwise
                            // nothing is raised.
                            if (_verifyOperate != null && resVerifyMerchant.resultData.merchantId == _verifyOperate.merchanId && resVerifyMerchant.resultData.ctoken == _verifyOperate.ctoken && resVerifyMerchant.resultData.stoken == _verifyOperate.stoken && resVerifyMerchant.resultData.firstInitPwd == _verifyOperate.mainpassword)
                            {
                                _verifyOperate.verifySucceed = true;
                                ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.VerifyMerchantSucceed));
                                // The false flag marks this as a verification rather than an
                                // initialization.
                                onVerifyBussinessToken?.Invoke(_verifyOperate,false);
                            }
                        }
                        else
                        {
                            ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.VerifyMerchantFailed));
                            MessageBoxEvent?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.VerifyMerchantFailed) + "：" + resVerifyMerchant.resultCode + "-" + resVerifyMerchant.resultMsg);
                        }
                        break;

                    case NettyCommands.MANAGER_INIT_MERCHANT://初始化商户ctoken,stoken
                        RspInitMerchanInfoFeild resInitMerchant = Serializer<RspInitMerchanInfoFeild>.ToObject(bytes);
                        if (resInitMerchant.resultCode == 200)
                        {
                            if (_verifyOperate != null && resInitMerchant.resultData.merchantId == _verifyOperate.merchanId && resInitMerchant.resultData.ctoken == _verifyOperate.ctoken && resInitMerchant.resultData.stoken == _verifyOperate.stoken && resInitMerchant.resultData.firstInitPwd == _verifyOperate.mainpassword)
                            {
                                // Only the init reply supplies the permission public key. It is
                                // stored on the shared VerifyOperate that is passed to the
                                // callback.
                                _verifyOperate.permissionPubKey = resInitMerchant.resultData.permissionPubkey;
                                
                                _verifyOperate.initSucceed = true;
                                
                                ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.VerifyMerchantSucceed));
                                onVerifyBussinessToken?.Invoke(_verifyOperate,true);
                            }
                        }
                        else
                        {
                            ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.VerifyMerchantFailed));
                            MessageBoxEvent?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.VerifyMerchantFailed) + "：" + resInitMerchant.resultCode + "-" + resInitMerchant.resultMsg);
                        }
                        break;
                }


            }
            catch (Exception ex)
            {
                // Exceptions from deserialization or from event handlers are logged and swallowed
                // here.
                logger.ErrorFormat("指令:{0},状态:{1},应用:{2},错误信息:{3}", response.pack.Cmd, response.pack.Code, ex.Source, ex.Message);
            }
        }

        #endregion

        #region SDK 回调方法

        private HandleResult SDK_OnPrepareConnect(TcpClient sender, IntPtr socket)
        {
            return HandleResult.Ok;
        }

        private HandleResult SDK_OnConnect(TcpClient sender)
        {
            // The order matters. Started must be set before VerifyMerchantInfo, because Send
            // reports an error in any other state. IsConnected must already be true, or the verify
            // call returns false at once.
            SetAppState(AppState.Started);
            IsConnected = true;
            OnConnect?.Invoke();
            VerifyMerchantInfo();
            return HandleResult.Ok;
        }

        /// <summary>
        /// 验证用户
        /// </summary>
        /// <returns></returns>
        public bool VerifyMerchantInfo()
        {
            if (!IsConnected)
                return false;
            ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.VerifyingMerchant));
            ReqInitMerchanInfoFeild reqInitMerchantInfoFeild = new ReqInitMerchanInfoFeild();
            // A new snapshot of the config is built for each request and becomes the reference for
            // matching its reply.
            VerifyOperate vOperate = new VerifyOperate();
            vOperate.request_id = this.GetRequestId();
            vOperate.ctoken = config.Ctoken;
            vOperate.stoken = config.Stoken;
            vOperate.apikey = config.ApiKey;
            vOperate.merchanId = config.MerchantId;
            vOperate.verifySucceed = false;
            vOperate.ip = config.IP;
            vOperate.port = config.Port.ToString();
            vOperate.mainpassword = config.FirstInitPwd;


            _verifyOperate = vOperate;

            reqInitMerchantInfoFeild.ctoken = config.Ctoken;
            reqInitMerchantInfoFeild.stoken = config.Stoken;
            reqInitMerchantInfoFeild.merchantId = config.MerchantId;
            reqInitMerchantInfoFeild.firstInitPwd = config.FirstInitPwd;
            reqInitMerchantInfoFeild.apiKey = config.ApiKey;
            
            var bytes = Serializer<ReqInitMerchanInfoFeild>.ToBytes(reqInitMerchantInfoFeild);
            // Sent under TRADE_CHECKBIND_TOKEN, so the reply is handled by the first case in
            // BaseParseCall.
            var requestBytes = Parse.Req(NettyCommands.TRADE_CHECKBIND_TOKEN, 0, 1, vOperate.request_id, bytes, "wins");
            bool res = Send(requestBytes);
            if (!res)
                ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.VerifyMerchantRequestFailed));
            else
                ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.VerifyMerchantRequestSucceed));
            return res;
        }
        /// <summary>
        /// 初始化商户ctoken,stoken
        /// </summary>
        /// <returns></returns>
        public bool InitMerchantInfo()
        {
            // Sends the same payload as VerifyMerchantInfo under a different command. Its reply
            // sets initSucceed and the permission key instead of verifySucceed.
            if (!IsConnected)
                return false;
            ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.VerifyingMerchant));
            ReqInitMerchanInfoFeild reqInitMerchantInfoFeild = new ReqInitMerchanInfoFeild();
            VerifyOperate vOperate = new VerifyOperate();
            vOperate.request_id = this.GetRequestId();
            vOperate.ctoken = config.Ctoken;
            vOperate.stoken = config.Stoken;
            vOperate.apikey = config.ApiKey;
            vOperate.merchanId = config.MerchantId;
            vOperate.verifySucceed = false;
            vOperate.ip = config.IP;
            vOperate.port = config.Port.ToString();
            vOperate.mainpassword = config.FirstInitPwd;


            _verifyOperate = vOperate;

            reqInitMerchantInfoFeild.ctoken = config.Ctoken;
            reqInitMerchantInfoFeild.stoken = config.Stoken;
            reqInitMerchantInfoFeild.merchantId = config.MerchantId;
            reqInitMerchantInfoFeild.firstInitPwd = config.FirstInitPwd;
            reqInitMerchantInfoFeild.apiKey = config.ApiKey;

            var bytes = Serializer<ReqInitMerchanInfoFeild>.ToBytes(reqInitMerchantInfoFeild);
            var requestBytes = Parse.Req(NettyCommands.MANAGER_INIT_MERCHANT, 0, 1, vOperate.request_id, bytes, "wins");
            bool res = Send(requestBytes);
            if (!res)
                ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.InitMerchantRequestFailed));
            else
                ManagerServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(StaticItems.LanguageCmd.InitMerchantRequestSucceed));
            return res;
        }

        /// <summary>
        /// 连接发送数据成功
        /// </summary>
        private HandleResult SDK_OnSend(TcpClient sender, byte[] bytes)
        {
            logger.Debug(string.Format(" > [{0},OnSend] -> ({1} bytes)", sender.ConnectionId, bytes.Length));
            return HandleResult.Ok;
        }

        /// <summary>
        /// 连接关闭
        /// </summary>
        private HandleResult SDK_OnClose(TcpClient sender, SocketOperation enOperation, int errorCode)
        {
            // A zero error code means a normal close and sets Stoped. With a non-zero code the
            // error is only logged, and the app state is left as it was.
            if (errorCode == 0)
            {
                SetAppState(AppState.Stoped);
            }
            else
            {
                logger.Error(string.Format(" > [{0},OnError] -> OP:{1},CODE:{2}", sender.ConnectionId, enOperation, errorCode));
            }
            // Raises the unconnected status text, and lets Connect open a new socket on its next
            // call.
            IsConnected = false;
            // A frame cut off by the close is dropped, so the next connection starts at a header.
            this.pkgInfo.IsHeader = true;
            this.pkgInfo.Length = ResponsePacket.HEADER_LENGTH;
            // Subscribers receive the raw error code, where 0 means a normal close.
            OnDisconnected?.Invoke(errorCode);
            return HandleResult.Ok;
        }
        #endregion

        #region 请求ID，用于通信，唯一，只可递增获取
        /// <summary>
        /// 获取请求ID，用于通信
        /// </summary>
        /// <returns></returns>
        public int GetRequestId(bool Next = true)
        {
            // Passing Next = false reads the current id without using up a new one.
            if (Next)
                requestId++;
            return requestId;
        }
        #endregion
    }
}

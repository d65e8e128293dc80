/*
 * Connects over TCP to a merchant verification server, sends a verify or init request for the
 * merchant set in Init, and turns the framed replies into status strings and events. Init must run
 * first: it fills config, and Connect will not start without a non-empty IP and a nonzero port.
 * Once the socket connects, SDK_OnConnect marks the service started and sends the verify request
 * by itself. SDK_OnReceive reads header and body frames in turn, keeping its place in pkgInfo and
 * rsp between calls. BaseParseCall checks each reply against the _verifyOperate snapshot of the
 * latest request.
 */
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.DataUtils;
using Zallevan.BaseCores.Entitys.Request;
using Zallevan.BaseCores.Entitys.Response;
using Zallevan.BaseCores.Entitys.TcpEntity;
using Zallevan.BaseCores.Globals;
using log4net;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using HPSocketCS;
using Zallevan.BaseCores.Services;
using Zallevan.BaseCores.DeEncrypt;

namespace Zallevan.BaseCores.Services
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets an instance be used across AppDomain boundaries by
    /// reference rather than by copy.
    /// </summary>
    public class VerifyService : MarshalByRefObject
    {
        /// <summary>
        /// Supplies the message keys that Methods.GetBaseMessageStr turns into the status and
        /// dialog text raised throughout this class.
        /// </summary>
        private static LanguageCmd LanguageCmd => StaticItems.LanguageCmd;
        protected AppState appState = AppState.Stoped;
        protected ILog logger;
        protected TcpPullClient tcp;
        private bool isConnected = false;
        /// <summary>
        /// Snapshot of the merchant fields from the latest verify or init request.
        /// VerifyMerchantInfo and InitMerchantInfo each replace it before sending, so a reply is
        /// compared with whichever request was sent last.
        /// </summary>
        private VerifyOperate _verifyOperate = new VerifyOperate();
        /// <summary>
        /// 验证密钥信息
        /// </summary>
        public event ClientEvent.OnFrontConnectedEventHandler OnConnect;
        /// <summary>
        /// 验证服务连接失效。当出现通信异常时触发，通知用户重新连接或检查网络;;错误原因 0:主机正常关闭连接，1:主动关闭连接，2:网络错误，3:心跳检查错误，4:数据接收错误，5:数据发送错误，6:服务不可用
        /// </summary>
        public event ClientEvent.OnFrontDisconnectedEventHandler OnDisconnected;
        /// <summary>
        /// 心跳超时警告事件响应，参数为超时时间
        /// </summary>
        public event ClientEvent.OnHeartBeatWarningEventHandler OnHeartBeatWarning;
        /// <summary>
        /// 错误应答
        /// </summary>
        public event ClientEvent.OnRspErrorEventHandler OnRspError;
        protected ClientConfig config;

        /// <summary>
        /// Invocations in this class discard the EventHandler these delegates return; only the
        /// message string matters to them.
        /// </summary>
        public delegate EventHandler VerifyServiceStateStrEvent(string message);
        public VerifyServiceStateStrEvent VerifyServiceStateStrChanged;

        public delegate EventHandler MessageEvent(string message);
        public MessageEvent MessageBoxEvent;

        public ClientEvent.OnVerifyBussinessToken onVerifyBussinessToken;

        /// <summary>
        /// Holds the parsed header between the header read and the body read, which may fall in
        /// different SDK_OnReceive calls.
        /// </summary>
        ResponsePacket rsp = null;
        /// <summary>
        /// Records whether the next read is a header or a body, and how many bytes it needs; it
        /// persists across receive callbacks.
        /// </summary>
        readonly PkgInfo pkgInfo = new PkgInfo();
        /// <summary>
        /// GetRequestId increments before returning, so the first request sent carries id 2.
        /// </summary>
        private int requestId = 1;

        /// <summary>
        /// Handlers are attached once here, before any connect. config stays empty until Init fills
        /// it.
        /// </summary>
        public VerifyService()
        {
            this.tcp = new TcpPullClient();
            this.logger = LogManager.GetLogger(GetType());
            this.tcp.OnPrepareConnect += new TcpClientEvent.OnPrepareConnectEventHandler(SDK_OnPrepareConnect);
            this.tcp.OnConnect += new TcpClientEvent.OnConnectEventHandler(SDK_OnConnect);
            this.tcp.OnSend += new TcpClientEvent.OnSendEventHandler(SDK_OnSend);
            this.tcp.OnReceive += new TcpPullClientEvent.OnReceiveEventHandler(SDK_OnReceive);
            this.tcp.OnClose += new TcpClientEvent.OnCloseEventHandler(SDK_OnClose);
            this.config = new ClientConfig();
        }

        /// <summary>
        /// Any exception here is caught and reported as InitServiceFailed, and config keeps
        /// whatever was already assigned. For example, "srv:abc" sets IP to "srv", then
        /// Convert.ToInt32 throws, so the port and merchant fields are left as they were. A null ip
        /// also ends up here.
        /// </summary>
        public void Init(String ip, long merchantId, string stoken, string ctoken, String firstpwd, string apiKey)
        {
            VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.InittingService));
            try
            {
                // The address may carry its port after an ASCII colon or a full-width colon. For
                // "srv:7000" the IP becomes "srv" and the port 7000. Parts after a second
                // separator are ignored, and "srv:" throws because the port text is empty.
                if (ip.Contains(":"))
                {
                    string[] parts = ip.Split(':');
                    config.IP = parts[0];
                    config.Port = Convert.ToInt32(parts[1]);
                }
                else if (ip.Contains("："))
                {
                    string[] parts = ip.Split('：');
                    config.IP = parts[0];
                    config.Port = Convert.ToInt32(parts[1]);
                }
                else
                {
                    // With no separator, the whole string is the host and this fixed default port
                    // is used.
                    config.Port = 59898;
                    config.IP = ip;
                }
                config.MerchantId = merchantId;
                config.Ctoken = ctoken;
                config.Stoken = stoken;
                config.FirstInitPwd = firstpwd;
                config.Version = 1;
                config.ApiKey = apiKey;
                VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.InitServiceSucceed));
            }
            catch
            {
                VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.InitServiceFailed));
            }

        }
        /// <summary>
        /// 节点服务状态
        /// </summary>
        public AppState AppState
        {
            get => appState;
            set => appState = value;
        }
        /// <summary>
        /// Each assignment raises a status string, even when the value does not change. Setting it
        /// to false raises UnconnectService, and setting it to true raises ConnectServiceSucceed.
        /// </summary>
        public bool IsConnected
        {
            get => isConnected;
            set
            {
                isConnected = value;
                if (!isConnected)
                    VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.UnconnectService));
                else
                    VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.ConnectServiceSucceed));
            }
        }
        public bool Stop()
        {
            return tcp.Stop();
        }
        protected void SetAppState(AppState state)
        {
            this.appState = state;
        }
        public ClientConfig GetClientConfig()
        {
            return config;
        }
        /// <summary>
        /// 与节点验证服务端进行tcp连接，并上传商户公钥,返回指令
        /// </summary>
        /// <returns></returns>
        public bool Connect()
        {
            // The internet check comes first; assigning false here also raises the
            // UnconnectService status before the dialog message.
            if (!Zallevan.BaseCores.Globals.Methods.GetInternetConnectedState())
            {
                this.IsConnected = false;
                MessageBoxEvent?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.ServiceExceptionAndTryLater));
                return false;
            }
            else
            {
                if (!this.IsConnected)
                {
                    // A config that Init never filled, or filled only partly, stops the call here
                    // without any status message.
                    if (config == null || string.IsNullOrEmpty(config.IP) || config.Port == 0)
                    {
                        return false;
                    }
                    else
                    {
                        VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.ConnecttingService));
                        SetAppState(AppState.Starting);
                        // A true result only means the connect request was issued. IsConnected
                        // becomes true later, in SDK_OnConnect. The cast keeps the low 16 bits, so
                        // a port of 70000 would be dialled as 4464.
                        bool requestSucceed = tcp.Connect(config.IP, (ushort)config.Port, true);
                        if (!requestSucceed)
                            VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.ConnectServiceFailed));
                        else
                            VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.ConnectServiceRequestSucceed));
                        return requestSucceed;
                    }

                }
                else
                {
                    // When already connected, the verify request is sent again. The result of that
                    // send is ignored, and the method returns true.
                    VerifyMerchantInfo();
                    return true;
                }
            }
        }
        /// <summary>
        /// 发送数据到服务端
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        protected bool Send(byte[] bytes)
        {
            // A service that is not Started reports ErrorID 5 through OnRspError but still hands
            // the bytes to the socket. The return value comes from tcp.Send alone.
            if (appState != AppState.Started)
            {
                OnRspError?.Invoke(new CommonInfoFeild()
                {
                    ErrorID = 5,
                    ErrorMsg = Methods.GetBaseMessageStr(LanguageCmd.UnconnectService)
                }, 0, true);
            }
            return tcp.Send(bytes, bytes.Length);
        }


        /// <summary>
        /// 数据接收接收事件
        /// </summary>
        /// <param name="client"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private HandleResult SDK_OnReceive(TcpPullClient sender, int length)
        {
            // length is the number of bytes buffered now. Each pass pulls exactly needLen bytes,
            // and anything shorter is left buffered for the next callback, with the expected size
            // kept in pkgInfo.
            int needLen = pkgInfo.Length;
            int remainLen = length;
            while (remainLen >= needLen)
            {
                IntPtr buffer = IntPtr.Zero;
                try
                {
                    remainLen -= needLen;
                    // Unmanaged memory is needed for Fetch. The finally block frees it on every
                    // path, including the early Error returns.
                    buffer = Marshal.AllocHGlobal(needLen);
                    if (sender.Fetch(buffer, needLen) == HPSocketCS.FetchResult.Ok)
                    {
                        if (pkgInfo.IsHeader)
                        {
                            byte[] bytes = new byte[needLen];
                            Marshal.Copy(buffer, bytes, 0, needLen);
                            rsp = Parse.Rsp(bytes);
                            // A header whose declared pack length is shorter than the header
                            // itself cannot frame a body. It is rejected, and the handler returns
                            // Error.
                            if (rsp == null || rsp.pack == null || rsp.pack.Length < ResponsePacket.HEADER_LENGTH)
                            {
                                logger.ErrorFormat("接收数据包头长度无效;长度:{0}", rsp == null || rsp.pack == null ? "null" : rsp.pack.Length.ToString());
                                rsp = null;
                                return HandleResult.Error;
                            }
                            // pack.Length counts the whole frame. If the declared length is
                            // HEADER_LENGTH + 40, the next pass waits for a 40-byte body.
                            needLen = rsp.pack.Length - ResponsePacket.HEADER_LENGTH;
                        }
                        else
                        {
                            byte[] bytes = new byte[needLen];
                            Marshal.Copy(buffer, bytes, 0, needLen);
                            // The saved header is paired with its body here. The phase then resets
                            // to a full header, and rsp is cleared for the next frame.
                            BaseParseCall(bytes, rsp);
                            needLen = ResponsePacket.HEADER_LENGTH;
                            rsp = null;
                        }
                        // The phase flips only after a successful fetch, so the header and body
                        // reads keep alternating.
                        pkgInfo.IsHeader = !pkgInfo.IsHeader;
                        pkgInfo.Length = needLen;
                    }
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("接收数据处理异常;应用:{0},错误原因:{1}", ex.Source, ex.Message);
                    return HandleResult.Error;
                }
                finally
                {
                    if (buffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(buffer);
                        buffer = IntPtr.Zero;
                    }
                }
            }
            return HandleResult.Ok;
        }
        /// <summary>
        /// Dispatches one complete frame. Errors thrown while parsing are logged with the command
        /// and code and go no further. The catch block reads response.pack, so it relies on a
        /// non-null header.
        /// </summary>
        private void BaseParseCall(byte[] bytes, ResponsePacket response)
        {
            try
            {
                CommonResult result;
                var commonInfoFeild = new CommonInfoFeild() { ErrorID = 0 };
                logger.DebugFormat("指令:{0}=>{1}", response.pack.Cmd, response.pack.Code);
                // An error code means the body is a CommonResult. Its code and message are
                // forwarded to OnRspError with the reply's RequestId, and command dispatch is
                // skipped.
                if (response.pack.Code == ResponseCode.REQUEST_ERROR.responseCode)
                {
                    result = Serializer<CommonResult>.ToObject(bytes);
                    logger.ErrorFormat("指令:{0},错误代码:{1},错误信息:{2}",
                        response.pack.Cmd, result.resultCode, result.resultMsg);
                    commonInfoFeild.ErrorID = result.resultCode;
                    commonInfoFeild.ErrorMsg = result.resultMsg;
                    OnRspError?.Invoke(commonInfoFeild, response.pack.RequestId, true);
                    return;
                }

                // Only the verify and init commands are acted on; frames with any other command
                // are dropped silently.
                switch (response.pack.Cmd)
                {
                    case NettyCommands.MANAGER_VERIFY_MERCHANT: //返回验证服务信息
                        var rspVerifyMerchantInfo = Serializer<RspInitMerchanInfoFeild>.ToObject(bytes);
                        if (rspVerifyMerchantInfo.resultCode == 200)
                        {
                            // All four returned fields must match the snapshot. If any differs,
                            // nothing is raised at all, neither a success nor a failure message.
                            // The verify request sent the password as stored in config, so it is
                            // compared directly.
                            if (_verifyOperate != null && rspVerifyMerchantInfo.resultData.merchantId == _verifyOperate.merchanId &&
                                rspVerifyMerchantInfo.resultData.ctoken == _verifyOperate.ctoken &&
                                rspVerifyMerchantInfo.resultData.stoken == _verifyOperate.stoken &&
                                rspVerifyMerchantInfo.resultData.firstInitPwd == _verifyOperate.mainpassword)
                            {
                                _verifyOperate.permissionPubKey = rspVerifyMerchantInfo.resultData.permissionPubkey;
                                _verifyOperate.verifySucceed = true;
                                VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.VerifyMerchantSucceed));
                                // The second argument is false for a verify reply and true for an
                                // init reply; listeners can use it to tell the two apart.
                                onVerifyBussinessToken?.Invoke(_verifyOperate, false);
                            }
                        }
                        else
                        {
                            //验证商户失败
                            VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.VerifyMerchantFailed));
                            MessageBoxEvent?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.VerifyMerchantFailed) + "：" + rspVerifyMerchantInfo.resultCode + '-' + rspVerifyMerchantInfo.resultMsg);
                        }
                        break;
                    case NettyCommands.MANAGER_INIT_MERCHANT: //初始化服务成功，返回验证服务信息
                        var rspInitMerchantInfo = Serializer<RspInitMerchanInfoFeild>.ToObject(bytes);
                        if (rspInitMerchantInfo.resultCode == 200)
                        {
                            // The init request sent the password through AesHelper.Encrypt, so the
                            // snapshot's password is encrypted again before the comparison.
                            if (_verifyOperate != null && rspInitMerchantInfo.resultData.merchantId == _verifyOperate.merchanId &&
                                rspInitMerchantInfo.resultData.ctoken == _verifyOperate.ctoken &&
                                rspInitMerchantInfo.resultData.stoken == _verifyOperate.stoken &&
                                rspInitMerchantInfo.resultData.firstInitPwd == AesHelper.Encrypt(_verifyOperate.mainpassword))
                            {
                                _verifyOperate.permissionPubKey = rspInitMerchantInfo.resultData.permissionPubkey;
                                _verifyOperate.initSucceed = true;
                                VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.VerifyMerchantSucceed));
                                onVerifyBussinessToken?.Invoke(_verifyOperate, true);
                            }
                        }
                        else
                        {
                            //验证商户失败
                            VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.VerifyMerchantFailed));
                            MessageBoxEvent?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.VerifyMerchantFailed) + "：" + rspInitMerchantInfo.resultCode + '-' + rspInitMerchantInfo.resultMsg);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("指令:{0},状态:{1},应用:{2},错误信息:{3}",
                        response.pack.Cmd, response.pack.Code, ex.Source, ex.Message);
            }
        }

        /// <summary>
        /// 建立连接前事件
        /// </summary>
        /// <param name="client"></param>
        /// <param name="socket"></param>
        /// <returns></returns>
        private HandleResult SDK_OnPrepareConnect(TcpClient sender, IntPtr socket)
        {
            return HandleResult.Ok;
        }
        /// <summary>
        /// 建立连接事件
        /// </summary>
        /// <param name="client"></param>
        /// <returns></returns>
        private HandleResult SDK_OnConnect(TcpClient sender)
        {
            // Order matters here. appState must be Started and IsConnected true before
            // VerifyMerchantInfo runs, or it returns false or Send reports an error.
            SetAppState(AppState.Started);
            this.IsConnected = true;
            OnConnect?.Invoke();
            VerifyMerchantInfo();
            return HandleResult.Ok;
        }
        /// <summary>
        /// 请求验证商户信息
        /// </summary>
        /// <returns></returns>
        public bool VerifyMerchantInfo()
        {
            if (!IsConnected)
                return false;
            else
            {
                VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.VerifyingMerchant));
                ReqInitMerchanInfoFeild request = new ReqInitMerchanInfoFeild();
                VerifyOperate verifyOperate = new VerifyOperate();
                verifyOperate.request_id = GetRequestId();
                verifyOperate.ctoken = config.Ctoken;
                verifyOperate.stoken = config.Stoken;
                verifyOperate.apikey = config.ApiKey;
                verifyOperate.merchanId = config.MerchantId;
                verifyOperate.verifySucceed = false;
                verifyOperate.ip = config.IP;
                verifyOperate.port = config.Port.ToString();
                verifyOperate.mainpassword = config.FirstInitPwd;
                // The snapshot is stored before sending, so a reply that arrives quickly is still
                // compared against this request.
                _verifyOperate = verifyOperate;

                request.ctoken = config.Ctoken;
                request.stoken = config.Stoken;
                request.merchantId = config.MerchantId;
                request.firstInitPwd = config.FirstInitPwd;
                request.apiKey = config.ApiKey;

                byte[] bBizContent = Serializer<ReqInitMerchanInfoFeild>.ToBytes(request);
                // The request id in the frame matches the snapshot's request_id, so OnRspError
                // reports can be tied back to this call.
                byte[] bytes = Parse.Req(NettyCommands.MANAGER_VERIFY_MERCHANT, 0, 1,
                    verifyOperate.request_id, bBizContent, "wins");

                bool requestSucceed = Send(bytes);
                if (!requestSucceed)
                    VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.VerifyMerchantRequestFailed));
                else
                    VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.VerifyMerchantRequestSucceed));
                return requestSucceed;
            }
        }
        /// <summary>
        /// 请求验证初始化商户信息
        /// </summary>
        /// <returns></returns>
        public bool InitMerchantInfo()
        {
            if (!IsConnected)
                return false;
            else
            {
                VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.VerifyingMerchant));
                ReqInitMerchanInfoFeild request = new ReqInitMerchanInfoFeild();
                VerifyOperate verifyOperate = new VerifyOperate();
                verifyOperate.request_id = GetRequestId();
                verifyOperate.ctoken = config.Ctoken;
                verifyOperate.stoken = config.Stoken;
                verifyOperate.apikey = config.ApiKey;
                verifyOperate.merchanId = config.MerchantId;
                verifyOperate.verifySucceed = false;
                verifyOperate.ip = config.IP;
                verifyOperate.port = config.Port.ToString();
                verifyOperate.mainpassword = config.FirstInitPwd;
                _verifyOperate = verifyOperate;

                request.ctoken = config.Ctoken;
                request.stoken = config.Stoken;
                request.merchantId = config.MerchantId;
                request.firstInitPwd = AesHelper.Encrypt(config.FirstInitPwd);
                request.apiKey = config.ApiKey;

                byte[] bBizContent = Serializer<ReqInitMerchanInfoFeild>.ToBytes(request);
                byte[] bytes = Parse.Req(NettyCommands.MANAGER_INIT_MERCHANT, 0, 1,
                    verifyOperate.request_id, bBizContent, "wins");

                bool requestSucceed = Send(bytes);
                if (!requestSucceed)
                    VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.InitMerchantRequestFailed));
                else
                    VerifyServiceStateStrChanged?.Invoke(Methods.GetBaseMessageStr(LanguageCmd.InitMerchantRequestSucceed));
                return requestSucceed;
            }
        }
        /// <summary>
        /// 发送数据后事件
        /// </summary>
        /// <param name="client"></param>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private HandleResult SDK_OnSend(TcpClient sender, byte[] bytes)
        {
            logger.Debug(string.Format(" > [{0},OnSend] -> ({1} bytes)", sender.ConnectionId, bytes.Length));
            return HandleResult.Ok;
        }
        /// <summary>
        /// 关闭连接事件
        /// </summary>
        /// <param name="client"></param>
        /// <param name="enOperation"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private HandleResult SDK_OnClose(TcpClient sender, SocketOperation enOperation, int errorCode)
        {
            // A nonzero error code is logged and leaves appState unchanged. Only a close with code
            // 0 sets Stoped.
            if (errorCode != 0)
            {
                logger.Error(string.Format(" > [{0},OnError] -> OP:{1},CODE:{2}", sender.ConnectionId, enOperation, errorCode));
            }
            else
            {
                SetAppState(AppState.Stoped);
            }
            // The assignment raises the UnconnectService status. A later Connect call then takes
            // the reconnect path instead of resending the verify request.
            this.IsConnected = false;
            // A frame cut off by the close is dropped, so the next connection starts at a header.
            pkgInfo.IsHeader = true;
            pkgInfo.Length = ResponsePacket.HEADER_LENGTH;
            // Listeners receive the raw error code; with code 0 the app state was already set to
            // Stoped above.
            OnDisconnected?.Invoke(errorCode);
            return HandleResult.Ok;
        }
        /// <summary>
        /// 创建新的请求ID
        /// </summary>
        /// <param name="Next"></param>
        /// <returns></returns>
        public int GetRequestId(bool Next = true)
        {
            if (Next)
                requestId++;
            return requestId;
        }

    }

}
